/*
 * Drives the game's windows through their click and value handlers and checks the resulting window
 * stack, labels and scene objects. The windows covered are the character selector, background
 * fade, credits, building progress, debug, asset viewer and age gate. Windows are opened through
 * WindowManager and fetched by ID. Most checks run after one engine frame, because that is when
 * opened windows and scheduled screens appear. The age-gate test reads its challenge from the
 * popup's own instruction text, so it passes whatever digits are drawn.
 */
using System.Globalization;
using System.Linq;
using DaltaZo;
using DRAVATRO_LayerWindow;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ScreensTests : GameTest
{
    /// <summary>
    /// Adds the window by ID, then runs one frame so it exists before it is fetched as T.
    /// </summary>
    private static T Open<T>(WindowID.ID i_ID) where T : Window
    {
        WindowManager.Instance.AddWindow(i_ID);
        Engine.Frame();
        return Window<T>(i_ID);
    }

    [Fact]
    public void TheCharacterSelectorListsItsCharactersAndGoesBackToTheMenu()
    {
        StartGame();
        CharacterSelectorWindow selector = Open<CharacterSelectorWindow>(WindowID.ID.CharacterSelectorWindow);

        CharacterScrollPanel[] panels = selector.m_ParentPanels.GetComponentsInChildren<CharacterScrollPanel>();
        // The three character panels must appear in this order, and the third must show a defence
        // of 3.
        Assert.Equal(new[] { "Finn", "Brooke", "Gilbert" }, panels.Select(p => p.m_Name.text));
        Assert.Equal("3", panels[2].m_Defence.text);
        selector.OnClickCharacter(1);
        selector.OnSelectCharacter(1);

        selector.OnClick_Back();
        Engine.Frame();
        // Going back needs one frame to replace the selector with the main menu.
        Assert.Null(Window<CharacterSelectorWindow>(WindowID.ID.CharacterSelectorWindow));
        Assert.NotNull(Window<MainMenuWindow>(WindowID.ID.MainMenuWindow));
    }

    [Fact]
    public void TheBackgroundOpensTheNextScreenWhenItsFadeEndsAndTheCreditsGoBackToTheMenu()
    {
        StartGame();
        // The menu is removed first, so its later presence can only come from the background's
        // fade.
        WindowManager.Instance.RemoveWindow(WindowID.ID.MainMenuWindow);
        BackgroundWindow background = Prefabs.Create<BackgroundWindow>();
        background.FadeIn(WindowID.ID.MainMenuWindow);
        // The fade does not open the screen in the same call; the screen appears after the next
        // frame.
        Assert.Null(Window<MainMenuWindow>(WindowID.ID.MainMenuWindow));
        Engine.Frame();
        Assert.NotNull(Window<MainMenuWindow>(WindowID.ID.MainMenuWindow));

        WindowManager.Instance.RemoveWindow(WindowID.ID.MainMenuWindow);
        CreditsWindow credits = Prefabs.Create<CreditsWindow>();
        credits.OnClick_Back();
        // Unlike the fade, the credits' back button brings the menu back with no frame in between.
        Assert.NotNull(Window<MainMenuWindow>(WindowID.ID.MainMenuWindow));

        BuildingParalaxWindow building = Open<BuildingParalaxWindow>(WindowID.ID.BuildingParalaxWindow);
        building.SetProgression(0.5f);
        Assert.Equal(0.5f, building.m_ProgressImage.fillAmount);
    }

    [Fact]
    public void TheDebugWindowShowsTheRunOnceItFindsTheHud()
    {
        RunScene run = RunScene.Riding(0);
        run.WithoutBoulder();
        DebugWindow debug = Open<DebugWindow>(WindowID.ID.DebugWindow);
        run.Frames(60);

        // After 60 frames without the boulder, the stage and part both still read 0. The speed and
        // score labels must match the live values formatted with the default ToString.
        Assert.Equal("0", debug.m_Stage.text);
        Assert.Equal(run.Player.CurrentSpeed.ToString(), debug.m_Speed.text);
        Assert.Equal("0", debug.m_PartID.text);
        Assert.Equal(ScoreManager.Instance.mCurrentScore.ToString(), debug.m_Score.text);
    }

    [Fact]
    public void TheAssetViewerRotatesResetsNormalisesAndReshadesItsModels()
    {
        StartGame();
        AssetViewerManager manager = Prefabs.Create<AssetViewerManager>();
        AssetViewerWindow viewer = Open<AssetViewerWindow>(WindowID.ID.AssetViewerWindow);
        Assert.Equal(1, AssetViewerManager.m_SelectRotation);
        Assert.False(manager.m_Background.activeSelf);

        Assert.Equal("ModelA,ModelB", AssetViewerManager.m_Settings.m_ListActive);
        Transform modelB = manager.m_Models[1].transform;
        // Models are laid out along x, with m_DistanceBetween as the gap between one renderer's
        // right edge and the next one's left edge.
        Assert.Equal(manager.m_DistanceBetween, modelB.GetComponent<Renderer>().bounds.min.x - manager.m_Models[0].GetComponent<Renderer>().bounds.max.x, 2);

        // Rotation kind 2 lets the slider set z to 90. Toggling the pivot keeps that angle, and
        // kind 0 resets it to 0.
        viewer.OnValueChangeKindRotation(2);
        viewer.m_RotationSlider.value = 90f;
        viewer.OnChangeValueAngle(viewer.m_RotationSlider.value);
        Assert.Equal(90f, modelB.eulerAngles.z, 1);
        viewer.OnModelPivot(true);
        Assert.Equal(90f, modelB.eulerAngles.z, 1);
        viewer.OnValueChangeKindRotation(0);
        Assert.Equal(0f, modelB.eulerAngles.z, 1);

        // Shader option 3 swaps in the shared viewer material with the Lambert shader; option 4
        // restores the model's own material.
        viewer.OnValueChangeShader(3);
        Renderer renderer = modelB.GetComponent<Renderer>();
        Assert.Same(manager.m_MatAssetViewer, renderer.materials[0]);
        Assert.Same(manager.m_Lambert, manager.m_MatAssetViewer.shader);
        viewer.OnValueChangeShader(4);
        Assert.Equal("model_b", renderer.materials[0].name);

        viewer.m_DropdownGridSize.value = 2;
        viewer.OnValueChangeSizeGrid(2);
        Assert.Equal(20, AssetViewerCamera.m_GridSize);
        CultureInfo culture = CultureInfo.CurrentCulture;
        // German culture uses a comma as the decimal separator, so the granule value must still
        // parse to 0.5. The finally block restores the culture so that later tests are unaffected.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        viewer.m_DropdownGridGranule.value = 1;
        try { viewer.OnValueChangeGranuleGrid(1); } finally { CultureInfo.CurrentCulture = culture; }
        Assert.Equal(0.5f, AssetViewerCamera.m_Offset);
        viewer.OnClickGrid(true);
        Assert.True(AssetViewerCamera.m_IsDrawGrid);
        viewer.OnClickBackground(true);
        Assert.True(manager.m_Background.activeSelf);
        viewer.OnClickShowSettings();
        Assert.True(viewer.m_SettingsMenu.activeSelf);
        Assert.Equal("Hide Settings", viewer.m_ShowSettingsLabel.text);
        viewer.OnClickShowShader();
        // The shader button toggles its menu, so two clicks leave it hidden.
        viewer.OnClickShowShader();
        Assert.False(viewer.m_ShaderMenu.activeSelf);

        viewer.OnNormalizedModel(true);
        // Normalising places the second model at the same x as the first.
        Assert.Equal(manager.m_Models[0].transform.position.x, modelB.position.x, 2);
    }

    [Fact]
    public void TheAgeGateAcceptsOnlyTheSpelledOutDigits()
    {
        StartGame();
        bool? result = null;
        AgeGatePopup.LoadPopup(ok => result = ok);
        AgeGatePopup gate = Window<AgeGatePopup>(WindowID.ID.AgeGatePopup);
        // The instruction's second line names three digits inside a colour tag, separated by ", "
        // and " & ". The tag is stripped and the line is split into the three names.
        string[] names = gate.m_Instruction.text.Split('\n')[1].Replace("<#684694FF> ", string.Empty).Replace("</color>", string.Empty).Split(new[] { ", ", " & " }, System.StringSplitOptions.None);
        // Each name is mapped back to the digit from 1 to 9 whose localized id_GrownUps_ string
        // matches it. First throws if no digit matches.
        int[] digits = names.Select(n => Enumerable.Range(1, 9).First(d => LocalizationManager.Instance.GetString("id_GrownUps_" + d) == n)).ToArray();

        // digits[0] % 9 + 1 always gives another digit from 1 to 9; 4 becomes 5 and 9 becomes 1.
        // This makes the first entry wrong.
        gate.OnClickNumber(digits[0] % 9 + 1);
        gate.OnClickNumber(digits[1]);
        gate.OnClickNumber(digits[2]);
        gate.OnClickAccept();
        // A wrong code leaves the callback uncalled and clears the entry.
        Assert.Null(result);
        Assert.Equal(string.Empty, gate.m_ValueLabel.text);

        foreach (int digit in digits) gate.OnClickNumber(digit);
        // The label shows the digits joined together; 3, 7, 1 reads "371".
        Assert.Equal(string.Concat(digits), gate.m_ValueLabel.text);
        gate.OnClickAccept();
        Assert.True(result);

        result = null;
        AgeGatePopup.LoadPopup(ok => result = ok);
        // Backing out of the popup reports false to its callback.
        WindowManager.Instance.OnBackButton();
        Assert.False(result);
    }
}
