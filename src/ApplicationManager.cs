using DaltaZo;
using DRAVATRO_LayerWindow;
using UnityEngine;

/// <summary>
/// The start of the game, as its first scene: creates the managers, kept across scene loads (the save is
/// loaded as they register with SaveGameManager), signs in again to a remembered online account, then
/// opens the main menu.
/// </summary>
public class ApplicationManager : Singleton<ApplicationManager>
{
    /// <summary>The managers, in the order they are created: each before the ones that reach it as the save loads.</summary>
    private static readonly System.Type[] s_Managers =
    {
        typeof(SaveGameManager),
        typeof(DataManager),
        typeof(RenneVan.AudioManager),
        typeof(LocalizationManager),
        typeof(OptionsManager),
        typeof(ProgressionManager),
        typeof(MonkeyManager),
        typeof(VehiculeManager),
        typeof(PowerupManager),
        typeof(TutorialManager),
        typeof(BadgeManager),
        typeof(ChallengesManager),
        typeof(ScoreManager),
        typeof(CoinPatternManager),
        typeof(PhotonManager),
        typeof(ProfileManager),
        typeof(InternetReachabilityVerifier),
        typeof(MovieManager),
        typeof(WindowManager),
    };

    public bool m_PoolLoaded = false;

    public override void Awake()
    {
        m_DontDestroyOnLoad = true;
        base.Awake();

        foreach (System.Type type in s_Managers)
        {
            Prefabs.Create(type).transform.SetParent(transform, false);
        }

        WindowManager.Instance.AddWindow(WindowID.ID.MainMenuWindow);
    }

    private void Start()
    {
        PhotonManager.Instance.CheckReconnect();
    }
}
