/*
 * Exercises the toy box shop through its panels and confirmation popups. Every test reaches the
 * shop from the main menu through the level selector. Except for the tutorial test, each first
 * takes the free chimp to end the first-visit tutorial. Purchases change the profile's coins and
 * the monkey, vehicle and powerup managers. Restart checks which of those changes are kept.
 */
using System.Linq;
using DaltaZo;
using DRAVATRO_LayerWindow;
using UnityEngine;
using Xunit;

public class ToyBoxTests : GameTest
{
    /// <summary>
    /// Needs StartGame first. Play and ToyBox each open their screen only after frames pass, so
    /// frames run before each fetch.
    /// </summary>
    private ToyBoxWindow OpenToyBox()
    {
        Window<MainMenuWindow>(WindowID.ID.MainMenuWindow).OnClick_Play();
        Engine.Frame();
        Window<LevelSelectorWindow>(WindowID.ID.LevelSelectorWindow).OnClick_ToyBox();
        Engine.Frames(2);
        return Window<ToyBoxWindow>(WindowID.ID.ToyBoxWindow);
    }

    /// <summary>
    /// Skips inactive panels, such as those on hidden tabs, and returns the first active one
    /// matching i_Which; it throws if none matches.
    /// </summary>
    private static T Panel<T>(System.Func<T, bool> i_Which) where T : Component
    {
        return Engine.FindAll<T>().Where(p => p.gameObject.activeInHierarchy).First(i_Which);
    }

    /// <summary>Opens the toy box and takes the free chimp, which ends the first visit's tutorial.</summary>
    private ToyBoxWindow OpenToyBoxPastTutorial(int i_Coins)
    {
        StartGame();
        // Coins are set before the shop opens, so the panels show states for this amount.
        ProfileManager.Instance.CurrentProfile.m_Coins = i_Coins;
        ToyBoxWindow toyBox = OpenToyBox();
        Panel<MonkeyPanel>(p => p.m_Data.m_Name == "id_Toybox_MonkeyName_1").OnClick_Buy();
        // The tutorial popup has closed once these 30 frames have run.
        Engine.Frames(30);
        return toyBox;
    }

    /// <summary>
    /// Accepts the confirmation popup open under i_ID, then runs a frame for it to take effect.
    /// </summary>
    private static void Accept(WindowID.ID i_ID)
    {
        WindowManager.Instance.GetWindow(i_ID).GetComponent<ConfirmationPopup>().OnClick_Accept();
        Engine.Frame();
    }

    [Fact]
    public void TheFirstVisitTeachesBuyingTheChimpThenTabsSwitchAndBackLeaves()
    {
        StartGame();
        ToyBoxWindow toyBox = OpenToyBox();

        TutorialPopup tutorial = Window<TutorialPopup>(WindowID.ID.TutorialPopup);
        Assert.Equal("Pick the chimp, it's free!", tutorial.m_Title.text);
        Assert.Equal(2, toyBox.m_MonkeyLayout.GetComponentsInChildren<MonkeyPanel>().Length);
        toyBox.OnClick_VehiculeTab();
        // Tab panels are indexed with vehicles at 0 and powerups at 2. Tabs can still be switched
        // while the tutorial shows.
        Assert.True(toyBox.m_Panels[0].activeSelf);

        Panel<MonkeyPanel>(p => p.m_Data.m_Name == "id_Toybox_MonkeyName_1").OnClick_Buy();
        Engine.Frames(30);
        Assert.Null(Window<TutorialPopup>(WindowID.ID.TutorialPopup));
        Assert.True(MonkeyManager.Instance.IsMonkeyUnlocked(MonkeyType.Chimp));

        toyBox.OnClick_PowerupTab();
        Assert.True(toyBox.m_Panels[2].activeSelf);
        Assert.False(toyBox.m_Panels[0].activeSelf);
        Assert.Equal(3, toyBox.m_PowerupLayout.GetComponentsInChildren<PowerupPanel>().Length);

        WindowManager.Instance.OnBackButton();
        Engine.Frame();
        Assert.NotNull(Window<LevelSelectorWindow>(WindowID.ID.LevelSelectorWindow));

        // After a restart the tutorial does not come back, so ending it is kept.
        Restart();
        OpenToyBox();
        Assert.Null(Window<TutorialPopup>(WindowID.ID.TutorialPopup));
    }

