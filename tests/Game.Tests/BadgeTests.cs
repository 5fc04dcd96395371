/*
 * xUnit checks of the badge flow, each driven through the GameTest helpers and stepped frame by
 * frame: a badge reached during a ride opens BadgeUnlockedPopup, hides the HUD, is logged in
 * ADMSManager.Instance.m_Tracked and is still earned after a restart. A results window discards
 * the open popup and any waiting one, the carousel pages through badges, and merging a Profile
 * does not count an earned badge twice.
 */
using System.Linq;
using DaltaZo;
using DRAVATRO_LayerWindow;
using UnityEngine;
using Xunit;

public class BadgeTests : GameTest
{
    [Fact]
    public void ABadgeReachedInARunIsAnnouncedHidesTheHudAndIsKeptAfterARestart()
    {
        RunScene run = RunScene.Riding(0);
        run.WithoutBoulder();
        // 999 is one below the 1000 that the badge's description names, so the coin spawned next
        // has to complete it.
        BadgeManager.Instance.GetBadge(BadgeID.ID.CoinsFlying).m_CurrentValue = 999f;
        run.Spawn("Coin_small", 2f);
        Assert.True(run.FramesUntil(() => Window<BadgeUnlockedPopup>(WindowID.ID.BadgeUnlockedPopup) != null, 30));

        BadgeUnlockedPopup popup = Window<BadgeUnlockedPopup>(WindowID.ID.BadgeUnlockedPopup);
        Assert.Equal("Coins flying", popup.m_Title.text);
        Assert.Equal("Collect 1000 coins", popup.m_Description.text);
        HUDWindow hud = Window<HUDWindow>(WindowID.ID.HUDWindow);
        Assert.False(hud.gameObject.activeSelf);
        Assert.Contains(ADMSManager.Instance.m_Tracked, e => e.Contains("Coins flying"));

        // No input is given, so the popup must close on its own within 320 frames, and the HUD
        // must come back with it.
        run.Frames(320);
        Assert.Null(Window<BadgeUnlockedPopup>(WindowID.ID.BadgeUnlockedPopup));
        Assert.True(hud.gameObject.activeSelf);

        // Unlike the merge test below, no explicit save is made, so the unlock itself or the quit
        // must have stored the badge for Restart to find it.
        Application.Quit();
        Restart();
        Assert.True(BadgeManager.Instance.GetBadge(BadgeID.ID.CoinsFlying).Completed());
        Assert.Equal(1, BadgeManager.Instance.BadgesEarned);
    }

    [Fact]
    public void TheResultsCloseAnOpenBadgePopupAndDropTheQueue()
    {
        RunScene run = RunScene.Riding(0);
        // Two badges completed at once give one popup to show and one waiting behind it.
        BadgeManager.Instance.Notify(BadgeID.ID.FullyEquipped, true);
        BadgeManager.Instance.Notify(BadgeID.ID.AllGearedUp, true);
        // The boulder is put one unit left of and four above the player, so the run should end and
        // bring up ResultWindow within 150 frames.
        run.Boulders.m_Boulder.transform.position = run.Player.transform.position + new Vector3(-1f, 4f, 0f);
        run.Frames(150);

        Assert.NotNull(Window<ResultWindow>(WindowID.ID.ResultWindow));
        Assert.Null(Window<BadgeUnlockedPopup>(WindowID.ID.BadgeUnlockedPopup));
        // Five more frames show that the second, waiting badge is not shown once the results are
        // up.
        run.Frames(5);
        Assert.Null(Window<BadgeUnlockedPopup>(WindowID.ID.BadgeUnlockedPopup));
    }

    [Fact]
    public void SeeingAllFromAnUnlockedBadgeOpensTheCarouselOnItAndMovesBetweenThem()
    {
        StartGame();
        BadgeManager.Instance.Notify(BadgeID.ID.CoinsFlying, 1000f);
        // One frame lets the popup for the badge open before See All is pressed.
        Engine.Frame();
        Window<BadgeUnlockedPopup>(WindowID.ID.BadgeUnlockedPopup).OnClick_SeeAll();
        Engine.Frame();

        BadgesViewPopup carousel = Window<BadgesViewPopup>(WindowID.ID.BadgeViewPopup);
        Assert.Equal("Coins flying", carousel.m_NameLabel.text);
        // Alpha 1 is expected for the badge just earned and 0.5 for the next one, which is not
        // earned.
        Assert.Equal(1f, carousel.m_BadgeIcon.color.a);

        carousel.OnClick_Next();
        Assert.Equal("All aboard", carousel.m_NameLabel.text);
        Assert.Equal(0.5f, carousel.m_BadgeIcon.color.a);
        Assert.Contains(ADMSManager.Instance.m_Tracked, e => e.Contains("rightarrowclick"));

        // With the left button held, a jump of the scroll position to x = 1 must land on Monkey
        // free and hide the Next button, as for the last badge.
        Input.SetMouseButton(0, true);
        carousel.OnScrollChanged(new Vector2(1f, 0f));
        Assert.Equal("Monkey free", carousel.m_NameLabel.text);
        Assert.False(carousel.m_BtnNext.gameObject.activeSelf);
        Input.SetMouseButton(0, false);

        WindowManager.Instance.OnBackButton();
        Assert.Null(Window<BadgesViewPopup>(WindowID.ID.BadgeViewPopup));
    }

    [Fact]
    public void MergingAProfileListsEachEarnedBadgeOnce()
    {
        StartGame();
        BadgeManager.Instance.GetBadge(BadgeID.ID.RunAway).SetCompleted();
        SaveGameManager.Instance.SaveAllData();
        // The save and restart make the badge count as earned before the merge.
        Restart();
        Assert.Equal(1, BadgeManager.Instance.BadgesEarned);

        Profile online = new Profile();
        // The online profile holds a value for the same badge; after the merge the count must
        // still be 1, not 2.
        online.m_BadgeInfo[(int)BadgeID.ID.RunAway] = 10f;
        ProfileManager.Instance.MergeProfile(online);

        Assert.Equal(1, BadgeManager.Instance.BadgesEarned);
    }
}
