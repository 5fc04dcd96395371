/*
 * Spawns pickups and creatures ahead of a rider through RunScene and checks what they do to the
 * run, challenges, score, HUD and player. Each test spawns by prefab name at an x offset, some
 * also with a height, then runs frames until the effect shows or a frame limit passes. Timed
 * effects such as super coins and powerups are run to their end, to check that values and HUD
 * clocks go back.
 */
using System.Linq;
using DaltaZo;
using DRAVATRO_LayerWindow;
using UnityEngine;
using Xunit;

public class PickupTests : GameTest
{
    [Fact]
    public void RidingThroughCoinsCollectsThemForTheRunTheChallengeAndTheScore()
    {
        RunScene run = RunScene.Riding(0);
        run.WithoutBoulder();
        // Challenge 1 becomes the active one, and its value later holds the 6 collected coins.
        ChallengesManager.Instance.GoToChallenge(1, 0f);
        run.Frames(30);
        GameObject small = run.Spawn("Coin_small", 20f);
        GameObject big = run.Spawn("Coin_big", 24f);
        // The score is read before the pickups, so the check below measures only what they added.
        int score = ScoreManager.Instance.mCurrentScore;

        // The small and big coins together make 6, with 120 frames as the limit.
        run.FramesUntil(() => run.Game.CoinsCollected == 6, 120);

        Assert.Equal(6, run.Game.CoinsCollected);
        Assert.False(small.activeSelf);
        Assert.False(big.activeSelf);
        Assert.Equal(6f, ChallengesManager.Instance.m_ActiveChallenges[0].m_Value);
        Assert.True(ScoreManager.Instance.mCurrentScore >= score + 20);
        // The HUD coin label follows the run's count.
        Assert.Equal("6", Window<HUDWindow>(WindowID.ID.HUDWindow).mCoinCollect.text);
    }

    [Fact]
    public void AMilestoneFlagBringsSuperCoinsForAWhile()
    {
        RunScene run = RunScene.Riding(0);
        run.WithoutBoulder();
        run.Spawn("MilestoneFlag", 2f);
        // Touching the flag switches coins to super mode within 30 frames and turns on the HUD
        // clock's fill.
        Assert.True(run.FramesUntil(() => run.Coins.CurrentMode == CoinManager.Mode.Super, 30));
        SuperCoinClock clock = Window<HUDWindow>(WindowID.ID.HUDWindow).GetComponentInChildren<SuperCoinClock>();
        Assert.Equal(CoinManager.Mode.Super, run.Coins.CurrentMode);
        Assert.True(clock.m_Fill.enabled);

        run.Spawn("Coin_small", 2f);
        // In super mode the single small coin counts as 2.
        Assert.True(run.FramesUntil(() => run.Game.CoinsCollected == 2, 30));
        run.Frames(300);
        // 300 frames later the clock is near half, and after 320 more the mode is back to Normal.
        // The effect therefore lasts roughly 600 frames.
        Assert.InRange(clock.m_Fill.fillAmount, 0.4f, 0.6f);

        run.Frames(320);
        Assert.Equal(CoinManager.Mode.Normal, run.Coins.CurrentMode);
        Assert.False(clock.m_Fill.enabled);
    }

    [Fact]
    public void CoinPatternsAreLaidByRowsAndTheParrotGameLaysThemAhead()
    {
        RunScene run = RunScene.Riding(0);
        run.WithoutBoulder();
        // Pattern 1 at (100, 10) is expected to lay 8 coins, 2 worth 5, one of them at (102.5, 5,
        // 0).
        CoinPatternManager.Instance.SpawnCoinPattern(new Vector3(100f, 10f, 0f), 1);
        Coin[] coins = Engine.FindAll<Coin>().Where(c => c.gameObject.activeInHierarchy).ToArray();
        Assert.Equal(8, coins.Length);
        Assert.Equal(2, coins.Count(c => c.m_Value == 5));
        Assert.Contains(coins, c => c.transform.position == new Vector3(102.5f, 5f, 0f));

        // The parrot game lays coins ahead, reaching 18 active after 70 frames. After it ends, the
        // count must not grow past 18.
        CoinPatternManager.Instance.ParrotCoinGame(0);
        run.Frames(70);
        Assert.Equal(18, Engine.FindAll<Coin>().Count(c => c.gameObject.activeInHierarchy));
        CoinPatternManager.Instance.EndParrotCoinGame();
        run.Frames(70);
        Assert.InRange(Engine.FindAll<Coin>().Count(c => c.gameObject.activeInHierarchy), 0, 18);
    }

