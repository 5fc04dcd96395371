/*
 * Tracks which MonkeyType values are unlocked, as a 0 or 1 flag per type. Reset runs Init, which
 * sets every enum name except "None" to 0 and then sets 1 for toy-box entries marked both unlocked
 * at start and included in the build. Profile methods load, save and merge these flags as
 * int-keyed dictionaries. IsMonkeyUnlocked indexes the dictionary directly, so the type must
 * already be present.
 */
using UnityEngine;
using System.Collections.Generic;

public class MonkeyManager : Singleton<MonkeyManager>
{

	private Dictionary<MonkeyType, int> m_MonkeysUnlocked = new Dictionary<MonkeyType, int>();

	private void Init()
	{
		string[] _AllMonkeyTypes = System.Enum.GetNames(typeof(MonkeyType));

		foreach (string monkeyName in _AllMonkeyTypes)
		{
			// Names are parsed back to values, so "None" is the only name skipped.
			if (monkeyName.Equals("None"))
			{
				continue;
			}
			else
			{
				MonkeyType _MonkeyEnum = (MonkeyType)System.Enum.Parse(typeof(MonkeyType), monkeyName); 
				m_MonkeysUnlocked[_MonkeyEnum] = 0;
			}
		}

		UnlockAtStart();


	}

	private void UnlockAtStart()
	{
		List<ToyBoxData.MonkeyData> _Monkeys = DataManager.Instance.ToyBoxData.m_MonkeyDatas;

		for (int i = 0; i < _Monkeys.Count; ++i)
		{
			ToyBoxData.MonkeyData _Monkey = _Monkeys[i];

			// The type comes from the prefab's Monkey component, not from its position in the
			// list.
			MonkeyType _MonkeyEnum = _Monkey.m_Prefab.GetComponent<Monkey>().m_UniqueID;

			if (_Monkey.m_UnlockedAtStart && _Monkey.m_IncludeInBuild)
			{
				m_MonkeysUnlocked[_MonkeyEnum] = 1;
			}
		}
	}


	public bool IsMonkeyUnlocked(MonkeyType i_Type)
	{
		// Any stored value other than 1 counts as locked.
		if (m_MonkeysUnlocked[i_Type] == 1)
		{
			return true;
		}

		return false;
	}

	public void Unlock(MonkeyType i_Type)
	{
		m_MonkeysUnlocked[i_Type] = 1;
	}

	public List<MonkeyType> GetUnlockedMonkeys()
	{
		List<MonkeyType> _Monkeys = new List<MonkeyType>();

		foreach (MonkeyType _MonkeyType in m_MonkeysUnlocked.Keys)
		{
			if (m_MonkeysUnlocked[_MonkeyType] == 1)
			{
				_Monkeys.Add(_MonkeyType);
			}
		}

		return _Monkeys;
	}

	public ToyBoxData.MonkeyData GetMonkeyData(MonkeyType i_Type)
	{
		List<ToyBoxData.MonkeyData> _Monkeys = DataManager.Instance.ToyBoxData.m_MonkeyDatas;

		for (int i = 0; i < _Monkeys.Count; ++i)
		{
			MonkeyType _Type = _Monkeys[i].m_Prefab.GetComponent<Monkey>().m_UniqueID;
			if (_Type == i_Type)
			{
				return _Monkeys[i];
			}
		}

		return null;
	}

	/// <summary>
	/// Returns true when the dictionary is empty.
	/// </summary>
	public bool AreAllMonkeysUnlocked()
	{
		foreach (MonkeyType _MonkeyType in m_MonkeysUnlocked.Keys)
		{
			if (m_MonkeysUnlocked[_MonkeyType] == 0)
			{
				return false;
			}
		}

		return true;
	}

	public void Reset()
	{
		Init();
	}

	/// <summary>
	/// Old values are applied first. A new value is taken only where the current flag is 0 at that
	/// point. Example: old {3:1} and new {3:0} keep 1; old {3:0} and new {3:1} give 1. A key found
	/// only in the new profile whose flag is already 1 is left out of the result.
	/// </summary>
	public Dictionary<int, int> TakeBestProfile(Dictionary<int, int> OldSaveInfo, Dictionary<int, int> NewSaveInfo)
	{
		Dictionary<int, int> _BestSaveData = new Dictionary<int, int>();

		foreach (int monkeyIndex in OldSaveInfo.Keys)
		{
			MonkeyType _MonkeyType = (MonkeyType)monkeyIndex;
			m_MonkeysUnlocked[_MonkeyType] = OldSaveInfo[monkeyIndex];
			_BestSaveData[monkeyIndex] = OldSaveInfo[monkeyIndex];
		}

		foreach (int monkeyIndex in NewSaveInfo.Keys)
		{
			MonkeyType _MonkeyType = (MonkeyType)monkeyIndex;

			if (m_MonkeysUnlocked[_MonkeyType] == 0)
			{
				m_MonkeysUnlocked[_MonkeyType] = NewSaveInfo[monkeyIndex];
				_BestSaveData[monkeyIndex] = NewSaveInfo[monkeyIndex];
			}
		}

		return _BestSaveData;
	}

	/// <summary>
	/// Overwrites only the types listed in the save; all other flags keep their values.
	/// </summary>
	public void LoadProfile(Dictionary<int, int> saveInfo)
	{
		foreach (int monkeyIndex in saveInfo.Keys)
		{
			MonkeyType _MonkeyType = (MonkeyType)monkeyIndex;
			m_MonkeysUnlocked[_MonkeyType] = saveInfo[monkeyIndex];
		}
	}

	public Dictionary<int, int> SaveProfile()
	{
		Dictionary<int, int> _SaveData = new Dictionary<int, int>();

		foreach (MonkeyType monkeyType in m_MonkeysUnlocked.Keys)
		{
		
			// Enum values are stored as ints, matching the casts in LoadProfile and
			// TakeBestProfile.
			_SaveData[(int)monkeyType] = m_MonkeysUnlocked[monkeyType];
		}

		return _SaveData;
	}


}
