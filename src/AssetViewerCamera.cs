using UnityEngine;

/// <summary>
/// The asset viewer's camera: the grid it draws around the previewed model.
/// </summary>
public class AssetViewerCamera : MonoBehaviour
{
    public static bool m_IsDrawGrid = false;
    public static int m_GridSize = 5;
    public static float m_Offset = 0f;
}
