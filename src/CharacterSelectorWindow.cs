/*
 * Builds a horizontal scroll list at Start with one panel prefab per CharacterData entry and hands
 * each panel this window and its data. Back returns to the main menu. When the window closes,
 * oNextScreen opens unless it is None.
 */
using DaltaZo;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CharacterSelectorWindow : DRAVATRO_LayerWindow.Window
{
    /// <summary>
    /// Inspector-edited stats shown on one scroll panel.
    /// </summary>
    [System.Serializable]
    public class CharacterData
    {
        public string m_CharacterName;
        public int m_Health;
        public int m_Attack;
        public int m_Defence;
    }

    [Header("Character Selector")]
    public GameObject m_Panel;
    public ScrollRect m_ScrollList;
    public HorizontalLayoutGroup m_Grid;
    public RectTransform m_ParentPanels;
    public CharacterData[] m_CharacterDatas;

    private WindowID.ID oNextScreen;

    /// <summary>
    /// Holds panel transforms in the order of m_CharacterDatas, so the index of each matches its
    /// data entry.
    /// </summary>
    private List<RectTransform> m_PanelsTransforms;

    protected override void WindowClosed()
    {
        Close(false);

        // None means that no window follows this one.
        if (oNextScreen != WindowID.ID.None)
        {
            Singleton<DRAVATRO_LayerWindow.WindowManager>.Instance.AddWindow(oNextScreen);
        }
    }

    private void Start()
    {
        // The list is built before SetupScreen runs.
        InitScrollList();
        SetupScreen();
    }

    /// <summary>
    /// Reads and setups data in order to create scroll list by configured data on each panel 
    /// </summary>
    private void InitScrollList()
    {
        // Recreated on each call, so only the panels from the latest build are tracked.
        m_PanelsTransforms = new List<RectTransform>();

        for (int n = 0; n < m_CharacterDatas.Length; n++)
        {
            GameObject panel = Instantiate(m_Panel); //instantiate prefab
            RectTransform rect = panel.GetComponent<RectTransform>();
            // The prefab must carry a CharacterScrollPanel, since SetupPanel is called on it
            // without a null check.
            CharacterScrollPanel scrollPanel = panel.GetComponent<CharacterScrollPanel>();
            // SetParent keeps the world position by default, so scale, rotation and position are
            // reset to local defaults after parenting.
            rect.SetParent(m_ParentPanels); //parent of the scroll panels
            rect.localScale = Vector3.one;
            rect.localRotation = Quaternion.identity;
            rect.localPosition = Vector3.zero;

            //Setup the configured data on scroll panel
            scrollPanel.SetupPanel(this, m_CharacterDatas[n]);
            m_PanelsTransforms.Add(rect);
        }
    }

    private void SetupScreen()
    {
    }

    #region Callback handlers

    #region Buttons
    public override bool OnBackButton()
    {
        Close(false);
        Singleton<DRAVATRO_LayerWindow.WindowManager>.Instance.AddWindow(WindowID.ID.MainMenuWindow);
        return (true);
    }

    public void OnClick_Back()
    {
        Close(false);
        Singleton<DRAVATRO_LayerWindow.WindowManager>.Instance.AddWindow(WindowID.ID.MainMenuWindow);
    }
    #endregion

    public void OnSelectCharacter(int _level)
    {
    }

    public void OnClickCharacter(int _level)
    {
    }
    #endregion
}
