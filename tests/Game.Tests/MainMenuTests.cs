/*
 * Checks main menu actions from a started game. These are the sound toggle and its setting across
 * Restart, the side menu's lock while it animates, help and back, the policy address, and a new
 * profile that survives a restart. A last test covers the quit confirmation that back opens. Menu
 * looks the window up again on each use, so after Restart it finds the window of the new launch.
 */
using DaltaZo;
using DRAVATRO_LayerWindow;
using RenneVan;
using UnityEngine;
using Xunit;

public class MainMenuTests : GameTest
{
    private MainMenuWindow Menu { get { return Window<MainMenuWindow>(WindowID.ID.MainMenuWindow); } }

    [Fact]
    public void SoundOffMutesShowsTheIconAndComesBackOnTheNextStart()
    {
        StartGame();
        Menu.OnClick_Sound();
        Engine.Frame();

        // Muting is expected at once after one frame, with the off icon shown.
        Assert.True(AudioManager.Instance.IsMuted);
        Assert.Equal("m_SoundOffIcon", Menu.m_SoundIcon.sprite.name);

        // Quit is called before Restart, as a real exit would come before a second launch on the
        // same save folder. The next start must read sound as off and mute again.
        Application.Quit();
        Restart();

        Assert.False(OptionsManager.Instance.SoundsActive);
        Assert.True(AudioManager.Instance.IsMuted);
        Assert.Equal("m_SoundOffIcon", Menu.m_SoundIcon.sprite.name);
    }

    [Fact]
    public void TheSideMenuIgnoresClicksUntilItsAnimationEnds()
    {
        StartGame();
        Menu.OnClick_Menu();
        // The second click comes while the open animation runs and is ignored, so only one Open
        // trigger is recorded and the icons stay as opened.
        Menu.OnClick_Menu();

        Assert.Equal(new[] { "Open" }, Menu.m_Animator_Menu.Triggers);
        Assert.True(Menu.m_IconMenu_Open.enabled);
        Assert.False(Menu.m_IconMenu_Close.enabled);

        // Calling the animation callback by hand acts as the end of the open animation, which lets
        // the next click close the menu.
        Menu.m_Animator_Menu.GetComponent<MenuButtonCallback>().EnableMenuButton(0);
        Menu.OnClick_Menu();

        Assert.Equal(new[] { "Open", "Close" }, Menu.m_Animator_Menu.Triggers);
        Assert.False(Menu.m_IconMenu_Open.enabled);
    }

    [Fact]
    public void HelpOpensAndBackClosesIt()
    {
        StartGame();
        Menu.OnClick_Help();
        Engine.Frame();
        Assert.NotNull(Window<HelpPopup>(WindowID.ID.HelpPopup));

        WindowManager.Instance.OnBackButton();

        Assert.Null(Window<HelpPopup>(WindowID.ID.HelpPopup));
        Assert.NotNull(Menu);
    }

    [Fact]
    public void ThePrivacyPolicyOpensItsAddress()
    {
        StartGame();
        Menu.OnClickPolicy();

        Assert.Single(Application.OpenedURLs);
        Assert.Contains("privacy-policy", Application.OpenedURLs[0]);
    }

    [Fact]
    public void ANewProfileIsMadeSelectedAndKeptAfterARestart()
    {
        StartGame();
        Menu.OnClick_Profile();
        Engine.Frame();
        Window<ProfileWindow>(WindowID.ID.ProfileWindow).OnClick_AddPlayer();
        Engine.Frame();
        AddPlayerWindow add = Window<AddPlayerWindow>(WindowID.ID.AddPlayerWindow);
        // Selecting the container at index 3 is expected to give the new profile icon id 3 and the
        // fish_icon_3 sprite, which also shows on the menu badge after a restart.
        add.m_FishContainers[3].SelectProfile();
        add.OnClick_Confirm();
        Engine.Frame();

        ProfileWindow profiles = Window<ProfileWindow>(WindowID.ID.ProfileWindow);
        Assert.Equal(3, ProfileManager.Instance.CurrentProfile.m_IconId);
        Assert.Equal("fish_icon_3", profiles.m_Icon.sprite.name);

        WindowManager.Instance.OnBackButton();
        Engine.Frame();
        Assert.NotNull(Menu);

        Restart();
        Assert.Equal(3, ProfileManager.Instance.CurrentProfile.m_IconId);
        Assert.Equal("fish_icon_3", Menu.m_IcoBadge.sprite.name);
    }

    [Fact]
    public void BackAsksBeforeQuittingAndASecondBackReplacesThePopup()
    {
        StartGame();
        WindowManager.Instance.OnBackButton();
        ConfirmationPopup first = Window<ConfirmationPopup>(WindowID.ID.QuitConfirmationPopup);
        Assert.Equal("Do you really want to quit?", first.m_Title.text);

        // A second back while the popup shows makes a new instance in place of the first, so only
        // one quit popup stays in the window list.
        WindowManager.Instance.OnBackButton();
        ConfirmationPopup second = Window<ConfirmationPopup>(WindowID.ID.QuitConfirmationPopup);
        Assert.NotSame(first, second);
        Assert.Single(WindowManager.Instance.Windows, w => w.m_ID == WindowID.ID.QuitConfirmationPopup);

        // Cancel closes the popup without quitting. A later back and Accept do quit.
        second.OnClick_Cancel();
        Assert.False(Application.HasQuit);
        Assert.NotNull(Menu);

        WindowManager.Instance.OnBackButton();
        Window<ConfirmationPopup>(WindowID.ID.QuitConfirmationPopup).OnClick_Accept();
        Assert.True(Application.HasQuit);
    }
}
