/*
 * A shop entry for one vehicle. Load fills the name, picture and cost labels from a VehiculeData,
 * or hides the panel when given null. SetState shows one of four state objects and records the
 * state. OnClick_Buy opens a confirmation popup, and accepting it spends the coins, equips the
 * upgrade and awards badges. OnClick_Select equips the vehicle and saves. Load must succeed before
 * either click, since both read m_Data.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

using static ToyBoxData;
using System.Collections.Generic;

public class VehiculePanel : MonoBehaviour 
{
	public delegate void OnBoughtEvent(VehiculePanel i_Panel);
	public delegate void OnSelectedEvent(VehiculePanel i_Panel);

	public TextMeshProUGUI m_NameLabel			= null;
	public Image m_Picture						= null;

	public List<GameObject> m_Monkeys			= null; //used to bring active all the monkeys that can drive this vehicule

	public List<TextMeshProUGUI> m_CoinsLabels	= null;

	[HideInInspector]
	public VehiculeData m_Data					= null;

	public GameObject m_AvailableState			= null;
	public GameObject m_BoughtState				= null;
	public GameObject m_UnavailableState		= null;
	public GameObject m_SelectState				= null;

	public OnBoughtEvent OnBought				= null;
	public OnSelectedEvent OnSelected			= null;

	/// <summary>
	/// These are the state codes passed to SetState, each matching one of the four state objects.
	/// </summary>
	public static int AVAILABLE					= 0;
	public static int EQUIPPED					= 1;
	public static int UNAVAILABLE				= 2;
	public static int SELECT					= 3;

	/// <summary>
	/// Only AVAILABLE allows buying, so this gates OnClick_Buy.
	/// </summary>
	private int m_CurrentState = AVAILABLE;

	public void Load(VehiculeData i_Data)
	{
		// Null data hides the panel and leaves m_Data as it was.
		if(i_Data != null)
		{
			m_NameLabel.text = i_Data.m_Name;
			m_Picture.sprite = i_Data.m_Picture;

			// Every cost label shows the same price.
			foreach(TextMeshProUGUI cost in m_CoinsLabels)
			{
				cost.text = i_Data.m_Cost.ToString();
			}

			m_Data = i_Data;
		}
		else
		{
			gameObject.SetActive(false);
		}
		

	}

	public void OnClick_Buy()
	{	
		// Buying needs enough coins, the AVAILABLE state and m_IncludeInBuild. For example, 120
		// coins against a cost of 150 does nothing. No coins are taken here, only after the popup
		// is accepted.
		if(Singleton<ProfileManager>.Instance.CurrentProfile.m_Coins >= m_Data.m_Cost && m_CurrentState == AVAILABLE && m_Data.m_IncludeInBuild)
		{
			Singleton<DRAVATRO_LayerWindow.WindowManager>.Instance.AddWindow(DaltaZo.WindowID.ID.BuyConfirmationpopup, null);
			ConfirmationPopup popup = Singleton<DRAVATRO_LayerWindow.WindowManager>.Instance.GetWindow(DaltaZo.WindowID.ID.BuyConfirmationpopup) as ConfirmationPopup;
			// The purchase itself runs only when the player accepts the popup.
			popup.callback_Accept += OnConfirm_Buy;
		}
	}

	private void OnConfirm_Buy()
	{
		Singleton<RenneVan.AudioManager>.Instance.Play(RenneVan.AudioID_Global.toybox_item_buy, null);
		// The coins check was made at click time, and the cost is now subtracted from the current
		// profile.
		Singleton<ProfileManager>.Instance.CurrentProfile.m_Coins -= m_Data.m_Cost;
		// The profile stores m_Upgrade, not the data object, as the current vehicle.
		Singleton<ProfileManager>.Instance.CurrentProfile.m_CurrentVehicule = m_Data.m_Upgrade;
		Singleton<VehiculeManager>.Instance.UnlockNextVehicule();

		// The badge is notified with the amount spent.
		Singleton<BadgeManager>.Instance.Notify(BadgeID.ID.ShoppinSpree, m_Data.m_Cost);
		// The listener runs after the profile update, so it sees the reduced coins and the new
		// vehicle.
		if(OnBought != null)
		{
			OnBought(this);
		}

		bool allMonkeysUnlocked = Singleton<MonkeyManager>.Instance.AreAllMonkeysUnlocked();
        bool allVehiculeUnlocked = Singleton<VehiculeManager>.Instance.AreAllVehiculeUnlocked();
        bool allPowerupUnlocked = Singleton<PowerupManager>.Instance.AreAllUnlocked();

		// AllGearedUp depends only on vehicles. FullyEquipped also needs every monkey and every
		// powerup unlocked.
		if (allVehiculeUnlocked)
        {
            Singleton<BadgeManager>.Instance.Notify(BadgeID.ID.AllGearedUp, true);
        }

		if (allMonkeysUnlocked && allVehiculeUnlocked && allPowerupUnlocked)
        {
            Singleton<BadgeManager>.Instance.Notify(BadgeID.ID.FullyEquipped, true);
        }
	}

	public void OnClick_Select()
	{
		Singleton<RenneVan.AudioManager>.Instance.Play(RenneVan.AudioID_Global.toybox_item_wear, null);
		Singleton<ProfileManager>.Instance.CurrentProfile.m_CurrentVehicule = m_Data.m_Upgrade;

		if(OnSelected != null)
		{
			OnSelected(this);
		}

		// Data is saved after the listener has run, so any changes it makes are saved too.
		Singleton<SaveGameManager>.Instance.SaveAllData();
	}


	/// <summary>
	/// A value matching none of the codes leaves every state object as it is but is still stored as
	/// the current state.
	/// </summary>
	public void SetState(int i_State)
	{
		if(i_State == AVAILABLE)
		{
			m_AvailableState.SetActive(true);
			m_BoughtState.SetActive(false);
			m_UnavailableState.SetActive(false);
			m_SelectState.SetActive(false);
		}
		else if(i_State == EQUIPPED)
		{
			m_AvailableState.SetActive(false);
			m_BoughtState.SetActive(true);
			m_UnavailableState.SetActive(false);
			m_SelectState.SetActive(false);
		}
		else if(i_State == UNAVAILABLE)
		{
			m_AvailableState.SetActive(false);
			m_BoughtState.SetActive(false);
			m_UnavailableState.SetActive(true);
			m_SelectState.SetActive(false);
		}
		else if(i_State == SELECT)
		{
			m_AvailableState.SetActive(false);
			m_BoughtState.SetActive(false);
			m_UnavailableState.SetActive(false);
			m_SelectState.SetActive(true);
		}

		m_CurrentState = i_State;
	}


}
