/*
 * Tracks the highest unlocked upgrade level per vehicle type, with -1 meaning none. The unlock and
 * query methods read or write only the Default entry. Start scans the vehicle data for the top
 * upgrade level, which caps unlocks. Reset rebuilds the table through Init, and the profile
 * methods convert it to and from an int-keyed dictionary. Methods reading Default need Init or a
 * loaded profile to have added that key first, since the dictionary indexer throws for a missing
 * key.
 */
using UnityEngine;
using System.Collections.Generic;

public class VehiculeManager : Singleton<VehiculeManager>
{
    Dictionary<VehiculeType,int> m_VehiculeUpgrades =new Dictionary<VehiculeType, int>();
	int m_MaxUpgrade = -1;

    [Header("FX")]
    public GameObject m_CollectPassengerFX;
    public GameObject m_LosePassengerFX;

    void Start ()
    {
		List<ToyBoxData.VehiculeData> vehicules = DataManager.Instance.ToyBoxData.m_VehiculeDatas;
		for ( int i = 0; i < vehicules.Count; ++i ) {
			ToyBoxData.VehiculeData vData = vehicules[i];
			if (vData.m_Upgrade > m_MaxUpgrade)
				m_MaxUpgrade = vData.m_Upgrade;
		}
	}

	void Init()
	{
		foreach ( string type in System.Enum.GetNames( typeof(VehiculeType) ) ) {
            if (type.Equals("None"))
                continue;
            VehiculeType t = (VehiculeType)System.Enum.Parse(typeof(VehiculeType), type);
            m_VehiculeUpgrades[t] = -1;
        }

        UnlockAtStart();
    }

	void UnlockAtStart()
	{
		List<ToyBoxData.VehiculeData> vehicules = DataManager.Instance.ToyBoxData.m_VehiculeDatas;
		for ( int i = 0; i < vehicules.Count; ++i ) {
			ToyBoxData.VehiculeData vData = vehicules[i];
			// Only entries that are both unlocked at start and included count, and the highest
			// wins, e.g. such entries at 0 and 2 leave Default at 2.
			if (vData.m_UnlockedAtStart && (vData.m_Upgrade > m_VehiculeUpgrades[VehiculeType.Default]) && vData.m_IncludeInBuild)
				m_VehiculeUpgrades[VehiculeType.Default] = vData.m_Upgrade;
		}
    }

	public Vehicule GetVehicule(int i_Upgrade)
	{
		List<ToyBoxData.VehiculeData> vehicules = DataManager.Instance.ToyBoxData.m_VehiculeDatas;
		for (int i = 0; i < vehicules.Count; ++i) {
			ToyBoxData.VehiculeData vData = vehicules[i];
			// The first data entry with a matching upgrade is used. With no match, such as -1, it
			// returns null.
			if (vData.m_Upgrade == i_Upgrade)
				return vData.m_Prefab.GetComponent<Vehicule>();
		}
		return null;
	}

	public Vehicule GetLatestUpgradeVehicule()
    {
		return GetVehicule(m_VehiculeUpgrades[VehiculeType.Default]);
    }
    
    public int GetLastestUpgradeVehiculeIndex()
    {
        return m_VehiculeUpgrades[VehiculeType.Default];
    }

	public bool IsVehiculeUnlocked(int upgrade)
	{
		// Levels at or below the current one count as unlocked, e.g. current 2 covers 0, 1 and 2.
		if (upgrade <= m_VehiculeUpgrades[VehiculeType.Default])
			return true;
		return false;
	}

	public void UnlockNextVehicule()
	{
		UnlockVehicule(m_VehiculeUpgrades[VehiculeType.Default] + 1);
    }

    public void UnlockVehicule(int i_Upgrade)
	{
		// Only raises the level, and never beyond m_MaxUpgrade. With current 2 and max 4, requests
		// for 1 and 5 are ignored, while a request for 4 jumps straight there.
		if (i_Upgrade > m_VehiculeUpgrades[VehiculeType.Default] && i_Upgrade <= m_MaxUpgrade)
			m_VehiculeUpgrades[VehiculeType.Default] = i_Upgrade;
    }
	
	public bool AreAllVehiculeUnlocked()
	{
		if ( m_VehiculeUpgrades[VehiculeType.Default] == m_MaxUpgrade )
			return true;
		return false;
    }
    
    public void Reset()
	{
		Init();
    }

	/// <summary>
	/// The higher level of the two saves wins. Example: old 2 and new 3 gives 3, old 2 and new -1
	/// keeps 2.
	/// </summary>
	public Dictionary<int, int> TakeBestProfile( Dictionary<int, int> OldSaveInfo, Dictionary<int, int> NewSaveInfo )
	{
		Dictionary<int, int> bestSaveInfo = new Dictionary<int, int>();
		foreach ( int i in OldSaveInfo.Keys ) {
			// Both loops also overwrite the live table, so it ends holding the merged value for
			// every key seen. A key only in the new save is compared with whatever the table
			// already holds for that type.
			m_VehiculeUpgrades[(VehiculeType)i] = OldSaveInfo[i];
			bestSaveInfo[i] = OldSaveInfo[i];
		}

		foreach ( int i in NewSaveInfo.Keys ) {
			if(NewSaveInfo[i] > m_VehiculeUpgrades[(VehiculeType)i])
            {
				m_VehiculeUpgrades[(VehiculeType)i] = NewSaveInfo[i];
				bestSaveInfo[i] = NewSaveInfo[i];
            }
        }
        return bestSaveInfo;
    }

    public void LoadProfile(Dictionary<int, int> saveInfo)
    {
        // Only keys present in the save are overwritten; other types keep their current values.
        foreach (int i in saveInfo.Keys)
        {
            m_VehiculeUpgrades[(VehiculeType)i] = saveInfo[i];
        }
    }
    
    public Dictionary<int, int> SaveProfile()
    {
        Dictionary<int, int> result = new Dictionary<int, int>();
        foreach (VehiculeType type in m_VehiculeUpgrades.Keys)
        {
            result[(int)type] = m_VehiculeUpgrades[type];
        }
        return result;
    }
}
