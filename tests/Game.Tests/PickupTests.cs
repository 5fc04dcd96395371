using System.Linq;
using DaltaZo;
using DRAVATRO_LayerWindow;
using UnityEngine;
using Xunit;

public class PickupTests : GameTest
{
    private static GameObject Spawn(string i_Name, Vector3 i_Position)
    {
        GameObject obj = PoolManager.Instance.GetObjectForType(i_Name, false);
        obj.transform.SetParent(GameManager.Instance.m_InteractiveHolder);
        obj.transform.position = i_Position;
        return obj;
    }

    private static Vector3 Ahead(RunScene i_Run, float i_X, float i_Y = 0.5f)
    {
        return i_Run.Player.transform.position + new Vector3(i_X, i_Y, 0f);
    }

    [Fact]
    public void RidingThroughCoinsCollectsThemForTheRunTheChallengeAndTheScore()
    {
        RunScene run = RunScene.Riding(0);
        run.WithoutBoulder();
        ChallengesManager.Instance.GoToChallenge(1, 0f);
        run.Frames(30);
        GameObject small = Spawn("Coin_small", Ahead(run, 20f));
        GameObject big = Spawn("Coin_big", Ahead(run, 24f));
        int score = ScoreManager.Instance.mCurrentScore;

        run.FramesUntil(() => run.Game.CoinsCollected == 6, 120);

        Assert.Equal(6, run.Game.CoinsCollected);
        Assert.False(small.activeSelf);
        Assert.False(big.activeSelf);
        Assert.Equal(6f, ChallengesManager.Instance.m_ActiveChallenges[0].m_Value);
        Assert.True(ScoreManager.Instance.mCurrentScore >= score + 20);
        Assert.Equal("6", Window<HUDWindow>(WindowID.ID.HUDWindow).mCoinCollect.text);
    }

    [Fact]
    public void AMilestoneFlagBringsSuperCoinsForAWhile()
    {
        RunScene run = RunScene.Riding(0);
        run.WithoutBoulder();
        GameObject flag = new GameObject("MilestoneFlag");
        flag.AddComponent<MilestoneFlag>();
        Prefabs.Fill(flag.GetComponent<MilestoneFlag>());
        flag.SendMessage("OnTriggerEnter2D", run.PlayerCollider);
        run.Frames(1);
        SuperCoinClock clock = Window<HUDWindow>(WindowID.ID.HUDWindow).GetComponentInChildren<SuperCoinClock>();
        Assert.Equal(CoinManager.Mode.Super, run.Coins.CurrentMode);
        Assert.True(clock.m_Fill.enabled);

        Spawn("Coin_small", Ahead(run, 0f)).SendMessage("OnTriggerEnter2D", run.PlayerCollider);
        Assert.Equal(2, run.Game.CoinsCollected);
        run.Frames(300);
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
        CoinPatternManager.Instance.SpawnCoinPattern(new Vector3(100f, 10f, 0f), 1);
        Coin[] coins = Engine.FindAll<Coin>().Where(c => c.gameObject.activeInHierarchy).ToArray();
        Assert.Equal(8, coins.Length);
        Assert.Equal(2, coins.Count(c => c.m_Value == 5));
        Assert.Contains(coins, c => c.transform.position == new Vector3(102.5f, 5f, 0f));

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
        PowerupManager.Instance.UnlockNextPowerup(PowerupType.Magnet);
        Collider2D player = run.PlayerCollider;

        Spawn("PowerUp_Magnet", Ahead(run, 2f)).SendMessage("OnTriggerEnter2D", player);
        Assert.True(run.Player.m_PowerupInventory.IsPowerUpActive(PowerupType.Magnet));
        Assert.Equal(15f, run.Player.m_CoinAttractionDistance);
        GameObject coin = Spawn("Coin_small", Ahead(run, 10f, 8f));
        run.Frames(20);
        Assert.True(Vector3.Distance(coin.transform.position, run.Player.transform.position) < 8f || !coin.activeSelf);

        Spawn("PowerUp_MultiplierCoin", Ahead(run, 2f)).SendMessage("OnTriggerEnter2D", player);
        Assert.Equal(2f, run.Game.m_CoinMultiplier);
        Spawn("PowerUp_Invincibility", Ahead(run, 2f)).SendMessage("OnTriggerEnter2D", player);
        Assert.Equal(1, run.Player.m_InvincibleBumps);
        PowerupClock shield = Window<HUDWindow>(WindowID.ID.HUDWindow).GetComponentsInChildren<PowerupClock>().Single(c => c.m_Type == PowerupType.Invincible);
        run.Frames(1);
        Assert.True(shield.m_Fill.fillAmount > 0.9f);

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
        ScoreManager.Instance.OnScore += (type, label, score, show) => { if (type == ScoreManager.ScoreType.PerMonkeyCollect) monkeys++; };
        Monkey chimp = Spawn("Chimp", Ahead(run, 40f, 0f)).GetComponent<Monkey>();
        Monkey spider = run.Player.m_CurrentVehicule.Driver;
        run.Frames(2);
        Assert.True(chimp.GetComponent<Rigidbody2D>().velocity.x > 0f);

        chimp.GetComponentInChildren<MonkeyTrigger>().SendMessage("OnTriggerEnter2D", run.PlayerCollider);

        Assert.Same(chimp, run.Player.m_CurrentVehicule.Driver);
        Assert.Equal(1, run.Player.m_CurrentVehicule.CarriedMonkeysCount);
        Assert.NotNull(spider.transform.parent.GetComponentInParent<MonkeySeat>());
        Assert.Equal(1, monkeys);
        Assert.False(chimp.GetComponent<RunningState>().enabled);

        run.Player.m_CurrentVehicule.Hit();
        Assert.Equal(0, run.Player.m_CurrentVehicule.CarriedMonkeysCount);
        run.Frames(70);
        Assert.False(spider.gameObject.activeInHierarchy);
    }

