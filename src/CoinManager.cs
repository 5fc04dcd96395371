using UnityEngine;

/// <summary>
/// The coins' mode: normal coins, or super coins, worth m_SuperCoinFactor times more, for
/// m_SuperDuration seconds of play after a milestone. OnModeChanged tells each change.
/// </summary>
public class CoinManager : MonoBehaviour
{
    public enum Mode
    {
        Normal,
        Super,
    }

    public delegate void OnModeChangedEvent(Mode i_Mode);
    public OnModeChangedEvent OnModeChanged;

    public float m_SuperDuration = 10f;
    public int m_SuperCoinFactor = 2;

    private Mode m_Mode = Mode.Normal;
    private float m_Remaining = 0f;

    public Mode CurrentMode
    {
        get { return m_Mode; }
        set
        {
            m_Mode = value;
            m_Remaining = value == Mode.Super ? m_SuperDuration : 0f;
            if (OnModeChanged != null)
            {
                OnModeChanged(value);
            }
        }
    }

    /// <summary>The part of the super coins' time still to run, from 1 down to 0.</summary>
    public float RemainingProgress
    {
        get { return m_SuperDuration > 0f ? Mathf.Clamp01(m_Remaining / m_SuperDuration) : 0f; }
    }

    /// <summary>What a coin of i_Value is worth now.</summary>
    public int CoinValue(int i_Value)
    {
        return m_Mode == Mode.Super ? i_Value * m_SuperCoinFactor : i_Value;
    }

    private void Update()
    {
        if (m_Mode == Mode.Super && !GameManager.Instance.GamePaused)
        {
            m_Remaining -= Time.deltaTime;
            if (m_Remaining <= 0f)
            {
                CurrentMode = Mode.Normal;
            }
        }
    }
}
