/*
 * When a player's collider enters this trigger, makes the parent Monkey the driver of the player's
 * vehicle. It then updates the score, the monkey and a badge, and plays a collect sound chosen by
 * monkey type.
 */
using UnityEngine;

public class MonkeyTrigger : MonoBehaviour
{
    private Monkey mMonkey;

    private void Awake()
    {
        // The trigger sits on a child object, so the Monkey is found by searching upward in the
        // hierarchy.
        mMonkey = gameObject.GetComponentInParent<Monkey>();
    }

    public void OnTriggerEnter2D(Collider2D _collider)
    {
        Player player = _collider.GetComponentInParent<Player>();
        if (player != null)
        {
            // Goes on when the vehicle has a free seat or its driver is a different monkey type.
            // Driver is only read when Full is true, so an empty vehicle never touches it.
            if (!player.m_CurrentVehicule.Full || player.m_CurrentVehicule.Driver.m_UniqueID != mMonkey.m_UniqueID)
            {
                // A flying player cannot pick up monkeys.
                if (player.m_SM.CurrentState != (int)Player.States.FLY)
                {
                    player.m_CurrentVehicule.Driver = mMonkey;
                    Singleton<ScoreManager>.Instance.CollectMonkey();
                    mMonkey.SetAsDriver();
                    Singleton<BadgeManager>.Instance.NotifyReset(BadgeID.ID.MonkeyFree);
                    if (mMonkey.m_UniqueID == MonkeyType.Spider)
                    {
                        Singleton<RenneVan.AudioManager>.Instance.Play(RenneVan.AudioID_Global.game_monkey_collected);
                    }
                    else if (mMonkey.m_UniqueID == MonkeyType.Chimp)
                    {
                        Singleton<RenneVan.AudioManager>.Instance.Play(RenneVan.AudioID_Global.game_chimp_collected);
                    }
                    else if (mMonkey.m_UniqueID == MonkeyType.Gorilla)
                    {
                        Singleton<RenneVan.AudioManager>.Instance.Play(RenneVan.AudioID_Global.game_gorilla_collected);
                    }
                }
            }
        }
    }
}