    [Fact]
    public void PowerupPickupsStartTheirPowerupAtTheProfilesLevelUntilItEnds()
    {
        RunScene run = RunScene.Riding(0);
        run.WithoutBoulder();
        // One unlock raises the magnet's level, which sets the attraction distance to 15 once the
        // magnet is picked up.
        PowerupManager.Instance.UnlockNextPowerup(PowerupType.Magnet);

        run.Spawn("PowerUp_Magnet", 2f);
        Assert.True(run.FramesUntil(() => run.Player.m_PowerupInventory.IsPowerUpActive(PowerupType.Magnet), 30));
        Assert.Equal(15f, run.Player.m_CoinAttractionDistance);
        // A coin 10 ahead and 8 up must, within 20 frames, be drawn to less than 8 from the player
        // or be collected.
        GameObject coin = run.Spawn("Coin_small", 10f, 8f);
        run.Frames(20);
        Assert.True(Vector3.Distance(coin.transform.position, run.Player.transform.position) < 8f || !coin.activeSelf);

        run.Spawn("PowerUp_MultiplierCoin", 2f);
        Assert.True(run.FramesUntil(() => run.Game.m_CoinMultiplier == 2f, 30));
        run.Spawn("PowerUp_Invincibility", 2f);
        // Invincibility gives one bump, and its HUD clock starts almost full.
        Assert.True(run.FramesUntil(() => run.Player.m_InvincibleBumps == 1, 30));
        PowerupClock shield = Window<HUDWindow>(WindowID.ID.HUDWindow).GetComponentsInChildren<PowerupClock>().Single(c => c.m_Type == PowerupType.Invincible);
        run.Frames(1);
        Assert.True(shield.m_Fill.fillAmount > 0.9f);

        // 8 seconds at 60 frames each, 480 frames, end all three powerups. Attraction goes back to
        // base, the multiplier to 1 and the shield clock to empty.
        run.Frames(60 * 8);
        Assert.False(run.Player.m_PowerupInventory.IsPowerUpActive(PowerupType.Magnet));
        Assert.Equal(run.Player.m_BaseCoinAttraction, run.Player.m_CoinAttractionDistance);
        Assert.Equal(1f, run.Game.m_CoinMultiplier);
        Assert.Equal(0f, shield.m_Fill.fillAmount);
    }

    [Fact]
    public void ARunningMonkeyPickedUpDrivesAndTheDriverRidesAlongUntilAHitThrowsItOff()
    {
        RunScene run = RunScene.Riding(0);
        run.WithoutBoulder();
        int monkeys = 0;
        // Counts only score events of type PerMonkeyCollect, so exactly one pickup is expected.
        ScoreManager.Instance.OnScore += (type, label, score, show) => { if (type == ScoreManager.ScoreType.PerMonkeyCollect) monkeys++; };
        Monkey chimp = run.Spawn("Chimp", 40f, 0f).GetComponent<Monkey>();
        // The driver before the pickup, which is expected to move into a seat once the chimp takes
        // over.
        Monkey spider = run.Player.m_CurrentVehicule.Driver;
        run.Frames(2);
        Assert.True(chimp.GetComponent<Rigidbody2D>().velocity.x > 0f);

        Assert.True(run.FramesUntil(() => run.Player.m_CurrentVehicule.Driver == chimp, 1200));
        Assert.Same(chimp, run.Player.m_CurrentVehicule.Driver);
        Assert.Equal(1, run.Player.m_CurrentVehicule.CarriedMonkeysCount);
        Assert.NotNull(spider.transform.parent.GetComponentInParent<MonkeySeat>());
        Assert.Equal(1, monkeys);
        // The picked-up chimp stops running and takes the decal material, while the earlier driver
        // takes the no-decal one.
        Assert.False(chimp.GetComponent<RunningState>().enabled);
        Assert.Same(chimp.m_DecalMaterial, chimp.m_Renderer.materials[0]);
        Assert.Same(spider.m_NoDecalMaterial, spider.m_Renderer.materials[0]);

        // A hit drops the carried monkey at once, and within 70 frames it is no longer active.
        run.Player.m_CurrentVehicule.Hit();
        Assert.Equal(0, run.Player.m_CurrentVehicule.CarriedMonkeysCount);
        run.Frames(70);
        Assert.False(spider.gameObject.activeInHierarchy);
    }

