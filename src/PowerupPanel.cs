/*
 * One shop entry for an upgradable powerup. Load finds the next upgrade after the latest one owned
 * and shows it as available or unavailable depending on coins; once no next upgrade exists, it
 * shows the latest one as bought. LoadData fills the texts, picture, progress bar and the three
 * upgrade labels. Buying goes through OnClick_Buy and a confirmation popup to OnConfirm_Buy, which
 * spends the coins, unlocks the next upgrade and raises OnBought.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class PowerupPanel : MonoBehaviour
{	
	public TMPro.TextMeshProUGUI m_Title;
	public List<TMPro.TextMeshProUGUI> m_CostLabel = new List<TMPro.TextMeshProUGUI>();
	public Image m_PowerupVisual;
	public ProgressBar m_ProgressBar;
	public TMPro.TextMeshProUGUI m_LeftText;
	public TMPro.TextMeshProUGUI m_MiddleText;
	public TMPro.TextMeshProUGUI m_RightText;

	public GameObject m_AvailableState;
	public GameObject m_BoughtState;
	public GameObject m_UnavailableState;

	/// <summary>
	/// Only read from outside: Load takes its type as an argument, and the panel's own methods use
	/// m_Data.m_Type.
	/// </summary>
	[HideInInspector]
	public PowerupType m_Type;
	/// <summary>
	/// Holds the upgrade on offer, or the final one once maxed out. OnClick_Buy, OnConfirm_Buy and
	/// OnClick_Info all read it, so Load must run before any of them.
	/// </summary>
	private ToyBoxData.PowerupData m_Data;
	private int m_CurrentState = AVAILABLE;
	public static int AVAILABLE = 0;
	public static int BOUGHT = 1;
	public static int UNAVAILABLE = 2;

	public delegate void OnBoughtEvent(PowerupPanel i_Panel);
	public OnBoughtEvent OnBought;


	/// <summary>
	/// Load powerup info
	/// </summary>
	/// <param name="i_Type">I type.</param>
	public void Load(PowerupType i_Type)
	{
		int l_PlayerCoins = Singleton<ProfileManager>.Instance.CurrentProfile.m_Coins;
		int l_CurrentUpgradeIndex =  Singleton<PowerupManager>.Instance.GetLatestUpgradePowerupIndex(i_Type);
		// For example, with upgrade 1 as the latest, this asks for upgrade 2.
		ToyBoxData.PowerupData l_NextData = Singleton<PowerupManager>.Instance.GetUpgradeData(i_Type, l_CurrentUpgradeIndex + 1);

		//If next data is null, no more upgrade
		m_Data = l_NextData;

		if (l_NextData != null)
		{
			LoadData(l_NextData);

			// The cost compared is that of the next upgrade; m_IncludeInBuild is not tested here,
			// only when buying.
			if (l_PlayerCoins >= m_Data.m_Cost)
			{
				SetState(AVAILABLE);
			}
			else
			{
				SetState(UNAVAILABLE);
			}
		}
		else
		{
			//Load last data and set info as bought
			l_NextData = Singleton<PowerupManager>.Instance.GetLatestUpgradeData(i_Type);
			m_Data = l_NextData;
			LoadData(l_NextData);

			SetState(BOUGHT);
		}
	}

	/// <summary>
	/// Loads the data.
	/// </summary>
	/// <param name="i_Data">I data.</param>
	private void LoadData(ToyBoxData.PowerupData i_Data)
	{	
		//Texts
		m_Title.text = Singleton<LocalizationManager>.Instance.GetString(i_Data.m_Name);

		foreach (TMPro.TextMeshProUGUI lo_Label in m_CostLabel)
		{
			lo_Label.text = i_Data.m_Cost.ToString();
		}

		//Visual
		m_PowerupVisual.sprite = i_Data.m_Picture;
				
		float l_ProgressBarFill = 0;
		// Both indices are shifted by one so the fill counts owned levels out of all levels:
		// latest index 1 with max index 2 gives 2 / 3.
		float l_CurrentUpgradeIndex = Singleton<PowerupManager>.Instance.GetLatestUpgradePowerupIndex(i_Data.m_Type) + 1;
		float l_TotalIndex = Singleton<PowerupManager>.Instance.GetMaxUpgradeIndex(i_Data.m_Type) + 1;

		// Guards against a max index of -1, which would make the divisor zero.
		if (l_TotalIndex != 0)
		{
			l_ProgressBarFill = l_CurrentUpgradeIndex / l_TotalIndex;
		}

		m_ProgressBar.SetProgress(l_ProgressBarFill);

		//Text upgrade
		LoadUpgradeTexts(i_Data.m_Type);
	}

	/// <summary>
	/// Loads the upgrade texts into the label
	/// </summary>
	/// <param name="i_Type">I type.</param>
	private void LoadUpgradeTexts(PowerupType i_Type)
	{
		ToyBoxData.PowerupData l_FirstUpgrade = Singleton<PowerupManager>.Instance.GetUpgradeData(i_Type, 0);
		ToyBoxData.PowerupData l_SecondUpgrade = Singleton<PowerupManager>.Instance.GetUpgradeData(i_Type, 1);
		// The left label shows upgrade 0, the middle one upgrade 1 and the right one the highest
		// upgrade. Types that use these labels therefore need at least two upgrades.
		ToyBoxData.PowerupData l_MaxUpgrade = Singleton<PowerupManager>.Instance.GetMaxUpgrade(i_Type);

		if (i_Type == PowerupType.Invincible || i_Type == PowerupType.Magnet)
		{
			//duration in seconds
			int l_FirstUpgradeValue = (int)l_FirstUpgrade.m_Prefab.GetComponent<Powerup>().m_Duration;
			int l_SecondUpgradeValue = (int)l_SecondUpgrade.m_Prefab.GetComponent<Powerup>().m_Duration;
			int l_MaxUpgradeValue = (int)l_MaxUpgrade.m_Prefab.GetComponent<Powerup>().m_Duration;

			m_LeftText.text = l_FirstUpgradeValue + "s";
			m_MiddleText.text = l_SecondUpgradeValue + "s";
			m_RightText.text = l_MaxUpgradeValue + "s";
		}
		else if (i_Type == PowerupType.CoinMultiplier)
		{
			int l_FirstUpgradeValue = (int)l_FirstUpgrade.m_Prefab.GetComponent<CoinMultiplierPowerup>().m_CoinsMultiplier;
			int l_SecondUpgradeValue = (int)l_SecondUpgrade.m_Prefab.GetComponent<CoinMultiplierPowerup>().m_CoinsMultiplier;
			int l_MaxUpgradeValue = (int)l_MaxUpgrade.m_Prefab.GetComponent<CoinMultiplierPowerup>().m_CoinsMultiplier;

			m_LeftText.text = l_FirstUpgradeValue + "X";
			m_MiddleText.text = l_SecondUpgradeValue + "X";
			m_RightText.text = l_MaxUpgradeValue + "X";
		}
	}

	public void OnClick_Buy()
	{
		if (m_CurrentState == AVAILABLE)
		{
			// Coins are checked against the current total rather than the one Load saw, and an
			// upgrade with m_IncludeInBuild false is never sold.
			if (Singleton<ProfileManager>.Instance.CurrentProfile.m_Coins >= m_Data.m_Cost && m_Data.m_IncludeInBuild == true)
			{
				//Confirmation popup with info
				Singleton<DRAVATRO_LayerWindow.WindowManager>.Instance.AddWindow(DaltaZo.WindowID.ID.BuyConfirmationpopup);
				ConfirmationPopup l_Popup = Singleton<DRAVATRO_LayerWindow.WindowManager>.Instance.GetWindow(DaltaZo.WindowID.ID.BuyConfirmationpopup) as ConfirmationPopup;
				l_Popup.callback_Accept += OnConfirm_Buy;
			}
		}
	}

	private void OnConfirm_Buy()
	{
		Singleton<RenneVan.AudioManager>.Instance.Play(RenneVan.AudioID_Global.toybox_item_buy, null);

		Singleton<ProfileManager>.Instance.CurrentProfile.m_Coins -= m_Data.m_Cost;
		Singleton<PowerupManager>.Instance.UnlockNextPowerup(m_Data.m_Type);
		Singleton<BadgeManager>.Instance.Notify(BadgeID.ID.ShoppinSpree, m_Data.m_Cost);
		
		// Raised after the coins and unlock change, so listeners see the new totals.
		if (OnBought != null)
		{
			OnBought(this);
		}

		bool l_AreAllMonkeysUnlocked = Singleton<MonkeyManager>.Instance.AreAllMonkeysUnlocked();
		bool l_AreAllVehiculeUnlocked = Singleton<VehiculeManager>.Instance.AreAllVehiculeUnlocked();
		bool l_AreAllPowerupUnlocked = Singleton<PowerupManager>.Instance.AreAllUnlocked();

		// PowerfulRide needs only all powerups unlocked; FullyEquipped also needs every monkey and
		// vehicle unlocked.
		if (l_AreAllPowerupUnlocked == true)
		{
			Singleton<BadgeManager>.Instance.Notify(BadgeID.ID.PowerfulRide, true);
		}

		if (l_AreAllMonkeysUnlocked == true && l_AreAllVehiculeUnlocked == true && l_AreAllPowerupUnlocked == true)
		{
			Singleton<BadgeManager>.Instance.Notify(BadgeID.ID.FullyEquipped, true);
		}
	}

	/// <summary>
	/// Any value other than AVAILABLE or BOUGHT shows the unavailable object; only AVAILABLE lets
	/// OnClick_Buy go on.
	/// </summary>
	public void SetState(int i_State)
	{
		if (i_State == AVAILABLE)
		{
			m_AvailableState.SetActive(true);
			m_BoughtState.SetActive(false);
			m_UnavailableState.SetActive(false);
		}
		else if (i_State == BOUGHT)
		{
			m_AvailableState.SetActive(false);
			m_BoughtState.SetActive(true);
			m_UnavailableState.SetActive(false);
		}
		else
		{
			m_AvailableState.SetActive(false);
			m_BoughtState.SetActive(false);
			m_UnavailableState.SetActive(true);
		}

		m_CurrentState = i_State;
	}

	/// <summary>
	/// Shows the name, description and picture from m_Data. After maxing out it therefore describes
	/// the final upgrade; otherwise it describes the next one to buy.
	/// </summary>
	public void OnClick_Info()
	{
		Singleton<DRAVATRO_LayerWindow.WindowManager>.Instance.AddWindow(DaltaZo.WindowID.ID.PowerupInfoPopup);
		ConfirmationPopup l_InfoPopup = Singleton<DRAVATRO_LayerWindow.WindowManager>.Instance.GetWindow(DaltaZo.WindowID.ID.PowerupInfoPopup) as ConfirmationPopup;
		string l_Name = Singleton<LocalizationManager>.Instance.GetString(m_Data.m_Name);
		string l_Description = Singleton<LocalizationManager>.Instance.GetString(m_Data.m_Description);
		Sprite l_Icon = m_Data.m_Picture;
		l_InfoPopup.SetInfoPopup(l_Name, l_Description, l_Icon);
	}
}
