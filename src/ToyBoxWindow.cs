/*
 * Runs the toy box screen, which holds three shop layouts for monkeys, vehicles and power-ups.
 * Start switches to menu music, updates tutorial state, loads the layouts and opens the monkey
 * panel, and Update refreshes the coin count every frame. A purchase in any layout refreshes all
 * three and saves. While a tutorial popup was found at Start, tab and back clicks are ignored and
 * the monkey tutorial is restarted each frame.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;

using DaltaZo;
using DRAVATRO_LayerWindow;
using RenneVan;

// -----------------------------------------------
public class ToyBoxWindow : Window
{
	[SerializeField] GameObject m_TitleLabel;

	// User interface
	public MonkeyLayout m_MonkeyLayout = null;
	public VehiculeLayout m_VehiculeLayout = null;
	public PowerupLayout m_PowerupLayout = null;
	public TextMeshProUGUI m_CoinsLabel = null;


	// Support variables
	TutorialPopup m_TutoPopup = null;
	/// <summary>
	/// Indexed by the tab constants below, so the panels must be ordered monkey, vehicle, power-up.
	/// </summary>
	public List<GameObject> m_Panels = new List<GameObject>();
	/// <summary>
	/// Matches no index, so OpenPanel(NONE_TAB) hides every panel.
	/// </summary>
	public static int NONE_TAB = -1;
	public static int MONKEY_TAB = 0;
	public static int VEHICULE_TAB = 1;
	public static int POWERUP_TAB = 2;

	// -----------------------------------------------
	void Start() 
	{
		// Play menu music
		if(!Singleton<AudioManager>.Instance.IsPlaying(AudioID_Global.mu_menu))
		{
			Singleton<AudioManager>.Instance.Play(AudioID_Global.mu_menu, null);
		}
		
		// Stop ingame music
		if(Singleton<AudioManager>.Instance.IsPlaying(AudioID_Global.mus_game))
		{
			Singleton<AudioManager>.Instance.Stop(AudioID_Global.mus_game);
		}

        // Manage Tutorial Show / Done
        Singleton<TutorialManager>.Instance.ShowTutorial(TutorialId.ToyBoxBuy);
        Singleton<TutorialManager>.Instance.SetTutorialDone(TutorialId.ToyBoxEnter);

        // Tutorial
        m_TutoPopup = Singleton<WindowManager>.Instance.GetWindow(WindowID.ID.TutorialPopup) as TutorialPopup;

		// panel
		LoadPanels();
		// Layouts are loaded before the first panel is shown, and the monkey tab opens by default.
		OpenPanel(MONKEY_TAB);
		
		// Set visibility for title
		if(Singleton<LocalizationManager>.Instance.CurrentLang != LanguageCode.EN)
		{
			// The title object stays shown only when the current language is English.
			m_TitleLabel.SetActive(false);
		}
	}
	
	// -----------------------------------------------
	protected override void Update()
	{
		base.Update();
		
		m_CoinsLabel.text = Singleton<ProfileManager>.Instance.CurrentProfile.m_Coins.ToString();

		// Tutoriel
		if(m_TutoPopup != null)
		{
			m_MonkeyLayout.StartTuto();
		}
	}
	
	// -----------------------------------------------
	void LoadPanels()
	{
		m_MonkeyLayout.LoadPanel();
		m_VehiculeLayout.LoadPanel();
		m_PowerupLayout.LoadPanel();
		
		m_MonkeyLayout.OnItemBought += OnItem_Bought;
		m_VehiculeLayout.OnItemBought += OnItem_Bought;
		m_PowerupLayout.OnItemBought += OnItem_Bought;

		m_MonkeyLayout.StartTuto();
	}
	
	// -----------------------------------------------
	void OnItem_Bought()
	{
		UpdatePanels();
	}
	
	// -----------------------------------------------
	public void OpenPanel(int i_Panel)
	{
		// Only the panel whose index equals i_Panel is activated; e.g. OpenPanel(2) with three
		// panels turns on index 2 and turns off 0 and 1.
		for(int t_PanelID = 0; t_PanelID < m_Panels.Count; t_PanelID++)
		{
			if(t_PanelID == i_Panel)
			{
				m_Panels[t_PanelID].SetActive(true);
			}
			else
			{
				m_Panels[t_PanelID].SetActive(false);
			}
		}
	}
	
	// -----------------------------------------------
	public void UpdatePanels()
	{
		m_MonkeyLayout.UpdatePanel();
		m_VehiculeLayout.UpdatePanel();
        m_PowerupLayout.UpdatePanel();
		
		// Each purchase triggers a full save after all three layouts refresh.
		Singleton<SaveGameManager>.Instance.SaveAllData();
	}
	
	// -----------------------------------------------
	public void OnClick_MonkeyTab()
	{
		if(m_TutoPopup == null)
		{
			m_MonkeyLayout.m_Tab.SetState(ToyboxTab.OPEN);
			m_VehiculeLayout.m_Tab.SetState(ToyboxTab.CLOSE);
			m_PowerupLayout.m_Tab.SetState(ToyboxTab.CLOSE);
			
			OpenPanel(MONKEY_TAB);
		}
	}
	
	// -----------------------------------------------
	public void OnClick_VehiculeTab()
	{
		if(m_TutoPopup == null)
		{
			m_MonkeyLayout.m_Tab.SetState(ToyboxTab.CLOSE);
			m_VehiculeLayout.m_Tab.SetState(ToyboxTab.OPEN);
			m_PowerupLayout.m_Tab.SetState(ToyboxTab.CLOSE);
			
			OpenPanel(VEHICULE_TAB);
		}
	}
	
	// -----------------------------------------------
	public void OnClick_PowerupTab()
	{
		if(m_TutoPopup == null)
		{
			m_MonkeyLayout.m_Tab.SetState(ToyboxTab.CLOSE);
			m_VehiculeLayout.m_Tab.SetState(ToyboxTab.CLOSE);
			m_PowerupLayout.m_Tab.SetState(ToyboxTab.OPEN);
			
			OpenPanel(POWERUP_TAB);
		}
	}
	
	// -----------------------------------------------
	public void OnClick_Back()
	{
		if(m_TutoPopup == null)
		{
			// All panels are hidden before closing, then the level selector window is added.
			OpenPanel(NONE_TAB);
			Close();
			Singleton<WindowManager>.Instance.AddWindow(WindowID.ID.LevelSelectorWindow);
		}
	}

	// -----------------------------------------------
	public override bool OnBackButton()
	{
		// Routes through OnClick_Back, so the action is also ignored while the tutorial popup
		// exists, yet true is returned either way.
		OnClick_Back();
		return true;
	}
}