    [Fact]
    public void AReusedMonkeyGetsItsImmunityBack()
    {
        RunScene run = RunScene.Riding(0);
        Monkey gorilla = run.Spawn("Gorilla", 40f, 0f).GetComponent<Monkey>();
        run.Frames(1);
        // The hit spends the immunity down to 0. Pooling the same object and taking it back must
        // restore it to 1.
        gorilla.Hit();
        Assert.Equal(0, gorilla.CurrentImmunity);
        PoolManager.Instance.PoolObject(gorilla.gameObject);

        Monkey again = PoolManager.Instance.GetObjectForType("Gorilla").GetComponent<Monkey>();

        Assert.Same(gorilla, again);
        Assert.Equal(1, again.CurrentImmunity);
    }

    [Fact]
    public void AParrotHuntsCatchesCarriesThenReleasesThePlayer()
    {
        RunScene run = RunScene.Riding(0);
        run.WithoutBoulder();
        // A save may hold the parrot tutorial's follow-up as shown already.
        TutorialManager.Instance.SetTutorialDone(TutorialId.ParrotJump);
        Parrot parrot = run.Spawn("Parrot", 30f, 8f).GetComponent<Parrot>();

        // The parrot hunts and then catches the player, which shows the tutorial popup that Next
        // dismisses.
        Assert.True(run.FramesUntil(() => parrot.m_SM.CurrentState == (int)Parrot.States.HUNT, 120));
        Assert.True(run.FramesUntil(() => Window<TutorialPopup>(WindowID.ID.TutorialPopup) != null, 300));
        Assert.Equal("A parrot caught you!", Window<TutorialPopup>(WindowID.ID.TutorialPopup).m_Title.text);
        Window<TutorialPopup>(WindowID.ID.TutorialPopup).OnClick_Next();
        // The player flies while the parrot carries it. Within 30 frames the player is above 0.5
        // and coins are laid.
        Assert.True(run.FramesUntil(() => run.Player.m_SM.CurrentState == (int)Player.States.FLY, 300));
        Assert.Equal((int)Parrot.States.CARRY, parrot.m_SM.CurrentState);
        run.Frames(30);
        Assert.True(run.Player.transform.position.y > 0.5f);
        Assert.Contains(Engine.FindAll<Coin>(), c => c.gameObject.activeInHierarchy);

        // When flying ends, the parrot is released and unparented within 10 frames, then goes
        // inactive. The player lands in SLIDE, and the flip tutorial is due.
        Assert.True(run.FramesUntil(() => run.Player.m_SM.CurrentState != (int)Player.States.FLY, 400));
        Assert.True(run.FramesUntil(() => parrot.m_SM.CurrentState == (int)Parrot.States.RELEASE, 10));
        Assert.Null(parrot.transform.parent);
        Assert.True(run.FramesUntil(() => !parrot.gameObject.activeInHierarchy, 1500));
        Assert.True(run.FramesUntil(() => run.Player.m_SM.CurrentState == (int)Player.States.SLIDE, 600));
        Assert.True(TutorialManager.Instance.ShowTutorial(TutorialId.Flip));
    }
}
