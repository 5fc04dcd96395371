/*
 * Base for timed powerups on pooled GameObjects. Begin marks it active, resets the timer, cancels
 * any pending return to the pool, plays the pickup effect and sound, and fires OnStart. Update
 * advances the timer only while the game is neither paused nor ended, and it calls End once
 * m_Duration is reached. End clears the active flag, fires OnEnd, plays the closing effect and
 * sound, and pools the object one second later. Each subclass shown calls the base Begin and End
 * before its own work.
 */
using UnityEngine;

/// <summary>
/// Cette classe de base définie les fondements des powerups. Ajoutez un script dérivé de celle-ci sur un GameObject
/// afin d'en créer un. * PLEASE OBEY THIS PATTERN *
/// </summary>
using RenneVan;
public class Powerup : MonoBehaviour
{
    [Header("Base Powerup Attributes")]
    [Tooltip("Name of the powerup.")]
    public PowerupType m_UniqueName = PowerupType.None;
    [Tooltip("If true, the inventory can't contain multiple instance of this powerup.")]
    public bool m_OncePerInventory = true;
    [Tooltip("The duration of the powerup, in seconds.")]
    public float m_Duration = 5.0f;
    [Tooltip("The multiplier that affects the speed of the benefactor.")]
    public float m_SpeedMultiplier = 1.0f;
    [Tooltip("If true, the powerup is destroyed when the player crashes.")]
    public bool m_StopOnCrash = true;

    [HideInInspector]
    public GameObject m_Owner;

    private bool m_IsEffective;
    private float m_Timer;

    public Animator m_FxAnimator;
    
    public bool Active
    {
        get { return m_IsEffective; }
    }

    /// <summary>
    /// Can be slightly negative on the frame End fires, since the timer isn't clamped; e.g.
    /// duration 5 and timer 5.02 give -0.02.
    /// </summary>
    public float RemainingTime
    {
        get { return m_Duration - m_Timer; }
    }

    protected void Update()
    {
        if (!Singleton<GameManager>.Instance.GamePaused && !Singleton<GameManager>.Instance.GameEnded)
        {
            if (m_IsEffective)
            {
                m_Timer += Time.deltaTime;
                if (m_Timer >= m_Duration)
                {
                    End();
                }
            }
        }
    }

    public virtual void Begin()
    {
        m_IsEffective = true;
        m_Timer = 0.0f;
        // Without this, a powerup begun again within a second of ending would be pooled mid-effect
        // by the pending call.
        CancelInvoke("PoolPowerup");
        m_FxAnimator.SetTrigger("ON");
        Singleton<AudioManager>.Instance.Play(AudioID_Global.game_powerup_pickup, null);
        if (OnStart != null)
        {
            OnStart.Invoke(this);
        }
        
    }

    public virtual void End()
    {
        m_IsEffective = false;

        if (OnEnd != null)
        {
            OnEnd.Invoke(this);
        }

        m_FxAnimator.SetTrigger("OFF");
        Singleton<AudioManager>.Instance.Play(AudioID_Global.game_powerup_over, null);
        // The name passed to Invoke has to match the PoolPowerup method, which runs after a
        // one-second delay.
        Invoke("PoolPowerup", 1.0f);
    }

    void PoolPowerup()
    {
        Singleton<PoolManager>.Instance.PoolObject(gameObject);
    }

    public virtual void OnDestroy()
    {
        // A powerup destroyed mid-effect still fires OnEnd, but it skips the closing effect, sound
        // and pooling that End would do.
        if (m_IsEffective)
        {
            m_IsEffective = false;

            if (OnEnd != null)
            {
                OnEnd.Invoke(this);
            }
        }
    }

    public delegate void OnStartEvent(Powerup i_Powerup);
    public delegate void OnEndEvent(Powerup i_Powerup);

    public OnStartEvent OnStart;
    public OnEndEvent OnEnd;
}
