/*
 * Tracks, per powerup type, the current upgrade level and the highest level defined in the toy box
 * data, with -1 meaning none. Start fills the maximums, and Reset (through Init) sets current
 * levels to the start unlocks. The query and unlock methods index both dictionaries by type, so
 * those steps must have run first. Save data moves as int-keyed dictionaries through LoadProfile,
 * SaveProfile and TakeBestProfile.
 */
using UnityEngine;
using System.Collections.Generic;

public class PowerupManager : Singleton<PowerupManager> 
{
	/// <summary>
	/// Current level per type, filled by Init, LoadProfile or TakeBestProfile. Reading a type that
	/// none of these has set throws KeyNotFoundException.
	/// </summary>
	Dictionary<PowerupType,int> m_PowerupUpgrades = new Dictionary<PowerupType, int>();
	Dictionary<PowerupType,int> m_MaxPowerupUpgrades = new Dictionary<PowerupType, int>();

	// Use this for initialization
	void Start () 
	{
		// Every enum member except None starts at -1. A data entry typed None has no key and
		// throws below.
		string[] names = System.Enum.GetNames( typeof( PowerupType ) );

		foreach( string entry in names )
		{
			if( !entry.Equals("None") )
			{
                PowerupType type = (PowerupType)System.Enum.Parse(typeof(PowerupType), entry);
				m_MaxPowerupUpgrades[type] = -1;
			}
		}

		List< ToyBoxData.PowerupData > upgrades = Singleton<DataManager>.Instance.ToyBoxData.m_PowerupDatas;

		for( int i = 0; i < upgrades.Count; ++i )
		{
			ToyBoxData.PowerupData upgrade = upgrades[i];

			// Keeps the highest m_Upgrade per type across all entries, including entries not in
			// the build. Entries 0, 2 and 1 give 2.
			if( upgrade.m_Upgrade > m_MaxPowerupUpgrades[upgrade.m_Type] )
			{
				m_MaxPowerupUpgrades[upgrade.m_Type] = upgrade.m_Upgrade;
			}
		}
	}

	void Init()
	{
		string[] names = System.Enum.GetNames( typeof( PowerupType ) );

		foreach( string entry in names )
		{
			if( !entry.Equals("None") )
			{
                PowerupType type = (PowerupType)System.Enum.Parse(typeof(PowerupType), entry);
				m_PowerupUpgrades[type] = -1;
			}
		}

		UnlockAtStart();
	}

	void UnlockAtStart()
	{
		List< ToyBoxData.PowerupData > upgrades = Singleton<DataManager>.Instance.ToyBoxData.m_PowerupDatas;
		
		for( int i = 0; i < upgrades.Count; ++i )
		{
			ToyBoxData.PowerupData upgrade = upgrades[i];
			
			// An entry raises the start level only if it is unlocked at start, in the build and
			// higher than the level already set.
			if( upgrade.m_UnlockedAtStart && upgrade.m_Upgrade > m_PowerupUpgrades[upgrade.m_Type] && upgrade.m_IncludeInBuild )
			{
				m_PowerupUpgrades[upgrade.m_Type] = upgrade.m_Upgrade;
			}
		}
	}

	public ToyBoxData.PowerupData GetLatestUpgradeData(PowerupType i_Type)
	{
		int upgrade = m_PowerupUpgrades[i_Type];
		return GetUpgradeData(i_Type, upgrade);
	}

	/// <summary>
	/// Linear search for the first entry matching both type and level. Returns null when none
	/// matches, which includes level -1 unless the data defines it.
	/// </summary>
	public ToyBoxData.PowerupData GetUpgradeData(PowerupType i_Type, int i_Upgrade)
	{
		List< ToyBoxData.PowerupData > upgrades = Singleton<DataManager>.Instance.ToyBoxData.m_PowerupDatas;
		
		for( int i = 0; i < upgrades.Count; ++i )
		{
			ToyBoxData.PowerupData upgrade = upgrades[i];
			
			if( upgrade.m_Type == i_Type && upgrade.m_Upgrade == i_Upgrade)
			{
				return upgrade;
			}
		}
		return null;
	}

	public Powerup GetLatestUpgradePowerup(PowerupType i_Type)
	{
		int upgrade = m_PowerupUpgrades[i_Type];
		ToyBoxData.PowerupData upgradeData = GetUpgradeData(i_Type, upgrade);
		return upgradeData != null ? upgradeData.m_Prefab.GetComponent<Powerup>() : null;
	}

