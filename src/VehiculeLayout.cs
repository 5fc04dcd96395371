/*
 * Builds the vehicle shop as a carousel. LoadPanel makes one VehiculePanel per vehicle in the
 * shop, sorts the panels and hands them to UpdatePanel. UpdatePanel shows only the three panels
 * around pivot and sets each one to equipped, buyable, selectable or unavailable. The arrows move
 * pivot by one and redraw. Purchases are passed on as OnItemBought, and a selection just redraws.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class VehiculeLayout : MonoBehaviour 
{
	public VehiculePanel m_VehiculePanelPrefab;
	public ToyboxTab m_Tab;
	public GameObject m_Container;
	public GameObject m_LeftArrow;
    public GameObject m_RightArrow;

	public delegate void OnItemBoughtEvent();
	public OnItemBoughtEvent OnItemBought;

	private List<VehiculePanel> m_VehiculePanels = new List<VehiculePanel>();

	/// <summary>
	/// Index of the middle visible panel; panels pivot - 1 to pivot + 1 are shown. OnClick_Previous
	/// never takes it below 1, and OnClick_Next never takes it past Count - 2.
	/// </summary>
	private int pivot = 1;

	public void LoadPanel()
	{
		List<ToyBoxData.VehiculeData> l_Vehicules = Singleton<DataManager>.Instance.ToyBoxData.m_VehiculeDatas;

		for (int i = 0; i < l_Vehicules.Count; i++)
		{
			ToyBoxData.VehiculeData l_VehiculeData = l_Vehicules[i];

			if (l_VehiculeData.m_InShop == true)
			{			
				//Create panel
				VehiculePanel lo_Panel = Instantiate(m_VehiculePanelPrefab).GetComponent<VehiculePanel>();
				Vehicule lo_Vehicule = l_VehiculeData.m_Prefab.GetComponent<Vehicule>();	

				lo_Panel.m_NameLabel.text = Singleton<LocalizationManager>.Instance.GetString(l_VehiculeData.m_Name);

				foreach (TMPro.TextMeshProUGUI lo_Label in lo_Panel.m_CoinsLabels)
				{
					lo_Label.text = l_VehiculeData.m_Cost.ToString();
				}

				// The panel's m_Monkeys list needs at least m_MonkeySeats entries; one seat icon
				// is turned on per seat.
				for (int k = 0; k < lo_Vehicule.m_MonkeySeats; k++)
				{
					lo_Panel.m_Monkeys[k].SetActive(true);
				}

				lo_Panel.m_Picture.sprite = l_VehiculeData.m_Picture;

				lo_Panel.m_Data = l_VehiculeData;

				lo_Panel.OnBought += OnVehiculeBought;
				lo_Panel.OnSelected += OnVehiculeSelected;

				m_VehiculePanels.Add(lo_Panel);
			}
		}

		m_VehiculePanels.Sort(OrderPanels);

		foreach (VehiculePanel lo_Panel in m_VehiculePanels)
		{
			lo_Panel.transform.SetParent(m_Container.transform);
			lo_Panel.transform.localScale = Vector3.one;
		}

		UpdatePanel();
	}

	private int OrderPanels(VehiculePanel a, VehiculePanel b)
	{
		if (a.m_Data.m_ToyBoxOrder < b.m_Data.m_ToyBoxOrder)
		{
			return -1;
		}
		else if (a.m_Data.m_ToyBoxOrder > b.m_Data.m_ToyBoxOrder)
		{
			return 1;
		}

		return 0;
	}

	private void OnVehiculeBought(VehiculePanel i_Panel)
	{
		if (OnItemBought != null)
		{
			OnItemBought.Invoke();
		}
	}

	private void OnVehiculeSelected(VehiculePanel i_Panel)
	{
		UpdatePanel();
	}

	public void UpdatePanel()
	{
		for (int k = 0; k < m_VehiculePanels.Count; k++)
		{
			int l_PlayerCoins = Singleton<ProfileManager>.Instance.CurrentProfile.m_Coins;
			VehiculePanel lo_Panel = m_VehiculePanels[k];

			// Every panel is detached and hidden first, so after the loop only the window of three
			// stays under the container.
			lo_Panel.transform.SetParent(null);
			lo_Panel.gameObject.SetActive(false);

			if (k >= pivot - 1 && k <= pivot + 1)
			{

				lo_Panel.transform.SetParent(m_Container.transform);

				lo_Panel.gameObject.SetActive(true);

				lo_Panel.transform.localScale = Vector3.one;

				//Current selected item
				int l_CurrentVehicule = Singleton<ProfileManager>.Instance.CurrentProfile.m_CurrentVehicule;

				int l_CurrentUpgradeIndex = Singleton<VehiculeManager>.Instance.GetLastestUpgradeVehiculeIndex();

				// m_Upgrade is compared with both the equipped vehicle and the latest upgrade
				// index. For example, with upgrade 2 the latest and vehicle 1 equipped: 1 is
				// equipped, 3 is available if included and affordable, 0 and 2 are selectable, and
				// 4 is unavailable.
				if (l_CurrentVehicule == lo_Panel.m_Data.m_Upgrade)
				{
					//The vehicule is selected
					lo_Panel.SetState(VehiculePanel.EQUIPPED);
				}
				else if (l_CurrentUpgradeIndex + 1 == lo_Panel.m_Data.m_Upgrade && lo_Panel.m_Data.m_IncludeInBuild == true && l_PlayerCoins >= lo_Panel.m_Data.m_Cost)
				{
					//The player can buy the vehicule
					lo_Panel.SetState(VehiculePanel.AVAILABLE);
				}
				else if (lo_Panel.m_Data.m_Upgrade <= l_CurrentUpgradeIndex)
				{
					//The vehicule is unlocked 
					lo_Panel.SetState(VehiculePanel.SELECT);
				}
				else
				{
					lo_Panel.SetState(VehiculePanel.UNAVAILABLE);
				}
			}
		}

		//Arrows
		UpdateArrows();
	}

	private void UpdateArrows()
	{
		// For example, with 5 panels pivot runs from 1 to 3, so at 1 only the right arrow shows
		// and at 3 only the left.
		if(pivot > 1)
		{
			m_LeftArrow.SetActive(true);
		}
		else
		{
			m_LeftArrow.SetActive(false);
		}

		if(pivot < m_VehiculePanels.Count -2)
		{
			m_RightArrow.SetActive(true);
		}
		else
		{
			m_RightArrow.SetActive(false);
		}
	}

	public void OnClick_Previous()
	{
		if(pivot > 1)
		{
			pivot--;			
			UpdatePanel();
		}
	}

	public void OnClick_Next()
	{
		if(pivot < m_VehiculePanels.Count -2)
		{
			pivot++;			
			UpdatePanel();
		}
	}
}
