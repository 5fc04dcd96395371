/*
 * Plays whole runs through RunScene and checks the flow around the player. This covers the intro
 * and challenge popup, distance and score, challenge progress, records, the boulder and its
 * second-chance offer, pausing and quitting, the results and what is saved, difficulty rise and
 * the world's rollback. Tests start from the menu with StartGame and Play, from the challenge
 * popup with ToChallenge, or already riding. Window returns the open window of a type, or null
 * when none is shown, and values asserted after Restart are those kept across it. Crush places the
 * boulder on the player to end or interrupt a run.
 */
using System.Linq;
using DaltaZo;
using DRAVATRO_LayerWindow;
using UnityEngine;
using Xunit;

public class RunTests : GameTest
{
    /// <summary>
    /// Both helpers use level 0 and the default first part, whose ground ends at x 3000.
    /// </summary>
    private RunScene ToChallenge() { return RunScene.ToChallenge(0); }

    private RunScene Riding() { return RunScene.Riding(0); }

    [Fact]
    public void TheIntroGoesFromTheBoulderToThePlayerAndShowsTheChallenge()
    {
        // Play starts by clicking play on the main menu window, so StartGame runs first;
        // ToChallenge instead creates the ApplicationManager itself.
        StartGame();
        RunScene run = RunScene.Play(0);
        Assert.True(run.Game.IntroStart);

        // ThroughIntro sends the fish's end-of-intro message and waits for the popup; 300 more
        // frames check the state still holds.
        run.ThroughIntro();
        run.Frames(300);

        ChallengePopup popup = Window<ChallengePopup>(WindowID.ID.ChallengePopup);
        Assert.Equal("Warm up", popup.m_Name.text);
        // SLIDE is the player's queued state, read from NextState while the popup is open.
        Assert.Equal((int)Player.States.SLIDE, run.Player.m_SM.NextState);
        // The fish got the Intro trigger exactly once, even over the extra frames.
        Assert.Single(run.Player.m_CurrentVehicule.m_Fish.GetComponent<Animator>().Triggers, "Intro");
    }

    [Fact]
    public void ClosingTheChallengeStartsTheRunWithTheHud()
    {
        RunScene run = ToChallenge();
        // The click alone, with no frame run, already starts the game, unpauses it, opens the HUD
        // and leaves the score at 0.
        Window<ChallengePopup>(WindowID.ID.ChallengePopup).OnClick_Start();

        Assert.True(run.Game.GameStart);
        Assert.False(run.Game.GamePaused);
        Assert.NotNull(Window<HUDWindow>(WindowID.ID.HUDWindow));
        Assert.Equal(0, ScoreManager.Instance.mCurrentScore);
    }

    [Fact]
    public void RidingCountsDistanceScoresIntervalsAndCompletesTheDistanceChallenge()
    {
        RunScene run = Riding();
        // Ten seconds of riding must cover more than 100 units and score at least 100.
        run.Frames(600);

        Assert.True(run.Game.DistanceDone > 100f);
        Assert.True(run.Player.transform.position.x > 100f);
        HUDWindow hud = Window<HUDWindow>(WindowID.ID.HUDWindow);
        // The HUD shows the distance truncated to an int, such as 123 for 123.8.
        Assert.Equal(((int)run.Game.DistanceDone).ToString(), hud.mDistanceDone.text);
        Assert.True(ScoreManager.Instance.mCurrentScore >= 100);

        // Waits up to the default 3000 frames for the Warm up completion notice, which comes at
        // 300 units or more.
        Assert.True(run.FramesUntil(() => Window<ChallengeNotificationPopup>(WindowID.ID.ChallengeNotificationPopup) != null));
        Assert.Equal("Warm up", Window<ChallengeNotificationPopup>(WindowID.ID.ChallengeNotificationPopup).m_WindowName.text);
        Assert.True(run.Game.DistanceDone >= 300f);

        // After Application.Quit the profile holds 50 coins and the next challenge is active;
        // after Restart the current challenge index is 1.
        Application.Quit();
        Assert.Equal(50, ProfileManager.Instance.CurrentProfile.m_Coins);
        Assert.Equal("Coin hunter", ChallengesManager.Instance.m_ActiveChallenges[0].GetName());
        Restart();
        Assert.Equal(1, ProfileManager.Instance.CurrentProfile.m_CurrentChallenge);
    }

