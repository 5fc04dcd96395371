/*
 * Builds the shop list of monkeys. LoadPanel makes one MonkeyPanel per monkey marked as in the
 * shop, sorts the panels by toybox order and parents them under this object. It then calls
 * UpdatePanel, which sets each panel to bought, available or unavailable from the player's unlocks
 * and coins. A purchase on any panel is passed on through OnItemBought, which carries no panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MonkeyLayout : MonoBehaviour
{
	public MonkeyPanel m_MonkeyPanelPrefab;
	public ToyboxTab m_Tab;

	public delegate void OnItemBoughtEvent();
	public OnItemBoughtEvent OnItemBought;

	private List<MonkeyPanel> m_MonkeyPanels = new List<MonkeyPanel>();

	public void LoadPanel()
	{
		List<ToyBoxData.MonkeyData> l_Monkeys = Singleton<DataManager>.Instance.ToyBoxData.m_MonkeyDatas;

		foreach (ToyBoxData.MonkeyData l_MonkeyData in l_Monkeys)
		{
			if (l_MonkeyData.m_InShop == true)
			{
				//Create panel
				MonkeyPanel lo_Panel = Instantiate(m_MonkeyPanelPrefab).GetComponent<MonkeyPanel>();

				//Data
				lo_Panel.m_Title.text = Singleton<LocalizationManager>.Instance.GetString(l_MonkeyData.m_Name);

				foreach(TMPro.TextMeshProUGUI lo_Text in lo_Panel.m_CostLabel)
				{
					string l_Cost = l_MonkeyData.m_Cost.ToString();
					// A cost of 0 shows the localized free label instead of "0".
					if (l_MonkeyData.m_Cost == 0)
						l_Cost = Singleton<LocalizationManager>.Instance.GetString(LocID.id_Toybox_Price_Free);
					lo_Text.text = l_Cost;
				}

				// The model is spawned under the panel's visual holder, and its local transform is
				// reset so it sits at the holder's origin at unit scale.
				GameObject lo_MonkeyModel = Instantiate(l_MonkeyData.m_Model, lo_Panel.m_MonkeyModelVisual.transform);
				lo_MonkeyModel.transform.localScale = Vector3.one;
				lo_MonkeyModel.transform.localPosition = Vector3.zero;
				lo_MonkeyModel.transform.localRotation = Quaternion.identity;

				lo_Panel.m_Data = l_MonkeyData;
				lo_Panel.OnBought += OnMonkeyBought;

				m_MonkeyPanels.Add(lo_Panel);
			}
		}

		// List.Sort is not stable, so monkeys sharing the same m_ToyBoxOrder can come out in
		// either order.
		m_MonkeyPanels.Sort(OrderPanels);

        foreach (MonkeyPanel lo_Panel in m_MonkeyPanels)
        {
            // Scale is reset to one after reparenting, as every spawned model was.
            lo_Panel.transform.SetParent(this.transform);
            lo_Panel.transform.localScale = Vector3.one;
        }

        UpdatePanel();
	}

	public void StartTuto()
	{
		for (int i = 0; i < m_MonkeyPanels.Count; i++)
		{
			m_MonkeyPanels[i].StartTuto();
		}
	}

	private int OrderPanels(MonkeyPanel a, MonkeyPanel b)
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

	private void OnMonkeyBought(MonkeyPanel i_Panel)
	{
		if (OnItemBought != null)
		{
			OnItemBought.Invoke();
		}
	}

	public void UpdatePanel()
	{
		int l_PlayerCoins = Singleton<ProfileManager>.Instance.CurrentProfile.m_Coins;

		foreach (MonkeyPanel lo_Panel in m_MonkeyPanels)
		{
			Monkey lo_Monkey = lo_Panel.m_Data.m_Prefab.GetComponent<Monkey>();

			// Unlock is tested first, so an owned monkey shows as bought whatever its cost.
			// Otherwise it is available once coins reach the cost, for example 300 coins against a
			// cost of 300.
			if (Singleton<MonkeyManager>.Instance.IsMonkeyUnlocked(lo_Monkey.m_UniqueID) == true)
			{
				lo_Panel.SetState(MonkeyPanel.BOUGHT);
			}
			else if (l_PlayerCoins >= lo_Panel.m_Data.m_Cost)
			{
				lo_Panel.SetState(MonkeyPanel.AVAILABLE);
			}
			else
			{
				lo_Panel.SetState(MonkeyPanel.UNAVAILABLE);
			}
		}
	}
}
