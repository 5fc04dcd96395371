using DaltaZo;
using DRAVATRO_LayerWindow;
using TMPro;
using UnityEngine;

/// <summary>
/// The run's results: distance, coins and score. The level is complete for the badges (an open badge
/// popup closes, queued ones are dropped); the run's coins go to the profile, a longer distance
/// than the level's best becomes the new best, a completed challenge is paid, and all is saved, online too when signed in.
/// Continuing goes back to the main menu through the loading screen.
/// </summary>
public class ResultWindow : Window
{
    public TextMeshProUGUI m_Distance;
    public TextMeshProUGUI m_Coins;
    public TextMeshProUGUI m_Score;
    public GameObject m_NewRecord;

    private void Start()
    {
        BadgeManager.Instance.CompleteLevel();
        int distance = (int)GameManager.Instance.DistanceDone;
        int coins = GameManager.Instance.CoinsCollected;
        m_Distance.text = distance.ToString();
        m_Coins.text = coins.ToString();
        m_Score.text = ScoreManager.Instance.mCurrentScore.ToString();

        Profile profile = ProfileManager.Instance.CurrentProfile;
        profile.m_Coins += coins;

        int level = ProgressionManager.Instance.m_CurrentLevel;
        ProgressionManager.LevelInfo info = ProgressionManager.Instance.GetLevelInfo(level);
        bool record = distance > info.m_BestDistance;
        m_NewRecord.SetActive(record);
        if (record)
        {
            info.m_BestDistance = distance;
            if (level == (int)LevelID.Day)
            {
                profile.m_BestDistanceDay = distance;
            }
            else
            {
                profile.m_BestDistanceNight = distance;
            }
        }

        if (ChallengesManager.Instance.m_ActiveChallenges.Count > 0)
        {
            ChallengesManager.Challenge challenge = ChallengesManager.Instance.m_ActiveChallenges[0];
            if (challenge.ProgressPercent >= 1f)
            {
                profile.m_Coins += challenge.m_CoinReward;
                challenge.CollectReward();
                ChallengesManager.Instance.RewardCollected(challenge, true);
            }
        }

        SaveGameManager.Instance.SaveAllData();
        if (PhotonManager.Instance.IsPhotonUser)
        {
            PhotonManager.Instance.OnSave();
        }
    }

    public void OnClick_Continue()
    {
        Close();
        LoadingWindow.m_NextScene = SceneID.ID.ApplicationLauncher;
        LoadingWindow.m_NextWindow = WindowID.ID.MainMenuWindow;
        WindowManager.Instance.AddWindow(WindowID.ID.LoadingWindow);
    }

    public override bool OnBackButton()
    {
        OnClick_Continue();
        return true;
    }
}