    [Fact]
    public void AReusedMonkeyGetsItsImmunityBack()
    {
        RunScene run = RunScene.Riding(0);
        Monkey gorilla = Spawn("Gorilla", Ahead(run, 40f, 0f)).GetComponent<Monkey>();
        run.Frames(1);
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
        TutorialManager.Instance.SetTutorialDone(TutorialId.Parrot);
        Collider2D player = run.PlayerCollider;
        Parrot parrot = Spawn("Parrot", Ahead(run, 30f, 8f)).GetComponent<Parrot>();
        run.Frames(2);

        parrot.GetComponentInChildren<ParrotSightTrigger>().SendMessage("OnTriggerEnter2D", player);
        run.Frames(2);
        Assert.Equal((int)Parrot.States.HUNT, parrot.m_SM.CurrentState);

        parrot.GetComponentInChildren<ParrotTrigger>().SendMessage("OnTriggerEnter2D", player);
        run.Frames(2);
        Assert.Equal((int)Player.States.FLY, run.Player.m_SM.CurrentState);
        Assert.Equal((int)Parrot.States.CARRY, parrot.m_SM.CurrentState);
        run.Frames(30);
        Assert.True(run.Player.transform.position.y > 0.5f);
        Assert.Contains(Engine.FindAll<Coin>(), c => c.gameObject.activeInHierarchy);

        Assert.True(run.FramesUntil(() => run.Player.m_SM.CurrentState != (int)Player.States.FLY, 400));
        Assert.True(run.FramesUntil(() => parrot.m_SM.CurrentState == (int)Parrot.States.RELEASE, 10));
        Assert.Null(parrot.transform.parent);
        Assert.True(run.FramesUntil(() => !parrot.gameObject.activeInHierarchy, 1500));
        Assert.True(run.FramesUntil(() => run.Player.m_SM.CurrentState == (int)Player.States.SLIDE, 600));
    }
}
