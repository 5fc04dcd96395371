/*
 * Drives the level selector, opened from the main menu's play button, and checks its two layouts,
 * picked by whether the current profile has the video unlocked. With the video locked the window
 * shows coins and blocks paging. With it unlocked, buttons or the scroll position page between the
 * day and night panels. Every test but the last goes through OpenSelector, which writes the
 * profile values before the window opens. Other tests play a level through the loading window and
 * pool loader, start dream videos against the reachability status, and check that a short drag
 * over a button still counts as its click.
 */
using DaltaZo;
using DRAVATRO_LayerWindow;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelSelectorTests : GameTest
{
    /// <summary>
    /// Sets coins and the unlock flag after StartGame has made the profile but before OnClick_Play,
    /// so the selector can read them as it opens. The one frame afterwards lets the window appear
    /// before it is looked up.
    /// </summary>
    private LevelSelectorWindow OpenSelector(bool i_VideoUnlocked)
    {
        StartGame();
        ProfileManager.Instance.CurrentProfile.m_Coins = 42;
        ProfileManager.Instance.CurrentProfile.m_VideoUnlocked = i_VideoUnlocked;
        Window<MainMenuWindow>(WindowID.ID.MainMenuWindow).OnClick_Play();
        Engine.Frame();
        return Window<LevelSelectorWindow>(WindowID.ID.LevelSelectorWindow);
    }

    [Fact]
    public void WithTheVideoLockedTheSelectorShowsCoinsAndDoesNotPage()
    {
        LevelSelectorWindow selector = OpenSelector(false);

        // The 42 written into the profile by OpenSelector is expected as the label's text.
        Assert.Equal("42", selector.m_CoinsLabel.text);
        Assert.True(selector.m_VideoLockedState.activeSelf);
        Assert.False(selector.m_NextButton.activeSelf);
        Assert.False(selector.m_PreviousButton.activeSelf);
        // The scroll rect is disabled too, so a swipe cannot page any more than the hidden buttons
        // can.
        Assert.False(selector.m_ScrollRectHelper.GetComponent<ScrollRect>().enabled);
    }

    [Fact]
    public void WithTheVideoUnlockedButtonsAndSwipesPageBetweenDayAndNight()
    {
        LevelSelectorWindow selector = OpenSelector(true);
        Assert.True(selector.m_VideoUnlockedState.activeSelf);
        Assert.True(selector.m_NextButton.activeSelf);

        selector.OnClick_Next();
        // 120 frames give the move to panel 1 time to finish before the panel index, the buttons
        // and the dots are checked.
        Engine.Frames(120);
        Assert.Equal(1, selector.m_ScrollRectHelper.CurrentPanel);
        Assert.True(selector.m_PreviousButton.activeSelf);
        Assert.False(selector.m_NextButton.activeSelf);
        Assert.Equal("m_SelectedDot", selector.m_Dot2.sprite.name);

        // Writing the normalized position directly acts as a swipe back toward the start. The test
        // expects 0.1 to count as panel 0 at once, with no frame run, and the next button and
        // first dot to follow immediately.
        selector.m_ScrollRectHelper.ScrollRect.horizontalNormalizedPosition = 0.1f;
        Assert.Equal(0, selector.m_ScrollRectHelper.CurrentPanel);
        Assert.True(selector.m_NextButton.activeSelf);
        Assert.Equal("m_SelectedDot", selector.m_Dot1.sprite.name);
    }

    [Fact]
    public void PlayingLoadsThePoolOnceThenTheGameplaySceneAndTheLoadingScreenCloses()
    {
        int switchers = 0;
        // Counts each load of the pool loader scene and adds a PoolSwitcher to it, as that scene
        // would hold one. The count of 2 later shows the loader ran a second time.
        Engine.SceneLoaded += scene => { if (scene == "PoolLoader") { switchers++; Prefabs.Create<PoolSwitcher>(); } };
        OpenSelector(false).OnClick_Play_Night();
        Engine.Frame();

        // Night play is expected to set the current level to 1 and open the loading window before
        // the scene changes.
        Assert.Equal(1, ProgressionManager.Instance.m_CurrentLevel);
        Assert.NotNull(Window<LoadingWindow>(WindowID.ID.LoadingWindow));
        // Three frames carry the load through the pool loader into the Gameplay scene, with the
        // pool marked as loaded.
        Engine.Frames(3);
        Assert.Equal("Gameplay", Engine.ActiveScene);
        Assert.True(ApplicationManager.Instance.m_PoolLoaded);
        Assert.True(PoolManager.Exists());
        PoolManager pool = PoolManager.Instance;

        // After 150 frames the loading window is expected to have closed itself.
        Engine.Frames(150);
        Assert.Null(Window<LoadingWindow>(WindowID.ID.LoadingWindow));

        // Loading toward the pool loader again checks a second pass: the switcher runs, but the
        // same PoolManager instance stays and the active scene remains Gameplay.
        LoadingWindow.m_NextScene = SceneID.ID.PoolLoader;
        WindowManager.Instance.AddWindow(WindowID.ID.LoadingWindow);
        Engine.Frames(3);
        Assert.Equal(2, switchers);
        Assert.Same(pool, PoolManager.Instance);
        Assert.Equal("Gameplay", Engine.ActiveScene);
    }

    [Fact]
    public void OfflineTheDreamsSaySoAndOnlineTheyPlayUntilTheVideoEnds()
    {
        LevelSelectorWindow selector = OpenSelector(true);
        // While offline, a dream button opens a message popup titled "No connection" instead of a
        // video.
        InternetReachabilityVerifier.Instance.status = InternetReachabilityVerifier.Status.Offline;
        selector.onClick_Dream1();
        MessagePopup message = Window<MessagePopup>(WindowID.ID.MessagePopup);
        Assert.Equal("No connection", message.m_Title.text);
        message.OnClick_Close();

        // Once the status is verified, the second dream opens the start video popup, and the play
        // call shows up in the calls that AndroidJavaObject records.
        InternetReachabilityVerifier.Instance.status = InternetReachabilityVerifier.Status.NetVerified;
        selector.OnClick_Dream2();
        Engine.Frame();
        Assert.NotNull(Window<StartVideoPopup>(WindowID.ID.StartVideoPopup));
        Assert.Contains("ValnorexMovieMgr_PlayFullscreen", AndroidJavaObject.Calls);
        Assert.True(MovieManager.Instance.IsVideoPlaying);

        // While the video plays, play and back are expected to do nothing: the selector stays open
        // and no loading window appears.
        selector.OnClick_Play_Day();
        selector.OnClick_Back();
        Assert.NotNull(Window<LevelSelectorWindow>(WindowID.ID.LevelSelectorWindow));
        Assert.Null(Window<LoadingWindow>(WindowID.ID.LoadingWindow));

        // The ENDED callback sent to the movie manager's object stops playback and closes the
        // popup without any frame.
        MovieManager.Instance.gameObject.SendMessage("ValnorexMovieMgr_Callback", "ENDED");
        Assert.Null(Window<StartVideoPopup>(WindowID.ID.StartVideoPopup));
        Assert.False(MovieManager.Instance.IsVideoPlaying);

        selector.onClick_Dream1();
        // Back during a video closes only the video popup and leaves the selector in place.
        WindowManager.Instance.OnBackButton();
        Assert.Null(Window<StartVideoPopup>(WindowID.ID.StartVideoPopup));
        Assert.NotNull(Window<LevelSelectorWindow>(WindowID.ID.LevelSelectorWindow));
    }

    [Fact]
    public void BackReturnsToTheMainMenu()
    {
        OpenSelector(false);
        WindowManager.Instance.OnBackButton();
        Engine.Frame();

        Assert.Null(Window<LevelSelectorWindow>(WindowID.ID.LevelSelectorWindow));
        Assert.NotNull(Window<MainMenuWindow>(WindowID.ID.MainMenuWindow));
    }

    [Fact]
    public void AShortDragOverAButtonClicksItAndALongOneDoesNot()
    {
        StartGame();
        EventButton button = Scene<EventButton>();
        ButtonScrollHelper helper = Scene<ButtonScrollHelper>();
        int clicks = 0;
        button.m_OnClick.AddListener(() => clicks++);

        // The press makes this button the current one. A drag that ends (5, 2) from its start
        // still clicks it and clears m_CurrentButton, while a drag of 200 along x adds no click.
        button.OnPointerDown(new UnityEngine.EventSystems.PointerEventData());
        helper.OnBeginDrag(new UnityEngine.EventSystems.PointerEventData { position = new Vector2(100f, 100f) });
        helper.OnEndDrag(new UnityEngine.EventSystems.PointerEventData { position = new Vector2(105f, 102f), dragging = true });
        Assert.Equal(1, clicks);
        Assert.Null(EventButton.m_CurrentButton);

        button.OnPointerDown(new UnityEngine.EventSystems.PointerEventData());
        helper.OnBeginDrag(new UnityEngine.EventSystems.PointerEventData { position = new Vector2(100f, 100f) });
        helper.OnEndDrag(new UnityEngine.EventSystems.PointerEventData { position = new Vector2(300f, 100f), dragging = true });
        Assert.Equal(1, clicks);
    }
}
