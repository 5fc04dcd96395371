/*
 * Builds the shop list of powerups. LoadPanel walks the PowerupType enum, makes a PowerupPanel for
 * each type the PowerupManager puts in the shop, orders the panels and parents them here.
 * UpdatePanel has each panel reload its upgrade level and state. A purchase on any panel is passed
 * on as OnItemBought.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PowerupLayout : MonoBehaviour 
{
	public PowerupPanel m_PowerupPanelPrefab;
	public ToyboxTab m_Tab;

	public delegate void OnItemBoughtEvent();
	public OnItemBoughtEvent OnItemBought;

	private List<PowerupPanel> m_PowerupPanels = new List<PowerupPanel>();

	public void LoadPanel()
	{
		String[] l_PowerupList = Enum.GetNames(typeof(PowerupType));

		foreach (string l_PowerupName in l_PowerupList)
		{
			// The enum name "None" is skipped; every other name is parsed back to its value.
			if (l_PowerupName.Equals("None") == false)
			{
				PowerupType l_PowerType = (PowerupType)Enum.Parse(typeof(PowerupType), l_PowerupName);

				if (Singleton<PowerupManager>.Instance.IsPowerupInShop(l_PowerType) == true)
				{
					//Create panel
					PowerupPanel lo_Panel = Instantiate(m_PowerupPanelPrefab).GetComponent<PowerupPanel>();

					//Events
					lo_Panel.m_Type = l_PowerType;
					lo_Panel.OnBought += OnPowerupBought;
					
					m_PowerupPanels.Add(lo_Panel);
				}
			}
		}

		m_PowerupPanels.Sort(OrderPanels);

		foreach (PowerupPanel lo_Panel in m_PowerupPanels)
		{
			lo_Panel.transform.SetParent(this.transform);
			lo_Panel.transform.localScale = Vector3.one;
		}

		UpdatePanel();
	}

	private int OrderPanels(PowerupPanel a, PowerupPanel b)
	{
		// Panels are ordered by the toybox order of each type's first upgrade, not its current
		// one.
		ToyBoxData.PowerupData l_DataA = Singleton<PowerupManager>.Instance.GetUpgradeData(a.m_Type, 0);
		ToyBoxData.PowerupData l_DataB = Singleton<PowerupManager>.Instance.GetUpgradeData(b.m_Type, 0);

		if (l_DataA.m_ToyBoxOrder < l_DataB.m_ToyBoxOrder)
		{
			return -1;
		}
		else if (l_DataA.m_ToyBoxOrder > l_DataB.m_ToyBoxOrder)
		{
			return 1;
		}
		
		return 0;
	}

	private void OnPowerupBought(PowerupPanel i_Panel)
	{
		if (OnItemBought != null)
		{
			OnItemBought.Invoke();
		}
	}

	public void UpdatePanel()
	{
		foreach (PowerupPanel lo_Panel in m_PowerupPanels)
		{
			lo_Panel.Load(lo_Panel.m_Type);
		}
	}
}
