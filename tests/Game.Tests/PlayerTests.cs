/*
 * Drives the player through a live run built by RunScene and checks what its moves set off: jumps
 * and flips, crashes and recovery, rocks, bounces, platforms, ramps and cabins, and the scores,
 * challenges, badges and tutorials that follow. Each test starts riding on level 0 and removes the
 * boulder. It then feeds touch input with Hold and Tap and advances time with Frames or
 * FramesUntil. The State helper reads the player's state for comparison with Player.States. Score
 * handlers are subscribed before the action so its event is caught, and GoToChallenge sets the
 * active challenge just before the object it counts.
 */
using System.Linq;
using DaltaZo;
using DRAVATRO_LayerWindow;
using UnityEngine;
using Xunit;

public class PlayerTests : GameTest
{
    /// <summary>
    /// Returns the player state machine's current state as an int, matched against Player.States
    /// values cast to int.
    /// </summary>
    private static int State(RunScene i_Run) { return i_Run.Player.m_SM.CurrentState; }

    /// <summary>
    /// The as cast gives null when no tutorial popup is open, and the call then throws, so callers
    /// check or assert a popup first.
    /// </summary>
    private static void NextTutorialPage()
    {
        (WindowManager.Instance.GetWindow(WindowID.ID.TutorialPopup) as TutorialPopup).OnClick_Next();
    }

    [Fact]
    public void APressJumpsHoldingFlipsAndACleanLandingScoresAndBoosts()
    {
        RunScene run = RunScene.Riding(0);
        run.WithoutBoulder();
        // Makes challenge index 2 the active one with its value at 0, so m_ActiveChallenges[0]
        // counts only this landing.
        ChallengesManager.Instance.GoToChallenge(2, 0f);
        // Sixty frames at Dt = 1/60 is one second of riding on the flat first part before the
        // jump.
        run.Frames(60);
        int scored = 0;
        // Keeps the last Backflip score heard; subscribing after the landing would miss it.
        ScoreManager.Instance.OnScore += (type, label, score, show) => { if (type == ScoreManager.ScoreType.Backflip) scored = score; };

        // Two frames after the press the player is in JUMP and rising.
        run.Hold(true);
        run.Frames(2);
        Assert.Equal((int)Player.States.JUMP, State(run));
        Assert.True(run.Player.m_Rigidbody.velocity.y > 0f);
        // The press stays down for 34 more frames in the air, then is let go so the player lands
        // before the 300-frame limit, five seconds.
        run.Frames(34);
        run.Hold(false);
        Assert.True(run.FramesUntil(() => State(run) == (int)Player.States.SLIDE, 300));

        // One clean flip is worth 200, one step on the challenge and on the FlippingGood badge,
        // and turns on the Landing powerup.
        Assert.Equal(200, scored);
        Assert.Equal(1f, ChallengesManager.Instance.m_ActiveChallenges[0].m_Value);
        Assert.Equal(1f, BadgeManager.Instance.GetBadge(BadgeID.ID.FlippingGood).m_CurrentValue);
        Assert.True(run.Player.m_PowerupInventory.IsPowerUpActive(PowerupType.Landing));
        // The landing-boost tutorial appears a few frames after the landing.
        run.Frames(5);
        Assert.Equal("Land flips for a speed boost", Window<TutorialPopup>(WindowID.ID.TutorialPopup).m_Title.text);
    }

    [Fact]
    public void LandingUpsideDownCrashesThenTapsRecoverAndThePlayerRidesOn()
    {
        RunScene run = RunScene.Riding(0);
        run.WithoutBoulder();
        run.Frames(60);
        // The press is never released, so the player keeps turning until the run reports CRASH.
        run.Hold(true);
        Assert.True(run.FramesUntil(() => State(run) == (int)Player.States.CRASH, 300));
        run.Hold(false);

        // RECOVER comes with the recovery tutorial open, and its page is advanced before the taps.
        Assert.True(run.FramesUntil(() => State(run) == (int)Player.States.RECOVER, 600));
        Assert.NotNull(Window<TutorialPopup>(WindowID.ID.TutorialPopup));
        NextTutorialPage();
        run.Tap();
        run.Tap();
        Assert.True(run.FramesUntil(() => State(run) == (int)Player.States.SLIDE, 300));
        // The x sampled here must grow over the next second, showing the ride goes on.
        float x = run.Player.transform.position.x;
        run.Frames(60);
        Assert.True(run.Player.transform.position.x > x);
    }