	public int GetMaxUpgradeIndex(PowerupType i_Type)
	{
		return m_MaxPowerupUpgrades[i_Type];
	}

	public ToyBoxData.PowerupData GetMaxUpgrade (PowerupType i_Type)
	{
		return this.GetUpgradeData( i_Type, m_MaxPowerupUpgrades[i_Type]  );
	}

	public int GetLatestUpgradePowerupIndex(PowerupType i_Type)
	{
		return m_PowerupUpgrades[i_Type];
	}

	/// <summary>
	/// Raises the level by one, capped at the maximum. Current 1 with max 3 becomes 2; at 3 nothing
	/// changes.
	/// </summary>
	public void UnlockNextPowerup(PowerupType i_Type)
	{
		if( m_PowerupUpgrades[i_Type] < m_MaxPowerupUpgrades[i_Type] )
		{
			m_PowerupUpgrades[i_Type]++;
		}
	}

	/// <summary>
	/// Returns false if any entry of the type is out of the shop. A type with no entries counts as
	/// in the shop.
	/// </summary>
	public bool IsPowerupInShop( PowerupType i_Type )
	{
		List< ToyBoxData.PowerupData > upgrades = Singleton<DataManager>.Instance.ToyBoxData.m_PowerupDatas;
		
		for( int i = 0; i < upgrades.Count; ++i )
		{
			ToyBoxData.PowerupData upgrade = upgrades[i];
			
			if( upgrade.m_Type == i_Type )
			{
				if(!upgrade.m_InShop)
					return false;
			}
		}
		return true;
	}

	public bool AreAllUnlocked()
	{
        string[] names = System.Enum.GetNames(typeof(PowerupType));

        foreach (string entry in names)
        {
            if (!entry.Equals("None"))
            {
                PowerupType type = (PowerupType)System.Enum.Parse(typeof(PowerupType), entry);
                // Every type must sit exactly at its maximum, so a type with no data (max -1)
                // still at -1 passes.
                if (m_MaxPowerupUpgrades[type] != m_PowerupUpgrades[type])
                {
                    return false;
                }
            }
        }

        return true;
	}

	public void Reset()
	{
		Init();
	}

    /// <summary>
    /// Loads the old save into the current levels, then lets any higher new value replace it. Old
    /// {1: 2} with new {1: 4} gives 4, and new {1: 1} keeps 2. The result holds the old values plus
    /// the raised ones. A new key unknown to both the old save and the current levels throws on
    /// lookup.
    /// </summary>
    public Dictionary<int, int> TakeBestProfile(Dictionary<int, int> OldSaveInfo, Dictionary<int, int> NewSaveInfo)
    {
        Dictionary<int, int> returnDic = new Dictionary<int, int>();

        foreach (int oldKey in OldSaveInfo.Keys)
        {
            PowerupType type = (PowerupType)oldKey;
            m_PowerupUpgrades[type] = OldSaveInfo[oldKey];

            returnDic[oldKey] = OldSaveInfo[oldKey];
        }
           
        foreach (int newKey in NewSaveInfo.Keys)
        {
            PowerupType type = (PowerupType)newKey;

            if (NewSaveInfo[newKey] > m_PowerupUpgrades[type])
            {
                m_PowerupUpgrades[type] = NewSaveInfo[newKey];
                returnDic[newKey] = NewSaveInfo[newKey];
            }
        }

        return returnDic;
    }

    /// <summary>
    /// Overwrites only the types present in the save; the others keep their level.
    /// </summary>
    public void LoadProfile(Dictionary<int, int> saveInfo)
    {
        foreach (int key in saveInfo.Keys)
        {
            PowerupType type = (PowerupType)key;
            m_PowerupUpgrades[type] = saveInfo[key];
        }
    }

    public Dictionary<int, int> SaveProfile()
    {
        Dictionary<int, int> saveInfo = new Dictionary<int, int>();

        foreach (PowerupType key in m_PowerupUpgrades.Keys)
        {
            // Types are stored by their int value, the same keys LoadProfile casts back.
            saveInfo[(int)key] = m_PowerupUpgrades[key];
        }

        return saveInfo;
    }
}