    [Fact]
    public void SingleRunChallengeProgressStartsAgainWithEachRunButKeptProgressDoesNot()
    {
        StartGame();
        ChallengesManager challenges = ChallengesManager.Instance;
        // TravelDistance 120 fills the first challenge, and ResetChallenges puts it back to 0.
        challenges.SetChallenges(ChallengesManager.ChallengesType.TravelDistance, 120);
        challenges.SetChallenges(ChallengesManager.ChallengesType.CoinCollected, 5);
        Assert.Equal(120f, challenges.m_ActiveChallenges[0].m_Value);
        challenges.ResetChallenges();
        Assert.Equal(0f, challenges.m_ActiveChallenges[0].m_Value);

        // At index 1, two CoinCollected adds of 20 sum to 40, and ResetChallenges keeps them, also
        // in the profile's m_CurrentValue.
        challenges.GoToChallenge(1, 0f);
        challenges.SetChallenges(ChallengesManager.ChallengesType.CoinCollected, 20);
        challenges.SetChallenges(ChallengesManager.ChallengesType.CoinCollected, 20);
        challenges.ResetChallenges();
        Assert.Equal(40f, challenges.m_ActiveChallenges[0].m_Value);
        Assert.Equal(40f, ProfileManager.Instance.CurrentProfile.m_CurrentValue);
    }

    [Fact]
    public void PassingTheLevelsBestDistanceScoresANewRecord()
    {
        StartGame();
        // With level 0's best set to 40, riding past 60 must score NewRecord exactly once.
        ProgressionManager.Instance.GetLevelInfo(0).m_BestDistance = 40;
        RunScene run = RunScene.Play(0);
        run.ThroughIntro();
        int records = 0;
        ScoreManager.Instance.OnScore += (type, label, score, show) => { if (type == ScoreManager.ScoreType.NewRecord) records++; };
        Window<ChallengePopup>(WindowID.ID.ChallengePopup).OnClick_Start();

        run.FramesUntil(() => run.Game.DistanceDone > 60f);

        Assert.Equal(1, records);
    }

    /// <summary>Puts the boulder on the player, as its roll would.</summary>
    private static void Crush(RunScene i_Run)
    {
        // Four units up and one back puts the boulder on the player; one frame lets the scene's
        // step find the overlap.
        i_Run.Boulders.m_Boulder.transform.position = i_Run.Player.transform.position + new Vector3(-1f, 4f, 0f);
        i_Run.Frames(1);
    }

    [Fact]
    public void TheBoulderCloseBringsTheDangerViewAndTouchingThePlayerEndsTheRun()
    {
        RunScene run = Riding();
        HUDWindow hud = Window<HUDWindow>(WindowID.ID.HUDWindow);
        // The danger icon shows from the run's start.
        Assert.True(hud.m_DangerIcon.activeSelf);

        // Twelve units behind the player brings the eDanger camera state and an icon scaled past
        // 1.5 within two frames.
        run.Boulders.m_Boulder.transform.position = run.Player.transform.position + new Vector3(-12f, 4f, 0f);
        run.Frames(2);
        Assert.Equal((int)GameCamera.ECameraState.eDanger, run.Camera.m_SM.CurrentState);
        Assert.True(hud.m_DangerIcon.transform.localScale.x > 1.5f);

        // With no coins to pay, the crush ends the run at once: the player is hidden and the
        // camera is queued for eIdle.
        Crush(run);
        Assert.False(run.Player.gameObject.activeSelf);
        Assert.True(run.Game.GameEnded);
        Assert.Equal((int)GameCamera.ECameraState.eIdle, run.Camera.m_SM.NextState);
    }