    [Fact]
    public void RecoveringAlsoEndsByItselfAfterItsTime()
    {
        RunScene run = RunScene.Riding(0);
        run.WithoutBoulder();
        // The recovery tutorial is marked done, so no popup opens during the wait.
        TutorialManager.Instance.SetTutorialDone(TutorialId.Recover);
        run.Player.Crash();
        Assert.True(run.FramesUntil(() => State(run) == (int)Player.States.RECOVER, 600));

        // No taps here: COMEBACK must follow within 3.1 seconds, 3.1 / (1/60) = about 186 frames.
        Assert.True(run.FramesUntil(() => State(run) == (int)Player.States.COMEBACK, (int)(3.1f / RunScene.Dt)));
    }

    [Fact]
    public void ALongRideWithRegularJumpsLandsEveryJump()
    {
        // The first part's ground ends at x 150, so most of the 2000 units are ridden over parts
        // the level loads after it.
        RunScene run = RunScene.Riding(0, 150f);
        run.WithoutBoulder();
        run.Player.m_ParmanentInvincibility = true;
        int jumps = 0, landings = 0, caught = 0, crashes = 0, previous = State(run);

        // Stops at x 2000 or after 8000 frames; if the cap ends it, the position assert fails.
        for (int frame = 0; run.Player.transform.position.x < 2000f && frame < 8000; frame++)
        {
            // One press frame in every 200 is a tap every 3.33 seconds, so the 25 jumps asserted
            // need at least 4801 frames.
            run.Hold(frame % 200 == 0);
            run.Frames(1);
            // Any tutorial popup is paged on at once so the loop keeps riding.
            if (Window<TutorialPopup>(WindowID.ID.TutorialPopup) != null) NextTutorialPage();
            int state = State(run);
            // Counts only on a change of state, so a state held over many frames counts once.
            if (state != previous)
            {
                if (state == (int)Player.States.JUMP) jumps++;
                // A jump ends in SLIDE, counted as a landing, or in FLY, counted as caught.
                if (previous == (int)Player.States.JUMP && state == (int)Player.States.SLIDE) landings++;
                if (previous == (int)Player.States.JUMP && state == (int)Player.States.FLY) caught++;
                if (state == (int)Player.States.CRASH) crashes++;
            }
            previous = state;
        }

        Assert.True(run.Player.transform.position.x >= 2000f);
        Assert.True(jumps >= 25);
        // Every jump must end in a landing or a catch, except possibly the last one, which may
        // still be in the air when the loop stops.
        Assert.InRange(landings + caught, jumps - 1, jumps);
        Assert.Equal(0, crashes);
    }

    [Fact]
    public void RunningIntoARockBreaksItWhenInvincibleAndElseBumps()
    {
        RunScene run = RunScene.Riding(0);
        run.WithoutBoulder();
        run.Frames(60);
        // With one invincible bump, the rock placed 10 units ahead on the ground must be
        // deactivated within two seconds.
        run.Player.m_InvincibleBumps = 1;
        GameObject rock = run.Spawn("Obstacle_Rock_small", 10f, 0f);
        Assert.True(run.FramesUntil(() => !rock.activeSelf, 120));
        run.Frames(2);
        // The player keeps sliding and the bump is used up.
        Assert.Equal((int)Player.States.SLIDE, State(run));
        Assert.Equal(0, run.Player.m_InvincibleBumps);

        // With no bumps left, a second rock must cut the speed below half and bring CRASH within
        // five frames after that.
        float speed = run.Player.CurrentSpeed;
        run.Spawn("Obstacle_Rock_small", 10f, 0f);
        Assert.True(run.FramesUntil(() => run.Player.CurrentSpeed < speed / 2f, 120));
        Assert.True(run.FramesUntil(() => State(run) == (int)Player.States.CRASH, 5));
        run.FramesUntil(() => State(run) == (int)Player.States.RECOVER, 600);
        // Five taps take ten frames, then SLIDE must return within 300.
        for (int i = 0; i < 5; i++) run.Tap();
        Assert.True(run.FramesUntil(() => State(run) == (int)Player.States.SLIDE, 300));
    }

