using UnityEngine;

/// <summary>
/// The asset viewer: the previewed model's rotation, size, pivot and shader.
/// </summary>
public class AssetViewerManager : Singleton<AssetViewerManager>
{
    [System.Serializable]
    public class Settings
    {
        public string m_ListActive;
    }

    public static bool m_IsNormalizeModel = false;
    public static bool m_IsModelPivot = false;
    public static int m_SelectRotation = 1;
    public static Quaternion m_RotateIdle = Quaternion.identity;
    public static Settings m_Settings = new Settings();

    public GameObject m_Background;
    public Material m_MatAssetViewer;
    public Shader m_OnlyWireFrame;
    public Shader m_UnlitWireFrame;
    public Shader m_LambertWireFrame;
    public Shader m_Lambert;

    public void Init() { throw new System.NotImplementedException(); }
    public void RotationX(float i_Value) { throw new System.NotImplementedException(); }
    public void RotationY(float i_Value) { throw new System.NotImplementedException(); }
    public void RotationZ(float i_Value) { throw new System.NotImplementedException(); }
    public void ResetRotation() { throw new System.NotImplementedException(); }
    public void ChangeAllShader(int i_ID) { throw new System.NotImplementedException(); }
}
