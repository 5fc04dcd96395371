/*
 * Drives an asset viewer's settings panel: each handler copies a UI choice into static fields of
 * AssetViewerManager or AssetViewerCamera, or calls the AssetViewerManager singleton.
 * m_SelectRotation picks the axis (0 for X, 1 for Y, 2 for Z) that the angle slider rotates, and
 * changing the axis resets the rotation first. The grid handlers parse the dropdown caption text
 * rather than the index. WindowOpened puts the dropdowns and their matching statics back to
 * defaults and hides the preview, both menus and the background.
 */
using DaltaZo;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class AssetViewerWindow : DRAVATRO_LayerWindow.Window
{
    public GameObject m_Preview;
    public Text m_SpeedPauseLabel;
    public Text m_DebugLabel;
    public RectTransform[] m_ListColliderRect;
    public Dropdown m_DropdownRotation;
    public Dropdown m_DropdownGridSize;
    public Dropdown m_DropdownGridGranule;
    public Dropdown m_DropdownShader;
    public Slider m_RotationSlider;

    public GameObject m_SettingsMenu;
    public Text m_ShowSettingsLabel;
    public GameObject m_ShaderMenu;
    public Text m_ShowShaderLabel;

    public void OnNormalizedModel(bool isOn)
    {
        // Changing normalisation clears the active list and reinitialises the manager through
        // Rebuild, so the model is built again.
        AssetViewerManager.m_IsNormalizeModel = isOn;
        Rebuild();
    }

    public void OnModelPivot(bool isOn)
    {
        AssetViewerManager.m_IsModelPivot = isOn;
        // Reapplies the slider's current angle on the selected axis so the pivot change shows at
        // once; any value other than 0, 1 or 2 does nothing.
        switch (AssetViewerManager.m_SelectRotation)
        {
            case 0:
                Singleton<AssetViewerManager>.Instance.RotationX(m_RotationSlider.value);
                break;
            case 1:
                Singleton<AssetViewerManager>.Instance.RotationY(m_RotationSlider.value);
                break;
            case 2:
                Singleton<AssetViewerManager>.Instance.RotationZ(m_RotationSlider.value);
                break;
        }
    }

    public void OnClickBackground(bool isOn)
    {
        Singleton<AssetViewerManager>.Instance.m_Background.SetActive(isOn);
    }

    public void OnClickGrid(bool isOn)
    {
        AssetViewerCamera.m_IsDrawGrid = isOn;
    }

    public void OnValueChangeKindRotation(int id)
    {
        // The reset comes before the new axis is stored, so an angle set on the old axis is not
        // carried over.
        Singleton<AssetViewerManager>.Instance.ResetRotation();
        AssetViewerManager.m_SelectRotation = id;
    }

    public void OnValueChangeSizeGrid(int id)
    {
        // The index is ignored and the caption parsed instead; a caption of "10" sets a grid size
        // of 10, and a non-integer caption makes int.Parse throw.
        AssetViewerCamera.m_GridSize = int.Parse(m_DropdownGridSize.captionText.text);
    }

    /// <summary>
    /// The index is ignored here as well; a caption of "0.5" would give an offset of 0.5.
    /// </summary>
    public void OnValueChangeGranuleGrid(int id)
    {
        // The labels are written with a decimal point, whatever the machine's culture.
        AssetViewerCamera.m_Offset = float.Parse(m_DropdownGridGranule.captionText.text, System.Globalization.CultureInfo.InvariantCulture);
    }

    public void OnChangeValueAngle(float value)
    {
        switch (AssetViewerManager.m_SelectRotation)
        {
            case 0:
                Singleton<AssetViewerManager>.Instance.RotationX(value);
                break;
            case 1:
                Singleton<AssetViewerManager>.Instance.RotationY(value);
                break;
            case 2:
                Singleton<AssetViewerManager>.Instance.RotationZ(value);
                break;
        }
    }

    public void OnValueChangeShader(int id)
    {
        Singleton<AssetViewerManager>.Instance.ChangeAllShader(id);
    }

    public void OnClickShowSettings()
    {
        // The label always names the action the next click will take.
        if (m_SettingsMenu.activeSelf)
        {
            m_SettingsMenu.SetActive(false);
            m_ShowSettingsLabel.text = "Show Settings";
        }
        else
        {
            m_SettingsMenu.SetActive(true);
            m_ShowSettingsLabel.text = "Hide Settings";
        }
    }

    public void OnClickShowShader()
    {
        if (m_ShaderMenu.activeSelf)
        {
            m_ShaderMenu.SetActive(false);
            m_ShowShaderLabel.text = "Show Shader";
        }
        else
        {
            m_ShaderMenu.SetActive(true);
            m_ShowShaderLabel.text = "Hide Shader";
        }
    }

    private void Rebuild()
    {
        // Emptying m_ListActive before Init makes the manager rebuild from scratch.
        AssetViewerManager.m_Settings.m_ListActive = string.Empty;
        Singleton<AssetViewerManager>.Instance.Init();
    }

    protected override void WindowOpened()
    {
        m_Preview.SetActive(false);
        // Index 1 is the Y axis, set on both the dropdown and m_SelectRotation so they agree.
        m_DropdownRotation.value = 1;
        AssetViewerManager.m_SelectRotation = 1;

        // The grid size is set directly to 5 along with dropdown index 0, so the camera does not
        // depend on the dropdown's handler firing.
        AssetViewerCamera.m_GridSize = 5;
        m_DropdownGridSize.value = 0;

        // The offset of 1 is paired with granule index 3 in the same way.
        AssetViewerCamera.m_Offset = 1f;
        m_DropdownGridGranule.value = 3;

        m_DropdownShader.value = 4;

        m_SettingsMenu.SetActive(false);
        m_ShaderMenu.SetActive(false);

        Singleton<AssetViewerManager>.Instance.m_Background.SetActive(false);
    }

    protected override void WindowClosed()
    {
        Close(false);
    }
}
