/*
 * Runs the level selection screen: it shows the profile's coins and whether the dream video is
 * locked. When the video is unlocked and SaveGameManager.UPDATE is set, it enables a two-panel
 * scroller, day first and night second. Its dots and Next/Previous buttons are kept in step by
 * SetDay and SetNight, whether the panel changes by button or by the scroller's callback. The play
 * buttons store the chosen level and the LoadingWindow static fields, then open the loading
 * window. The dream buttons open the video popup only when the network check passes and show a
 * message popup otherwise. Every click handler does nothing while the video popup is open.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DaltaZo;
using DRAVATRO_LayerWindow;
using VoodooSauce;

public class LevelSelectorWindow : Window
{
    [Header("Level Selector")]
    public TextMeshProUGUI m_CoinsLabel;

    public GameObject m_VideoLockedState;
    public GameObject m_VideoUnlockedState;

    public GameObject m_NextButton;
    public GameObject m_PreviousButton;

    public Image m_Dot1;
    public Image m_Dot2;
    public Sprite m_SelectedDot;
    public Sprite m_IdleDot;

    public ScrollRectHelper m_ScrollRectHelper;

    private void Start()
    {
        m_CoinsLabel.text = ProfileManager.Instance.CurrentProfile.m_Coins.ToString();

        // The locked and unlocked video states are exclusive: exactly one of them is active.
        bool canWatchVideo = ProfileManager.Instance.CurrentProfile.m_VideoUnlocked;
        if (canWatchVideo)
        {
            m_VideoLockedState.SetActive(false);
            m_VideoUnlockedState.SetActive(true);
        }
        else
        {
            m_VideoLockedState.SetActive(true);
            m_VideoUnlockedState.SetActive(false);
        }

        // The scroller, dots and Next button appear only when both conditions hold. Otherwise the
        // ScrollRect is disabled and those controls are hidden.
        if (canWatchVideo && SaveGameManager.Instance.UPDATE)
        {
            m_NextButton.SetActive(true);

            m_Dot1.gameObject.SetActive(true);
            m_Dot2.gameObject.SetActive(true);

            m_ScrollRectHelper.GetComponent<ScrollRect>().enabled = true;

            m_ScrollRectHelper.Setup();
            // OnPanelChanged is subscribed only in this branch, the only branch where the scroller
            // is enabled.
            m_ScrollRectHelper.m_OnPanelChanged += OnPanelChanged;
        }
        else
        {
            m_NextButton.SetActive(false);

            m_Dot1.gameObject.SetActive(false);
            m_Dot2.gameObject.SetActive(false);

            m_ScrollRectHelper.GetComponent<ScrollRect>().enabled = false;
        }
    }

    //----------------------------------------------------------

    public bool IsVideoPlaying()
    {
        // The video popup counts as playing for as long as WindowManager holds a StartVideoPopup
        // window. Each click handler uses this as its guard.
        Window video = WindowManager.Instance.GetWindow(WindowID.ID.StartVideoPopup);
        return video != null;
    }

    //----------------------------------------------------------
    // UI CALLBACKS

    private bool IsNetAccessible()
    {
        // Without a verifier instance, only the device's reachability flag decides. With one,
        // PendingVerification also counts as accessible, so the video popup can open before
        // verification finishes.
        if (InternetReachabilityVerifier.Instance == null)
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                return false;
            }

            return true;
        }
        else
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                return false;
            }
            else
            {
                return InternetReachabilityVerifier.Instance.status == InternetReachabilityVerifier.Status.NetVerified
                    || InternetReachabilityVerifier.Instance.status == InternetReachabilityVerifier.Status.PendingVerification;
            }
        }
    }

    public void OnClick_Back()
    {
        if (IsVideoPlaying())
            return;

        Close(false);
        WindowManager.Instance.AddWindow(WindowID.ID.MainMenuWindow);
    }

    public void OnClick_Play_Day()
    {
        if (IsVideoPlaying())
            return;

        Close(false);

        // The static LoadingWindow fields must be set before the loading window opens, because it
        // reads them while running.
        ProgressionManager.Instance.m_CurrentLevel = (int)LevelID.Day;
        // Day and Night load the same scene, and only the level index set above differs.
        // m_NextWindow None means LoadingWindow opens no window after loading.
        LoadingWindow.m_NextScene = SceneID.ID.PoolLoader;
        LoadingWindow.m_NextWindow = WindowID.ID.None;
        WindowManager.Instance.AddWindow(WindowID.ID.LoadingWindow);
    }

    public void OnClick_Play_Night()
    {
        if (IsVideoPlaying())
            return;

        Close(false);

        ProgressionManager.Instance.m_CurrentLevel = (int)LevelID.Night;
        LoadingWindow.m_NextScene = SceneID.ID.PoolLoader;
        LoadingWindow.m_NextWindow = WindowID.ID.None;
        WindowManager.Instance.AddWindow(WindowID.ID.LoadingWindow);
    }

    public void OnClick_ToyBox()
    {
        if (IsVideoPlaying())
            return;

        Close(false);
        WindowManager.Instance.AddWindow(WindowID.ID.ToyBoxWindow);
    }

    public void onClick_Dream1()
    {
        if (IsVideoPlaying())
            return;

        if (IsNetAccessible())
        {
            WindowManager.Instance.AddWindow(WindowID.ID.StartVideoPopup);
            // The popup is fetched after AddWindow so that InitVideo1 acts on the instance just
            // opened.
            StartVideoPopup popup = WindowManager.Instance.GetWindow(WindowID.ID.StartVideoPopup) as StartVideoPopup;
            popup.InitVideo1();
        }
        else
        {
            ShowInternetPopup();
        }
    }

    public void OnClick_Dream2()
    {
        if (IsVideoPlaying())
            return;

        if (IsNetAccessible())
        {
            WindowManager.Instance.AddWindow(WindowID.ID.StartVideoPopup);
            // Same flow as onClick_Dream1, but this starts the second video.
            StartVideoPopup popup = WindowManager.Instance.GetWindow(WindowID.ID.StartVideoPopup) as StartVideoPopup;
            popup.InitVideo2();
        }
        else
        {
            ShowInternetPopup();
        }
    }

    public void OnClick_Previous()
    {
        if (IsVideoPlaying())
            return;

        // Previous always leads back to the first panel, day, so SetDay is applied directly rather
        // than waiting for OnPanelChanged.
        m_ScrollRectHelper.GoToPrevious();
        SetDay();
    }

    public void OnClick_Next()
    {
        if (IsVideoPlaying())
            return;
        m_ScrollRectHelper.GoToNext();
        SetNight();
    }

    public void OnPanelChanged(int previous, int current)
    {
        // Panel 0 is day, and any other index is treated as night.
        if (current == 0)
        {
            SetDay();
        }
        else
        {
            SetNight();
        }
    }

    private void ShowInternetPopup()
    {
        WindowManager.Instance.AddWindow(WindowID.ID.MessagePopup);
        MessagePopup popup = WindowManager.Instance.GetWindow(WindowID.ID.MessagePopup) as MessagePopup;
        popup.SetInfoPopup(Singleton<LocalizationManager>.Instance.GetString(LocID.id_Video_NoInternet_Title), Singleton<LocalizationManager>.Instance.GetString(LocID.id_Video_NoInternet_Text));
    }

    /// <summary>
    /// On the first panel only Next is shown, and on the second only Previous, so there are just
    /// two panels to move between.
    /// </summary>
    private void SetDay()
    {
        m_PreviousButton.SetActive(false);
        m_NextButton.SetActive(true);
        m_Dot1.sprite = m_SelectedDot;
        m_Dot2.sprite = m_IdleDot;
    }

    private void SetNight()
    {
        m_PreviousButton.SetActive(true);
        m_NextButton.SetActive(false);
        m_Dot1.sprite = m_IdleDot;
        m_Dot2.sprite = m_SelectedDot;
    }

    public override bool OnBackButton()
    {
        // Always reports the press as handled, even while the video popup is open, when
        // OnClick_Back returns without acting.
        OnClick_Back();
        return true;
    }
}
