/*
 * The popup fills its four texts from the first active challenge when it starts; if no challenge
 * is active, they keep whatever they already held. Starting and Back only close the popup, and the
 * HUD and the run are started in WindowClosed.
 */
using DaltaZo;
using DRAVATRO_LayerWindow;
using TMPro;

/// <summary>
/// Shows the active challenge before the run. Starting closes it, opens the HUD and starts the run.
/// </summary>
public class ChallengePopup : Window
{
    public TextMeshProUGUI m_Name;
    public TextMeshProUGUI m_Description;
    public TextMeshProUGUI m_Reward;
    public TextMeshProUGUI m_Progress;

    private void Start()
    {
        if (ChallengesManager.Instance.m_ActiveChallenges.Count > 0)
        {
            ChallengesManager.Challenge challenge = ChallengesManager.Instance.m_ActiveChallenges[0];
            m_Name.text = challenge.GetName();
            m_Description.text = challenge.GetDescription();
            m_Reward.text = challenge.m_CoinReward.ToString();
            // The value is cut to an int before it is shown, so 2.7 towards a goal of 5 reads
            // "2/5".
            m_Progress.text = (int)challenge.m_Value + "/" + challenge.m_Goal;
        }
    }

    public void OnClick_Start()
    {
        Close();
    }

    protected override void WindowClosed()
    {
        WindowManager.Instance.AddWindow(WindowID.ID.HUDWindow);
        GameManager.Instance.SetGame();
    }

    public override bool OnBackButton()
    {
        OnClick_Start();
        return true;
    }
}
