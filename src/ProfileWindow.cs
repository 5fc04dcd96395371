using DaltaZo;
using DRAVATRO_LayerWindow;
using TMPro;
using UnityEngine.UI;

/// <summary>
/// The current profile: its name, icon and coins. From here the player adds a profile, or goes back to
/// the main menu.
/// </summary>
public class ProfileWindow : Window
{
    public TextMeshProUGUI m_Name;
    public Image m_Icon;
    public TextMeshProUGUI m_Coins;

    private void Start()
    {
        initInfo();
    }

    public void initInfo()
    {
        Profile profile = ProfileManager.Instance.CurrentProfile;
        m_Name.text = profile.m_Name;
        m_Icon.sprite = ProfileManager.Instance.m_Icons[profile.m_IconId].m_Icon;
        m_Coins.text = profile.m_Coins.ToString();
    }

    public void OnClick_AddPlayer()
    {
        Close();
        WindowManager.Instance.AddWindow(WindowID.ID.AddPlayerWindow);
    }

    public void OnClick_Back()
    {
        Close();
        WindowManager.Instance.AddWindow(WindowID.ID.MainMenuWindow);
    }

    public override bool OnBackButton()
    {
        OnClick_Back();
        return true;
    }
}
