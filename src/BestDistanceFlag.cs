/*
 * Best-distance flag: the first time a collider on the Player layer enters its trigger, it fires
 * the win triggers on the flag, character and effect animators and plays the high-score sound.
 */
using UnityEngine;

public class BestDistanceFlag : MonoBehaviour
{
    public Animator m_Animator;
    public Animator m_BrookeAnimator;
    public Animator m_FinnAnimator;
    public Animator m_GilbertAnimator;
    public Animator m_XtremeAnimator;
    public Animator m_FXAnimator;

    private bool m_Reached = false;

    public void Reach()
    {
        m_Animator.SetTrigger("WIN");
        m_BrookeAnimator.SetTrigger("WIN");
        m_FinnAnimator.SetTrigger("WIN");
        m_GilbertAnimator.SetTrigger("WIN");
        m_XtremeAnimator.SetTrigger("WIN");
        m_FXAnimator.SetTrigger("Success");
        Singleton<RenneVan.AudioManager>.Instance.Play(RenneVan.AudioID_Global.game_highscore_reached, null);
    }

    public void OnTriggerEnter2D(Collider2D _collider)
    {
        if(_collider.gameObject.layer == LayerMask.NameToLayer("Player") && !m_Reached)
        {
            Reach();
            // Set after Reach, so later entries, including those by other Player-layer colliders,
            // do nothing.
            m_Reached = true;
        }
    }
}
