/*
 * One shop entry for a monkey: it shows one of three state objects, runs the buy flow and tells
 * its layout through OnBought. A purchase goes through OnClick_Buy. For most monkeys that opens a
 * confirmation popup whose accept calls OnConfirm_Buy; for the Chimp it calls OnConfirm_Buy
 * directly. OnConfirm_Buy spends the coins, unlocks the monkey and sends badge notices. While a
 * tutorial popup exists, only the Chimp panel reacts, and StartTuto points that tutorial at the
 * Chimp's buy button.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MonkeyPanel : MonoBehaviour
{	
	public ToyBoxData.MonkeyData m_Data;

	public TMPro.TextMeshProUGUI m_Title;
	public List<TMPro.TextMeshProUGUI> m_CostLabel = new List<TMPro.TextMeshProUGUI>();
	public Image m_MonkeyVisual;
	public GameObject m_MonkeyModelVisual;

	public GameObject m_ButtonObject;

    public GameObject m_AvailableState;
    public GameObject m_BoughtState;
    public GameObject m_UnavailableState;
    /// <summary>
    /// Starts at AVAILABLE and changes only through SetState, so OnClick_Buy relies on the last
    /// state the layout set.
    /// </summary>
    private int m_CurrentState = AVAILABLE;
	public static int AVAILABLE = 0;
	public static int BOUGHT = 1;
	public static int UNAVAILABLE = 2;

	private TutorialPopup m_TutoPopup;
	private bool m_InTuto;

	public delegate void OnBoughtEvent(MonkeyPanel i_Panel);
	public OnBoughtEvent OnBought;

	/// <summary>
	/// Tuto
	/// </summary>
	public void StartTuto()
	{
		m_TutoPopup = Singleton<DRAVATRO_LayerWindow.WindowManager>.Instance.GetWindow(DaltaZo.WindowID.ID.TutorialPopup) as TutorialPopup;

		// m_InTuto makes sure the goal is set at most once per panel.
		if (m_TutoPopup != null && m_Data.m_Prefab.GetComponent<Monkey>().m_UniqueID == MonkeyType.Chimp && m_InTuto == false)
		{
			m_TutoPopup.SetGoal(m_ButtonObject, 135, m_ButtonObject.transform);
			m_InTuto = true;
		}
	}

	public void OnClick_Buy()
    {
		m_TutoPopup = Singleton<DRAVATRO_LayerWindow.WindowManager>.Instance.GetWindow(DaltaZo.WindowID.ID.TutorialPopup) as TutorialPopup;

		// With a tutorial popup open, clicks on every monkey except the Chimp are ignored.
		if (m_TutoPopup == null || m_Data.m_Prefab.GetComponent<Monkey>().m_UniqueID == MonkeyType.Chimp)
		{
			if (m_CurrentState == AVAILABLE)
			{
				// Coins and m_IncludeInBuild are checked again here, because the layout's
				// AVAILABLE state does not test m_IncludeInBuild.
				if (Singleton<ProfileManager>.Instance.CurrentProfile.m_Coins >= m_Data.m_Cost && m_Data.m_IncludeInBuild == true)
				{
					//Confirmation popup with info
					if (m_Data.m_Prefab.GetComponent<Monkey>().m_UniqueID != MonkeyType.Chimp)
					{
						Singleton<DRAVATRO_LayerWindow.WindowManager>.Instance.AddWindow(DaltaZo.WindowID.ID.BuyConfirmationpopup);
						ConfirmationPopup l_Popup = Singleton<DRAVATRO_LayerWindow.WindowManager>.Instance.GetWindow(DaltaZo.WindowID.ID.BuyConfirmationpopup) as ConfirmationPopup;
						l_Popup.callback_Accept += OnConfirm_Buy;
					}
					else
					{
						OnConfirm_Buy();
					}
				}
			}
		}
    }

	private void OnConfirm_Buy()
	{
		// m_TutoPopup was refreshed by the click, so the tutorial hears a tap only if its popup
		// existed at that time.
		if (m_TutoPopup != null)
		{
			m_TutoPopup.ActionDetectedCallback(TutorialManager.InputAction.tap);
		}

		Singleton<RenneVan.AudioManager>.Instance.Play(RenneVan.AudioID_Global.toybox_item_buy, null);

		Singleton<ProfileManager>.Instance.CurrentProfile.m_Coins -= m_Data.m_Cost;
		Singleton<MonkeyManager>.Instance.Unlock(m_Data.m_Prefab.GetComponent<Monkey>().m_UniqueID);
		Singleton<BadgeManager>.Instance.Notify(BadgeID.ID.ShoppinSpree, m_Data.m_Cost);

		// OnBought runs after the unlock, so a listener that refreshes panels already sees this
		// monkey as owned.
		if (OnBought != null)
		{
			OnBought(this);
		}

		bool l_AreAllMonkeysUnlocked = Singleton<MonkeyManager>.Instance.AreAllMonkeysUnlocked();
		bool l_AreAllVehiculeUnlocked = Singleton<VehiculeManager>.Instance.AreAllVehiculeUnlocked();
		bool l_AreAllPowerupUnlocked = Singleton<PowerupManager>.Instance.AreAllUnlocked();

		if (l_AreAllMonkeysUnlocked == true && l_AreAllVehiculeUnlocked == true && l_AreAllPowerupUnlocked == true)
		{
			Singleton<BadgeManager>.Instance.Notify(BadgeID.ID.FullyEquipped, true);
		}
	}

	/// <summary>
	/// Any value other than AVAILABLE or BOUGHT shows the unavailable object.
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
}
