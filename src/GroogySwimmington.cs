/*
 * Drives an animated character through Animator triggers. Revive fires the "Revive" trigger,
 * OnReviveAnimationFinish raises the OnRevive delegate for its subscribers, and returning the
 * object to the pool fires "Reset".
 */
using UnityEngine;

public class GroogySwimmington : InteractiveElement
{
    #region Declaration////////////////////////////////////////////////////////////////////////////////////////

    public GameObject m_ChaSwimmington;
    public Transform m_Transform;
    public Animator m_Animator;

    public delegate void OnReviveEvent();

    public OnReviveEvent OnRevive;

    #endregion /////////////////////////////////////////////////////////////////////////////////////////////////

    #region Mono Method////////////////////////////////////////////////////////////////////////////////////////
    
    private void Awake()
    {
        // Caches the transform once so other code can read m_Transform without a component lookup.
        m_Transform = transform;
    }

    #endregion /////////////////////////////////////////////////////////////////////////////////////////////////

    public void Revive()
    {
        m_Animator.SetTrigger("Revive");
    }
    public void OnReviveAnimationFinish()
    {
        // Skipped when nothing has subscribed, since invoking a null delegate throws.
        if (OnRevive != null)
        {
            OnRevive();
        }
    }

    public override void PoolOnDestroy()
    {
        m_Animator.SetTrigger("Reset");
    }
}