    [Fact]
    public void ASecondChanceIsOfferedOnlyWhenTheCoinsCoverItAndAcceptingRevivesForMoreNextTime()
    {
        RunScene run = Riding();
        // 120 coins in the profile and 30 collected in the run, 150 in all, cover the offer of
        // 100.
        ProfileManager.Instance.CurrentProfile.m_Coins = 120;
        run.Game.AddCoins(30);
        run.Frames(60);
        Crush(run);
        Assert.False(run.Game.GameEnded);
        run.Frames(100);
        SaveMePopup popup = Window<SaveMePopup>(WindowID.ID.SaveMePopup);
        Assert.Equal("Keep going for 100 coins?", popup.m_Text.text);

        // Accepting sets the Revive trigger on the active GroogySwimmington, and its finish
        // message is sent as the animation would.
        popup.OnClick_Accept();
        GroogySwimmington groggy = Engine.FindAll<GroogySwimmington>().Single(g => g.gameObject.activeInHierarchy);
        Assert.Contains("Revive", groggy.m_Animator.Triggers);
        groggy.SendMessage("OnReviveAnimationFinish");

        // 150 held minus the 100 paid leaves 50 in the profile and 0 collected in the run.
        Assert.Equal(0, run.Game.CoinsCollected);
        Assert.Equal(50, ProfileManager.Instance.CurrentProfile.m_Coins);
        Assert.True(run.Player.gameObject.activeSelf);
        // The revive pauses under a countdown, and 200 frames later play goes on with the HUD
        // shown.
        Assert.NotNull(Window<CountdownPopup>(WindowID.ID.CountdownPopup));
        Assert.True(run.Game.GamePaused);
        run.Frames(200);
        Assert.False(run.Game.GamePaused);
        Assert.Null(Window<CountdownPopup>(WindowID.ID.CountdownPopup));
        Assert.True(Window<HUDWindow>(WindowID.ID.HUDWindow).gameObject.activeSelf);
        // The back button opens the pause popup, and Resume leads to another 200-frame countdown.
        WindowManager.Instance.OnBackButton();
        run.Frames(1);
        Assert.NotNull(Window<PausePopup>(WindowID.ID.PausePopup));
        Window<PausePopup>(WindowID.ID.PausePopup).OnClick_Resume();
        run.Frames(200);

        // The next offer costs more than 120, so the second crush ends the run.
        ProfileManager.Instance.CurrentProfile.m_Coins = 120;
        run.Boulders.SpawnBoulder();
        Crush(run);
        Assert.True(run.Game.GameEnded);
    }

    [Fact]
    public void RefusingTheSecondChanceEndsTheRun()
    {
        RunScene run = Riding();
        // 500 coins would cover the offer; refusing ends the run and spends none.
        ProfileManager.Instance.CurrentProfile.m_Coins = 500;
        Crush(run);
        run.Frames(100);
        Window<SaveMePopup>(WindowID.ID.SaveMePopup).OnClick_Cancel();

        Assert.True(run.Game.GameEnded);
        Assert.Equal(500, ProfileManager.Instance.CurrentProfile.m_Coins);
    }

    [Fact]
    public void PausingStopsTheRunAndResumingCountsDownWhileQuittingLeavesForTheMenu()
    {
        RunScene run = Riding();
        run.Frames(30);
        HUDWindow hud = Window<HUDWindow>(WindowID.ID.HUDWindow);
        // The distance is sampled one frame after the pause, and 60 more frames must leave it
        // unchanged with the HUD hidden.
        hud.OnClick_Pause();
        run.Frames(1);
        float distance = run.Game.DistanceDone;
        run.Frames(60);
        Assert.True(run.Game.GamePaused);
        Assert.Equal(distance, run.Game.DistanceDone);
        Assert.False(hud.gameObject.activeSelf);

        // Resume shows the HUD at once, but the run stays paused until the countdown ends.
        Window<PausePopup>(WindowID.ID.PausePopup).OnClick_Resume();
        Assert.True(hud.gameObject.activeSelf);
        run.Frames(200);
        Assert.False(run.Game.GamePaused);
        Assert.True(run.Game.DistanceDone > distance);

        // A magnet 2 ahead at the default height 0.5 is picked up within 30 frames, so quitting
        // happens with a powerup active.
        run.Spawn("PowerUp_Magnet", 2f);
        Assert.True(run.FramesUntil(() => run.Player.m_PowerupInventory.IsPowerUpActive(PowerupType.Magnet), 30));
        hud.OnClick_Pause();
        run.Frames(1);
        // Quit returns to ApplicationLauncher: no GameManager remains, the main menu shows and the
        // HUD window is gone.
        Window<PausePopup>(WindowID.ID.PausePopup).OnClick_Quit();
        run.Frames(200);
        Assert.Equal("ApplicationLauncher", Engine.ActiveScene);
        Assert.False(GameManager.Exists());
        Assert.NotNull(Window<MainMenuWindow>(WindowID.ID.MainMenuWindow));
        Assert.Null(WindowManager.Instance.GetWindow(WindowID.ID.HUDWindow));
    }