    [Fact]
    public void BuyingAMonkeyAsksTakesTheCoinsAndIsSaved()
    {
        OpenToyBoxPastTutorial(600);
        MonkeyPanel gorilla = Panel<MonkeyPanel>(p => p.m_Data.m_Name == "id_Toybox_MonkeyName_2");
        gorilla.OnClick_Buy();
        Accept(WindowID.ID.BuyConfirmationpopup);

        // 600 minus 100 left means the gorilla costs 500.
        Assert.Equal(100, ProfileManager.Instance.CurrentProfile.m_Coins);
        Assert.True(gorilla.m_BoughtState.activeSelf);

        Restart();
        Assert.True(MonkeyManager.Instance.IsMonkeyUnlocked(MonkeyType.Gorilla));
        Assert.Equal(100, ProfileManager.Instance.CurrentProfile.m_Coins);
    }

    [Fact]
    public void AMonkeyTooDearIsRefusedWithoutAsking()
    {
        OpenToyBoxPastTutorial(100);
        MonkeyPanel gorilla = Panel<MonkeyPanel>(p => p.m_Data.m_Name == "id_Toybox_MonkeyName_2");
        // With only 100 coins the gorilla panel already shows as unavailable.
        Assert.True(gorilla.m_UnavailableState.activeSelf);

        gorilla.OnClick_Buy();

        // A refused buy opens no confirmation and changes neither coins nor unlocks.
        Assert.Null(WindowManager.Instance.GetWindow(WindowID.ID.BuyConfirmationpopup));
        Assert.Equal(100, ProfileManager.Instance.CurrentProfile.m_Coins);
        Assert.False(MonkeyManager.Instance.IsMonkeyUnlocked(MonkeyType.Gorilla));
    }

    [Fact]
    public void BuyingTheNextVehicleEquipsItAndSelectingAnotherIsSaved()
    {
        ToyBoxWindow toyBox = OpenToyBoxPastTutorial(600);
        toyBox.OnClick_VehiculeTab();
        Panel<VehiculePanel>(p => p.m_Data.m_Upgrade == 1).OnClick_Buy();
        Accept(WindowID.ID.BuyConfirmationpopup);

        // The first vehicle upgrade also costs 500, and buying it equips it.
        Assert.Equal(100, ProfileManager.Instance.CurrentProfile.m_Coins);
        Assert.Equal(1, ProfileManager.Instance.CurrentProfile.m_CurrentVehicule);
        Assert.True(VehiculeManager.Instance.IsVehiculeUnlocked(1));
        Assert.True(Panel<VehiculePanel>(p => p.m_Data.m_Upgrade == 1).m_BoughtState.activeSelf);

        // Selecting an owned vehicle needs no confirmation, and the choice is kept after Restart.
        Panel<VehiculePanel>(p => p.m_Data.m_Upgrade == 0).OnClick_Select();

        Restart();
        Assert.Equal(0, ProfileManager.Instance.CurrentProfile.m_CurrentVehicule);
        Assert.True(VehiculeManager.Instance.IsVehiculeUnlocked(1));
    }

    [Fact]
    public void UpgradingAPowerupBuysTheNextLevelAndItsInfoShowsItsPicture()
    {
        OpenToyBoxPastTutorial(200).OnClick_PowerupTab();
        PowerupPanel shield = Panel<PowerupPanel>(p => p.m_Type == PowerupType.Invincible);
        shield.OnClick_Info();
        ConfirmationPopup info = Window<ConfirmationPopup>(WindowID.ID.PowerupInfoPopup);
        Assert.Equal("Shield", info.m_Title.text);
        // The info popup shows the picture for the shield's first level.
        Assert.Equal("InvinciblePowerup_1_picture", info.m_Icon.sprite.name);
        info.OnClick_Cancel();

        shield.OnClick_Buy();
        Accept(WindowID.ID.BuyConfirmationpopup);

        // 200 minus 50 left means the first shield level costs 150.
        Assert.Equal(50, ProfileManager.Instance.CurrentProfile.m_Coins);
        Assert.Equal(1, PowerupManager.Instance.GetLatestUpgradePowerupIndex(PowerupType.Invincible));

        Restart();
        Assert.Equal(1, PowerupManager.Instance.GetLatestUpgradePowerupIndex(PowerupType.Invincible));
    }
}
