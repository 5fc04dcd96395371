/*
 * Recovery state after a crash or bump. Horizontal velocity keeps the current speed, and CRASH
 * entries show the recover tutorial. The player moves to COMEBACK when m_RecoveryTime elapses or
 * after enough TryRecover calls. Exit lets the vehicle recover in CRASH mode and resets the count,
 * time and mode.
 */
using UnityEngine;
using RenneVan;
public class PlayerRecoverState : State
{
    private Player m_Player;

    /// <summary>
    /// Set by the caller before entry; OnExit zeroes both.
    /// </summary>
    public int m_Recovery;
    public float m_RecoveryTime;
    private float m_Timer = 0.0f;


    public static int CRASH = 0;
    public static int BUMP = 1;
    public int m_Mode = CRASH;

    public PlayerRecoverState(MonoBehaviour i_Owner) : base(i_Owner)
    {
        m_Player = i_Owner as Player;
    }

    public override void OnFixedUpdate()
    {
        base.OnFixedUpdate();
        m_Player.SetVelocity(m_Player.CurrentSpeed, m_Player.m_Rigidbody.velocity.y);
    }

    public override void OnEnter()
    {
        base.OnEnter();
        m_Timer = 0.0f;

        if (m_Mode == CRASH)
        {
            Singleton<TutorialManager>.Instance.ShowTutorial(TutorialId.Recover);
        }

       
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        m_Timer += Time.deltaTime;
        if (m_Timer >= m_RecoveryTime)
        {
            m_Player.m_SM.SetState((int)Player.States.COMEBACK);
        }

    }

    public override void OnExit()
    {
        base.OnExit();
        if (m_Mode == CRASH)
        {
            m_Player.m_CurrentVehicule.Recover();
        }

        m_Recovery = 0;
        m_RecoveryTime = 0.0f;
        m_Mode = CRASH;
    }

    public void TryRecover()
    {
        // E.g. with m_Recovery at 3, the first two calls play the try sound and the third switches
        // to COMEBACK with the success sound; at 0 or below, the first call already succeeds.
        m_Recovery -= 1;
        if (m_Recovery <= 0)
        {
            m_Player.m_SM.SetState((int)Player.States.COMEBACK);
            Singleton<AudioManager>.Instance.Play(AudioID_Global.game_recover_success, null);
            return;
        }
        Singleton<AudioManager>.Instance.Play(AudioID_Global.game_recover_try, null);
    }
}