    [Fact]
    public void PausingIsRefusedWhileATutorialShows()
    {
        RunScene run = Riding();
        // While a tutorial shows, the pause button opens no pause popup.
        TutorialManager.Instance.ShowTutorial(TutorialId.Recover);
        Window<HUDWindow>(WindowID.ID.HUDWindow).OnClick_Pause();

        Assert.Null(Window<PausePopup>(WindowID.ID.PausePopup));
    }

    [Fact]
    public void TheResultsBankTheCoinsKeepTheBestDistanceUnlockTheVideoAndAreSaved()
    {
        RunScene run = Riding();
        // Thirty coins collected and five seconds of riding give results of 30 coins and a new
        // record.
        run.Game.AddCoins(30);
        run.Frames(300);
        int distance = (int)run.Game.DistanceDone;
        // 150 frames after the crush the results window is open.
        Crush(run);
        run.Frames(150);

        ResultWindow results = Window<ResultWindow>(WindowID.ID.ResultWindow);
        Assert.Equal("30", results.m_Coins.text);
        Assert.True(results.m_NewRecord.activeSelf);
        Profile profile = ProfileManager.Instance.CurrentProfile;
        Assert.Equal(30, profile.m_Coins);
        // Level 0 is the day level, so its best goes to m_BestDistanceDay.
        Assert.True(profile.m_BestDistanceDay >= distance);
        Assert.True(profile.m_VideoUnlocked);

        results.OnClick_Continue();
        run.Frames(200);
        Assert.NotNull(Window<MainMenuWindow>(WindowID.ID.MainMenuWindow));

        // Coins, the level's best distance and the video unlock are all still there after Restart.
        Restart();
        Assert.Equal(30, ProfileManager.Instance.CurrentProfile.m_Coins);
        Assert.True(ProgressionManager.Instance.GetLevelInfo(0).m_BestDistance >= distance);
        Assert.True(ProfileManager.Instance.CurrentProfile.m_VideoUnlocked);
    }

    [Fact]
    public void TheDifficultyAndTheStageRiseWithTheDistanceAndSpeedTheBoulder()
    {
        RunScene run = Riding();
        float speed = run.Boulders.m_Boulder.CurrentSpeed;

        // Travelling 600 units raises the difficulty and the stage to 1 and the boulder's speed by
        // 10%, compared to two decimals: a speed of 10 becomes 11.
        run.Game.DistanceTravel(600f);
        run.Frames(1);

        Assert.Equal(1, run.Difficulty.CurrentDifficulty);
        Assert.Equal(1, run.Game.CurrentStage);
        Assert.Equal(speed * 1.1f, run.Boulders.m_Boulder.CurrentSpeed, 2);
    }

    [Fact]
    public void FarAlongTheWorldRollsBackWithEverythingRegistered()
    {
        RunScene run = Riding();
        Transform boulder = run.Boulders.m_Boulder.transform;
        // The boulder's gap behind the player and the first part's offset ahead are measured
        // before everything moves to x 9001.
        float gap = run.Player.transform.position.x - boulder.position.x;
        float part = run.FirstPart.transform.position.x - run.Player.transform.position.x;
        run.Player.transform.position = new Vector3(9001f, 0f, 0f);
        boulder.position = new Vector3(9001f - gap, boulder.position.y, 0f);
        run.FirstPart.transform.position = new Vector3(9001f + part, 0f, 0f);
        // One frame at x 9001 rolls the world back below 0, and both offsets must hold within one
        // unit.
        run.Frames(1);

        Assert.True(run.Player.transform.position.x < 0f);
        Assert.InRange(run.Player.transform.position.x - boulder.position.x, gap - 1f, gap + 1f);
        Assert.InRange(run.FirstPart.transform.position.x - run.Player.transform.position.x, part - 1f, part + 1f);
    }
}
