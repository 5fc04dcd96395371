/*
 * Each time the object is enabled, sets its local rotation to random Euler angles within plus or
 * minus the range on the selected axes.
 */
using UnityEngine;

public class RandomRotation : MonoBehaviour
{
    public float m_RotationRange = 0.0f;

    public bool m_RandomRotX = false;
    public bool m_RandomRotY = false;
    public bool m_RandomRotZ = false;

    private float m_ValueX = 0.0f;
    private float m_ValueY = 0.0f;
    private float m_ValueZ = 0.0f;

    private Transform m_Transform = default;

    private void Awake()
    {
        m_Transform = gameObject.transform;
    }

    private void OnEnable()
    {
        if (m_RandomRotX)
        {
            m_ValueX = Random.Range(-m_RotationRange, m_RotationRange);
        }
        if (m_RandomRotY)
        {
            m_ValueY = Random.Range(-m_RotationRange, m_RotationRange);
        }
        if (m_RandomRotZ)
        {
            m_ValueZ = Random.Range(-m_RotationRange, m_RotationRange);
        }
        // All three axes are assigned together, so an unselected axis keeps its last value (zero
        // unless it was once selected); with range 30, a selected axis lands between -30 and 30
        // degrees.
        m_Transform.localRotation = Quaternion.Euler(m_ValueX, m_ValueY, m_ValueZ);
    }
}
