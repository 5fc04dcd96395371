using UnityEngine;

/// <summary>
/// The coins' mode: normal coins, or super coins for a while after a milestone.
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

    public Mode CurrentMode
    {
        get { throw new System.NotImplementedException(); }
        set { throw new System.NotImplementedException(); }
    }

    public float RemainingProgress
    {
        get { throw new System.NotImplementedException(); }
    }
}
