using DaltaZo;
using DRAVATRO_LayerWindow;
using UnityEngine;
using Xunit;

public class RunTests : GameTest
{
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
}
