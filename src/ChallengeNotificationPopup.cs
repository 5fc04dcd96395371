/*
 * Displays the most recently completed challenge's name, plays the challenge-completed sound, and
 * closes itself five seconds later through Invoke.
 */
using DRAVATRO_LayerWindow;
using UnityEngine.UI;
using TMPro;
using RenneVan;
using UnityEngine.Serialization;

public class ChallengeNotificationPopup : Window
{
    public TextMeshProUGUI m_WindowName;

    protected override void Awake()
    {
        base.Awake();
        m_WindowName.text = ChallengesManager.Instance.m_LastChallengesComplete.GetName();

        AudioManager.Instance.Play( AudioID_Global.game_challenge_completed );

        Invoke("RemovePopup", 5);
    }

    void RemovePopup()
    {
        Close();
    }
}
