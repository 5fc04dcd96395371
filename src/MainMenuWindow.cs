/*
 * Runs the main menu: on start it plays menu music, stops game music and sets the profile badge,
 * the unlock hint and the sound icon. The menu toggle is locked after each click until
 * EnableMenuButton is called, which MenuButtonCallback forwards. Play, Help and Profile open other
 * windows, and the back button opens a quit confirmation whose accept handler quits the
 * application.
 */
using RenneVan;
using DRAVATRO_GameEvent;
using DRAVATRO_LayerWindow;
using DaltaZo;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using VoodooSauce;

public class MenuButtonCallback : MonoBehaviour
{
    public MainMenuWindow m_Window;

    public void EnableMenuButton(int _type)
    {
        // The int argument is ignored, and any call re-enables the menu button.
        m_Window.EnableMenuButton();
    }
}

public class MainMenuWindow : Window
{
    [Header("Main Menu")]
    public GameObject m_OptionPopup;
    public GameObject m_HelpPopup;

    public EventButton m_SettingsButton;
    public EventButton m_ProfileButton;

    public Animator m_Animator_Menu;
    public Image m_IconMenu_Open;
    public Image m_IconMenu_Close;
    public Image m_SoundIcon;

    public Sprite m_SoundOnIcon;
    public Sprite m_SoundOffIcon;

    public Image m_IcoBadge;

    public TextMeshProUGUI m_UnlockLabel;

    /// <summary>
    /// Read only in WindowClosed. Any value other than None opens that window after this one
    /// closes.
    /// </summary>
    private WindowID.ID oNextScreen = WindowID.ID.None;

    private bool m_MenuOpen = false;

    public GameObject m_Policy;

     /// <summary>
     /// Set false by OnClick_Menu and back to true only by EnableMenuButton, so repeated clicks
     /// cannot retrigger the animator.
     /// </summary>
     private bool m_CanClickMenu = true;

    private void Start ()
    {
        m_ProfileButton.gameObject.SetActive(true);

        if( !RenneVan.AudioManager.Instance.IsPlaying(AudioID_Global.mu_menu) )
        {
            RenneVan.AudioManager.Instance.Play(AudioID_Global.mu_menu);
        }

        if (RenneVan.AudioManager.Instance.IsPlaying(AudioID_Global.mus_game) )
        {
            RenneVan.AudioManager.Instance.Stop(AudioID_Global.mus_game);
        }

        m_SettingsButton.gameObject.SetActive(true);
        m_IconMenu_Open.enabled = false;
        m_IconMenu_Close.enabled = true;

        // The badge is looked up by the saved icon id, which must be a valid index into the icon
        // list.
        m_IcoBadge.sprite = ProfileManager.Instance.m_Icons[ProfileManager.Instance.CurrentProfile.m_IconId].m_Icon;

        Setup();
    }

    protected override void Update() {
        base.Update();
    }

    private void OnDestroy()
    {

    }

    private void Setup()
    {
        m_UnlockLabel.gameObject.SetActive(false);

        bool canWatchVideo = ProfileManager.Instance.CurrentProfile.m_VideoUnlocked;
        // The unlock hint shows under the opposite video state from the one in which
        // LevelSelectorWindow enables its scroller.
        if (!canWatchVideo && SaveGameManager.Instance.UPDATE)
        {
            m_UnlockLabel.gameObject.SetActive(true);
        }

        bool isActive = OptionsManager.Instance.SoundsActive;
        // Broadcasts the saved setting at startup so sound listeners match the stored option.
        MessageManager.Broadcast(MessageIDs.MSG_EnableSound, isActive);

        if (isActive)
        {
            m_SoundIcon.sprite = m_SoundOnIcon;
        }
        else
        {
            m_SoundIcon.sprite = m_SoundOffIcon;
        }
    }

    public void OnClickPolicy()
    {
        OnAgePopup_Confirm(true);
    }

    private void OnAgePopup_Confirm(bool i_Success)
    {
        if (i_Success)
        {
            Application.OpenURL("http://www.brand.example/privacy-policy/#children");
        }
    }

    public void OnClick_Sound()
    {
        // The broadcast carries the negated value, and the icon is chosen from the value before
        // toggling. For example, if sound was on, the off icon is shown.
        bool isActive = OptionsManager.Instance.SoundsActive;
        MessageManager.Broadcast(MessageIDs.MSG_EnableSound, !isActive);

        if (isActive)
        {
            m_SoundIcon.sprite = m_SoundOffIcon;
        }
        else
        {
            m_SoundIcon.sprite = m_SoundOnIcon;
        }
    }

    public void OnClick_Help()
    {
        WindowManager.Instance.AddWindow(WindowID.ID.HelpPopup);
    }

    public void OnClick_Menu()
    {

        if (m_CanClickMenu) {
            m_CanClickMenu = false;
            m_MenuOpen = !m_MenuOpen;
            if (m_MenuOpen) {
                // The trigger names must match those defined in the menu animator.
                m_Animator_Menu.SetTrigger("Open");
                m_IconMenu_Open.enabled = true;
                m_IconMenu_Close.enabled = false;
            } else {
                m_Animator_Menu.SetTrigger("Close");
                m_IconMenu_Open.enabled = false;
                m_IconMenu_Close.enabled = true;
            }
        }
    }

    public void EnableMenuButton() {
        m_CanClickMenu = true;
    }

    public void OnClick_Play()
    {
        Close(false);
        WindowManager.Instance.AddWindow(WindowID.ID.LevelSelectorWindow, null);
    }

    public void OnClick_Profile()
    {
        WindowManager.Instance.RemoveWindow(WindowID.ID.MainMenuWindow); // Prevent doing naughty things in both windows
        WindowManager.Instance.AddWindow(WindowID.ID.ProfileWindow);
    }

    protected override void WindowClosed()
    {
        if (oNextScreen != WindowID.ID.None)
        {
            WindowManager.Instance.AddWindow(oNextScreen);
        }
    }

    public override bool OnBackButton()
    {
        // An open quit popup is closed first, so only one is shown and it gets a single accept
        // subscription.
        Window window = WindowManager.Instance.GetWindow(WindowID.ID.QuitConfirmationPopup);
        if (window != null)
        {
            window.Close(true);
        }

        WindowManager.Instance.AddWindow(WindowID.ID.QuitConfirmationPopup);
        ConfirmationPopup popup = WindowManager.Instance.GetWindow(WindowID.ID.QuitConfirmationPopup) as ConfirmationPopup;
        // The quit prompt has a title only, and its body text is empty.
        popup.SetInfoPopup(Singleton<LocalizationManager>.Instance.GetString(LocID.id_HUD_Quit_Confirm), string.Empty);
        popup.callback_Accept += OnConfirm_Quit;

        return true;
    }

    private void OnConfirm_Quit()
    {
        Application.Quit();
    }

}
