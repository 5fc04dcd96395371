/*
 * Runs while the player is carried. Entering starts the parrot coin minigame with the parrot's id,
 * focuses the camera on the player and starts the fly sound. Exiting ends the minigame and stops
 * that sound.
 */
using UnityEngine;

public class ParrotCarryState : State
{
    private Parrot m_Parrot;

    public ParrotCarryState(MonoBehaviour i_Owner) : base(i_Owner)
    {
        m_Parrot = Owner as Parrot;
    }
    public override void OnEnter()
    {
        base.OnEnter();
        Singleton<CoinPatternManager>.Instance.ParrotCoinGame(m_Parrot.mParrotCoinMinigame);
        Singleton<GameManager>.Instance.m_Camera.m_FocusPlayer = true;
        
        Singleton<RenneVan.AudioManager>.Instance.Play(RenneVan.AudioID_Global.game_parrot_fly);
    }
    /// <summary>
    /// Pulls the parrot toward its seat at twice the base speed per step: 20 × 2 × a 0.02 s step
    /// gives 0.8 units per step.
    /// </summary>
    public override void OnFixedUpdate()
    {
        base.OnFixedUpdate();
            
        //Reset local Pos
        m_Parrot.transform.localPosition = Vector3.MoveTowards(m_Parrot.transform.localPosition,
                                                               Vector3.zero,
                                                               m_Parrot.m_BaseSpeed * Time.deltaTime * 2f);
    }
    public override void OnExit()
    {
        base.OnExit();
        Singleton<CoinPatternManager>.Instance.EndParrotCoinGame();

        Singleton<RenneVan.AudioManager>.Instance.Stop(RenneVan.AudioID_Global.game_parrot_fly);
    }

}
