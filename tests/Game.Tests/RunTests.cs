using System.Linq;
using DaltaZo;
using DRAVATRO_LayerWindow;
using UnityEngine;
using Xunit;

public class RunTests : GameTest
{
    /// <summary>Plays the day level through the intro, as the player would, up to the challenge popup.</summary>
    private RunScene ToChallenge(int i_Level = 0)
    {
        StartGame();
        RunScene run = RunScene.Play(i_Level);
        run.FramesUntil(() => run.Player.m_Rigidbody.isKinematic);
        run.Frames(70);
        run.Player.m_CurrentVehicule.m_Fish.SendMessage("OnIntroAnimationDone");
        run.Frames(70);
        return run;
    }

    private RunScene Riding()
    {
        RunScene run = ToChallenge();
        Window<ChallengePopup>(WindowID.ID.ChallengePopup).OnClick_Start();
        run.Frames(1);
        return run;
    }

    [Fact]
    public void TheIntroGoesFromTheBoulderToThePlayerAndShowsTheChallenge()
    {
        StartGame();
        RunScene run = RunScene.Play(0);
        Assert.True(run.Game.IntroStart);

        Assert.True(run.FramesUntil(() => run.Player.m_Rigidbody.isKinematic));
        run.Frames(70);
        Assert.Contains("Intro", run.Player.m_CurrentVehicule.m_Fish.GetComponent<Animator>().Triggers);
        run.Player.m_CurrentVehicule.m_Fish.SendMessage("OnIntroAnimationDone");
        run.Frames(70);

        ChallengePopup popup = Window<ChallengePopup>(WindowID.ID.ChallengePopup);
        Assert.Equal("Warm up", popup.m_Name.text);
        Assert.Equal((int)Player.States.SLIDE, run.Player.m_SM.NextState);
    }

    [Fact]
    public void ClosingTheChallengeStartsTheRunWithTheHud()
    {
        RunScene run = ToChallenge();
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
        run.Frames(600);

        Assert.True(run.Game.DistanceDone > 100f);
        Assert.True(run.Player.transform.position.x > 100f);
        HUDWindow hud = Window<HUDWindow>(WindowID.ID.HUDWindow);
        Assert.Equal(((int)run.Game.DistanceDone).ToString(), hud.mDistanceDone.text);
        Assert.True(ScoreManager.Instance.mCurrentScore >= 100);

        Assert.True(run.FramesUntil(() => Window<ChallengeNotificationPopup>(WindowID.ID.ChallengeNotificationPopup) != null));
        Assert.Equal("Warm up", Window<ChallengeNotificationPopup>(WindowID.ID.ChallengeNotificationPopup).m_WindowName.text);
        Assert.True(run.Game.DistanceDone >= 300f);
    }

    [Fact]
    public void PassingTheLevelsBestDistanceScoresANewRecord()
    {
        StartGame();
        ProgressionManager.Instance.GetLevelInfo(0).m_BestDistance = 40;
        RunScene run = RunScene.Play(0);
        run.FramesUntil(() => run.Player.m_Rigidbody.isKinematic);
        run.Frames(70);
        run.Player.m_CurrentVehicule.m_Fish.SendMessage("OnIntroAnimationDone");
        run.Frames(70);
        int records = 0;
        ScoreManager.Instance.OnScore += (type, label, score, show) => { if (type == ScoreManager.ScoreType.NewRecord) records++; };
        Window<ChallengePopup>(WindowID.ID.ChallengePopup).OnClick_Start();

        run.FramesUntil(() => run.Game.DistanceDone > 60f);

        Assert.Equal(1, records);
    }
}
