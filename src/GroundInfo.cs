using UnityEngine;

/// <summary>
/// What a raycast found below something: where, how far, the surface's normal and its layer's name.
/// </summary>
public class GroundInfo
{
    public Vector2 m_Position;
    public float m_DistanceFromPlayer;
    public Vector2 m_Normal;
    public string m_Layer;

    public GroundInfo(Vector2 i_Position, float i_Distance, Vector2 i_Normal, string i_Layer = "")
    {
        m_Position = i_Position;
        m_DistanceFromPlayer = i_Distance;
        m_Normal = i_Normal;
        m_Layer = i_Layer;
    }
}
