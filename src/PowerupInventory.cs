/*
 * Holds at most one Powerup per PowerupType and keeps the product of their speed multipliers.
 * AddPowerup(type) asks PowerupManager for the latest upgrade and either restarts the held
 * instance or takes a pooled one and registers it. Registering parents the powerup here,
 * multiplies the speed modifier and subscribes to OnEnd. Ending divides the multiplier back out
 * and empties the slot. Lookups index the dictionary directly, so they need Start to have seeded
 * the keys first.
 */
using System;
using System.Collections.Generic;
using RenneVan;
using UnityEngine;

public class PowerupInventory : MonoBehaviour
{
	public delegate void OnPowerupAddedEvent(Powerup i_Powerup);
	public GameObject m_Owner;
	public OnPowerupAddedEvent OnPowerupAdded;

	/// <summary>
	/// After Start, every PowerupType except None is a key. A null value means that type isn't
	/// held.
	/// </summary>
	Dictionary<PowerupType, Powerup> m_Powerups = new Dictionary<PowerupType, Powerup>();

	/// <summary>
	/// Product of the held multipliers: adding 1.5 then 2 gives 3, and ending the 1.5 one leaves 2.
	/// </summary>
	float m_SpeedModifier = 1f;

	void Start()
	{
		string[] powerups = Enum.GetNames(typeof(PowerupType));

		foreach (string powerup in powerups)
		{
			if (!powerup.Equals("None"))
			{
				PowerupType key = (PowerupType)Enum.Parse(typeof(PowerupType), powerup);
				m_Powerups[key] = null;
			}
		}
	}

	void Update()
	{
	}

	public Powerup GetPowerupByName(PowerupType i_Name)
	{
		return m_Powerups[i_Name];
	}

	public float GetSpeedModifier()
	{
		return m_SpeedModifier;
	}

	public Powerup AddPowerup(PowerupType i_PowerupType)
	{
		Powerup upgradedPowerup = PowerupManager.Instance.GetLatestUpgradePowerup(i_PowerupType);

		Powerup powerup = GetPowerupByName(i_PowerupType);

		// If the manager returns no upgrade, nothing is added, OnPowerupAdded isn't raised and
		// null comes back.
		if (upgradedPowerup)
		{
			Powerup newPowerup;

			if (powerup != null)
			{
				// A held instance is only restarted, not re-registered, so its multiplier isn't
				// applied a second time.
				powerup.Begin();
				newPowerup = powerup;
			}
			else
			{
				newPowerup = PoolManager.Instance.GetObjectForType(upgradedPowerup.name).GetComponent<Powerup>();
				AddPowerup(newPowerup);
			}

			if (OnPowerupAdded != null)
			{
				OnPowerupAdded(newPowerup);
			}

			return newPowerup;
		}
		else
		{
			return null;
		}
	}

	public void AddPowerup(Powerup i_Powerup)
	{
		m_SpeedModifier *= i_Powerup.m_SpeedMultiplier;
		i_Powerup.transform.SetParent(transform);
		i_Powerup.transform.localPosition = Vector2.zero;
		i_Powerup.transform.localRotation = Quaternion.identity;

		// Stored under the powerup's own m_UniqueName, replacing whatever that slot held.
		m_Powerups[i_Powerup.m_UniqueName] = i_Powerup;
		i_Powerup.OnEnd += OnPowerupEnd;
		i_Powerup.m_Owner = m_Owner;
		i_Powerup.Begin();
	}

	public bool IsPowerUpActive(PowerupType i_PowerupType)
	{
		bool isPowerUpActive = false;
		if(m_Powerups[i_PowerupType] != null)
		{
			isPowerUpActive = m_Powerups[i_PowerupType].Active;
		}

		return isPowerUpActive;
	}

	public void RemovePowerup(PowerupType i_PowerupType)
	{
		if (m_Powerups[i_PowerupType] != null)
		{
			m_Powerups[i_PowerupType].End();
		}
	}

	public void RemoveAllPowerup()
	{
		// Keys are copied because End can reach OnPowerupEnd, which writes into m_Powerups during
		// the loop.
		List<PowerupType> powerupsTypeToRemove = new List<PowerupType>(m_Powerups.Keys);

		foreach (PowerupType key in powerupsTypeToRemove)
		{
			if (m_Powerups[key] != null)
			{
				m_Powerups[key].End();
			}
		}
	}

	public void OnCrash()
	{
		List<PowerupType> powerupsTypeToRemove = new List<PowerupType>(m_Powerups.Keys);

		foreach (PowerupType key in powerupsTypeToRemove)
		{
			if (m_Powerups[key] != null)
			{
				// Only powerups flagged m_StopOnCrash end on a crash; the rest keep running.
				if (m_Powerups[key].m_StopOnCrash)
				{
					m_Powerups[key].End();
				}
			}
		}
	}

	void OnPowerupEnd(Powerup i_Powerup)
	{
		i_Powerup.OnEnd -= OnPowerupEnd;

		// Guards against dividing by zero when a multiplier is 0.
		if (i_Powerup.m_SpeedMultiplier != 0f)
		{
			m_SpeedModifier /= i_Powerup.m_SpeedMultiplier;
		}

		// Emptying the slot makes IsPowerUpActive false and makes the next AddPowerup take a fresh
		// pooled instance.
		m_Powerups[i_Powerup.m_UniqueName] = null;
	}

	public void OnRollback()
	{
		foreach (PowerupType type in m_Powerups.Keys)
		{
			Powerup powerup = m_Powerups[type];

			if (powerup != null)
			{
				// Hides each child and that child's own children. OnRollbackComplete reverses this
				// at the same two levels.
				for (int i = 0; i < powerup.transform.childCount; i++)
				{
					GameObject childPowerup = powerup.transform.GetChild(i).gameObject;
					for (int j = 0; j < childPowerup.transform.childCount; j++)
					{
						GameObject childObject = childPowerup.transform.GetChild(j).gameObject;
						childObject.SetActive(false);
					}
					childPowerup.SetActive(false);
				}
			}
		}
	}

	public void OnRollbackComplete()
	{
		foreach (PowerupType type in m_Powerups.Keys)
		{
			Powerup powerup = m_Powerups[type];

			if (powerup != null)
			{
				for (int i = 0; i < powerup.transform.childCount; i++)
				{
					GameObject childPowerup = powerup.transform.GetChild(i).gameObject;
					for (int j = 0; j < childPowerup.transform.childCount; j++)
					{
						GameObject childObject = childPowerup.transform.GetChild(j).gameObject;
						childObject.SetActive(true);
					}
					childPowerup.SetActive(true);
				}
			}
		}
	}
}
