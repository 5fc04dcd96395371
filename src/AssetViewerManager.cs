using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The asset viewer: it previews its models side by side (or each fitted to a unit size when
/// normalised) from its start, rotates them on the chosen axis, puts them back, and switches their shader.
/// </summary>
public class AssetViewerManager : Singleton<AssetViewerManager>
{
    [System.Serializable]
    public class Settings
    {
        /// <summary>The names of the models previewed, comma separated.</summary>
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
    public List<GameObject> m_Models = new List<GameObject>();
    public float m_DistanceBetween = 1f;

    private List<AssetEllements> m_Elements = new List<AssetEllements>();

    private void Start()
    {
        Init();
    }

    /// <summary>Lays the models out again: side by side, or each fitted to the unit bounds when normalised.</summary>
    public void Init()
    {
        m_Elements = new List<AssetEllements>();
        Bounds master = new Bounds(Vector3.zero, Vector3.one);
        List<string> names = new List<string>();
        foreach (GameObject model in m_Models)
        {
            model.transform.rotation = m_RotateIdle;
            Bounds bounds = new Bounds(model.transform.position, Vector3.zero);
            foreach (Renderer renderer in model.GetComponentsInChildren<Renderer>())
            {
                bounds.Encapsulate(renderer.bounds);
            }
            m_Elements.Add(new AssetEllements(model.transform, master, bounds));
            names.Add(model.name);
        }
        AssetEllements.FixPositionModels(m_Elements, m_DistanceBetween);
        m_Settings.m_ListActive = string.Join(",", names);
    }

    public void RotationX(float i_Value)
    {
        Rotate(Quaternion.Euler(i_Value, 0f, 0f));
    }

    public void RotationY(float i_Value)
    {
        Rotate(Quaternion.Euler(0f, i_Value, 0f));
    }

    public void RotationZ(float i_Value)
    {
        Rotate(Quaternion.Euler(0f, 0f, i_Value));
    }

    /// <summary>Turns each model from its rest position, about its pivot or about the centre of its bounds.</summary>
    private void Rotate(Quaternion i_Rotation)
    {
        foreach (AssetEllements element in m_Elements)
        {
            element.SetOriginePosModel();
            Transform model = element.m_Transform;
            Vector3 centre = m_IsModelPivot ? model.position : element.RotateBounds.center;
            model.position = centre + i_Rotation * (model.position - centre);
            model.rotation = i_Rotation * m_RotateIdle;
        }
    }

    public void ResetRotation()
    {
        foreach (AssetEllements element in m_Elements)
        {
            element.SetOriginePosModel();
        }
    }

    public void ChangeAllShader(int i_ID)
    {
        foreach (AssetEllements element in m_Elements)
        {
            element.ChangeShader(i_ID);
        }
    }
}