    [Fact]
    public void LandingOnARockTopBouncesScoresAndCountsForItsChallenge()
    {
        RunScene run = RunScene.Riding(0);
        run.WithoutBoulder();
        run.Frames(30);
        // The challenge is set after half a second of riding, so its value starts at 0 for the
        // bounce.
        ChallengesManager.Instance.GoToChallenge(4, 0f);
        int bounces = 0;
        ScoreManager.Instance.OnScore += (type, label, score, show) => { if (type == ScoreManager.ScoreType.Bounce) bounces++; };

        // The fall ends once the player is below y 4, and the rock 2 units ahead on the ground is
        // placed so the player comes down on its top.
        run.JumpAndComeDown();
        run.Spawn("Obstacle_Rock_small", 2f, 0f);

        // Exactly one Bounce score within a second, and the player is thrown up again.
        Assert.True(run.FramesUntil(() => bounces == 1, 60));
        Assert.True(run.Player.m_Rigidbody.velocity.y > 0f);
        Assert.Equal(1f, ChallengesManager.Instance.m_ActiveChallenges[0].m_Value);
    }

    [Fact]
    public void PlatformsRampsAndCabinsMetOnTheWayAdvanceTheirChallenges()
    {
        RunScene run = RunScene.Riding(0);
        run.WithoutBoulder();
        run.Frames(30);
        ChallengesManager.Instance.GoToChallenge(8, 0f);
        run.JumpAndComeDown();
        // A platform 5 ahead and 1.5 up is placed under the falling player, and it must add 1 to
        // challenge 8 within a second.
        run.Spawn("Platform_Small_2", 5f, 1.5f);
        Assert.True(run.FramesUntil(() => ChallengesManager.Instance.m_ActiveChallenges[0].m_Value == 1f, 60));
        // Set while the player is on the platform, challenge 7 must pass 5 within a second.
        ChallengesManager.Instance.GoToChallenge(7, 0f);
        Assert.True(run.FramesUntil(() => ChallengesManager.Instance.m_ActiveChallenges[0].m_Value > 5f, 60));

        // Back on the ground means SLIDE and y below 0.1; resting ground height is ContactOffset,
        // 0.01.
        run.FramesUntil(() => State(run) == (int)Player.States.SLIDE && run.Player.transform.position.y < 0.1f);
        ChallengesManager.Instance.GoToChallenge(5, 0f);
        int launches = 0;
        ScoreManager.Instance.OnScore += (type, label, score, show) => { if (type == ScoreManager.ScoreType.RampLaunch) launches++; };
        // Crossing the ramp 20 units ahead scores RampLaunch once, counts 1, and throws the player
        // up faster than 10 units a second.
        run.Spawn("Jump_small", 20f, 0f);
        Assert.True(run.FramesUntil(() => launches == 1, 120));
        Assert.Equal(1f, ChallengesManager.Instance.m_ActiveChallenges[0].m_Value);
        Assert.True(run.Player.m_Rigidbody.velocity.y > 10f);

        // Waits out the launch's jump and landing before the cabin is placed.
        run.FramesUntil(() => State(run) == (int)Player.States.JUMP);
        run.FramesUntil(() => State(run) == (int)Player.States.SLIDE);
        ChallengesManager.Instance.GoToChallenge(10, 0f);
        // Meeting the cabin counts 1 and switches off its BoxCollider2D.
        GameObject cabin = run.Spawn("Obstacle_Cabin", 10f, 0f);
        Assert.True(run.FramesUntil(() => ChallengesManager.Instance.m_ActiveChallenges[0].m_Value == 1f, 60));
        Assert.False(cabin.GetComponent<BoxCollider2D>().enabled);
    }

    [Fact]
    public void AJumpHighAboveTheGroundShowsTheFlipTutorial()
    {
        RunScene run = RunScene.Riding(0);
        run.WithoutBoulder();
        run.Frames(30);
        // Tap starts a jump, then the player is lifted 20 units for one frame.
        run.Tap();
        run.Player.transform.position += new Vector3(0f, 20f, 0f);
        run.Frames(1);

        // The flip tutorial opens and pauses the game.
        Assert.Equal("Hold in the air to flip", Window<TutorialPopup>(WindowID.ID.TutorialPopup).m_Title.text);
        Assert.True(run.Game.GamePaused);
    }
}
