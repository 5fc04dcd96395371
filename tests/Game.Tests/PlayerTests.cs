using System.Linq;
using DaltaZo;
using DRAVATRO_LayerWindow;
using UnityEngine;
using Xunit;

public class PlayerTests : GameTest
{
    private static int State(RunScene i_Run) { return i_Run.Player.m_SM.CurrentState; }

    private static void NextTutorialPage()
    {
        (WindowManager.Instance.GetWindow(WindowID.ID.TutorialPopup) as TutorialPopup).OnClick_Next();
    }

    [Fact]
    public void APressJumpsHoldingFlipsAndACleanLandingScoresAndBoosts()
    {
        RunScene run = RunScene.Riding(0);
        run.WithoutBoulder();
        ChallengesManager.Instance.GoToChallenge(2, 0f);
        run.Frames(60);
        int scored = 0;
        ScoreManager.Instance.OnScore += (type, label, score, show) => { if (type == ScoreManager.ScoreType.Backflip) scored = score; };

        run.Hold(true);
        run.Frames(2);
        Assert.Equal((int)Player.States.JUMP, State(run));
        Assert.True(run.Player.m_Rigidbody.velocity.y > 0f);
        run.Frames(34);
        run.Hold(false);
        Assert.True(run.FramesUntil(() => State(run) == (int)Player.States.SLIDE, 300));

        Assert.Equal(200, scored);
        Assert.Equal(1f, ChallengesManager.Instance.m_ActiveChallenges[0].m_Value);
        Assert.Equal(1f, BadgeManager.Instance.GetBadge(BadgeID.ID.FlippingGood).m_CurrentValue);
        Assert.True(run.Player.m_PowerupInventory.IsPowerUpActive(PowerupType.Landing));
        run.Frames(5);
        Assert.Equal("Land flips for a speed boost", Window<TutorialPopup>(WindowID.ID.TutorialPopup).m_Title.text);
    }

    [Fact]
    public void LandingUpsideDownCrashesThenTapsRecoverAndThePlayerRidesOn()
    {
        RunScene run = RunScene.Riding(0);
        run.WithoutBoulder();
        run.Frames(60);
        run.Hold(true);
        Assert.True(run.FramesUntil(() => State(run) == (int)Player.States.CRASH, 300));
        run.Hold(false);

        Assert.True(run.FramesUntil(() => State(run) == (int)Player.States.RECOVER, 600));
        Assert.NotNull(Window<TutorialPopup>(WindowID.ID.TutorialPopup));
        NextTutorialPage();
        run.Tap();
        run.Tap();
        Assert.True(run.FramesUntil(() => State(run) == (int)Player.States.SLIDE, 300));
        float x = run.Player.transform.position.x;
        run.Frames(60);
        Assert.True(run.Player.transform.position.x > x);
    }

    [Fact]
    public void RecoveringAlsoEndsByItselfAfterItsTime()
    {
        RunScene run = RunScene.Riding(0);
        run.WithoutBoulder();
        TutorialManager.Instance.SetTutorialDone(TutorialId.Recover);
        run.Player.Crash();
        Assert.True(run.FramesUntil(() => State(run) == (int)Player.States.RECOVER, 600));

        Assert.True(run.FramesUntil(() => State(run) == (int)Player.States.COMEBACK, (int)(3.1f / RunScene.Dt)));
    }

    [Fact]
    public void RunningIntoARockBumpsUnlessInvincibleWhichBreaksIt()
    {
        RunScene run = RunScene.Riding(0);
        run.WithoutBoulder();
        run.Frames(60);
        GameObject rock = PoolManager.Instance.GetObjectForType("Obstacle_Rock_small");
        float speed = run.Player.CurrentSpeed;
        rock.SendMessage("OnTriggerEnter2D", run.PlayerCollider);
        Assert.True(run.Player.CurrentSpeed < speed / 2f);
        run.Frames(2);
        Assert.Equal((int)Player.States.CRASH, State(run));

        run.FramesUntil(() => State(run) == (int)Player.States.RECOVER, 600);
        for (int i = 0; i < 5; i++) run.Tap();
        Assert.True(run.FramesUntil(() => State(run) == (int)Player.States.SLIDE, 300));

        run.Player.m_InvincibleBumps = 1;
        GameObject other = PoolManager.Instance.GetObjectForType("Obstacle_Rock_small");
        other.SendMessage("OnTriggerEnter2D", run.PlayerCollider);
        run.Frames(2);
        Assert.Equal((int)Player.States.SLIDE, State(run));
        Assert.Equal(0, run.Player.m_InvincibleBumps);
        Assert.False(other.activeSelf);
    }

    [Fact]
    public void LandingOnARockBouncesAndScores()
    {
        RunScene run = RunScene.Riding(0);
        run.WithoutBoulder();
        run.Frames(30);
        int bounces = 0;
        ScoreManager.Instance.OnScore += (type, label, score, show) => { if (type == ScoreManager.ScoreType.Bounce) bounces++; };
        GameObject rock = PoolManager.Instance.GetObjectForType("Obstacle_Rock_small");
        rock.transform.position = run.Player.transform.position + new Vector3(0f, -2f, 0f);
        Transform top = rock.transform.Find("Top");

        run.Player.m_CurrentVehicule.SendMessage("OnCollisionEnter2D", new Collision2D(top.GetComponent<Collider2D>(), new ContactPoint2D(run.Player.transform.position, Vector2.up)));

        Assert.Equal(1, bounces);
        Assert.True(run.Player.m_Rigidbody.velocity.y > 0f);
    }

    [Fact]
    public void PlatformsAndCabinsAdvanceTheirChallenges()
    {
        RunScene run = RunScene.Riding(0);
        run.WithoutBoulder();
        run.Frames(10);
        ChallengesManager.Instance.GoToChallenge(8, 0f);
        GameObject platform = new GameObject("Platform");
        platform.tag = "Platform";
        platform.AddComponent<PlatformTrigger>();
        Collision2D contact = new Collision2D(run.PlayerCollider, new ContactPoint2D(run.Player.transform.position, Vector2.up));
        platform.SendMessage("OnCollisionEnter2D", contact);
        platform.SendMessage("OnCollisionEnter2D", contact);
        Assert.Equal(1f, ChallengesManager.Instance.m_ActiveChallenges[0].m_Value);
        PoolManager.Instance.GetObjectForType("Platform_Small_2").SendMessage("OnCollisionEnter2D", contact);
        Assert.Equal(2f, ChallengesManager.Instance.m_ActiveChallenges[0].m_Value);

        ChallengesManager.Instance.GoToChallenge(10, 0f);
        GameObject cabin = PoolManager.Instance.GetObjectForType("Obstacle_Cabin");
        cabin.SendMessage("OnTriggerEnter2D", run.PlayerCollider);
        Assert.Equal(1f, ChallengesManager.Instance.m_ActiveChallenges[0].m_Value);
        Assert.False(cabin.GetComponent<BoxCollider2D>().enabled);
    }

    [Fact]
    public void AJumpHighAboveTheGroundShowsTheFlipTutorial()
    {
        RunScene run = RunScene.Riding(0);
        run.WithoutBoulder();
        run.Frames(30);
        run.Tap();
        run.Player.transform.position += new Vector3(0f, 20f, 0f);
        run.Frames(1);

        Assert.Equal("Hold in the air to flip", Window<TutorialPopup>(WindowID.ID.TutorialPopup).m_Title.text);
        Assert.True(run.Game.GamePaused);
    }
}
