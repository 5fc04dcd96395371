/*
 * Night counterpart of StageData, with the same stage difficulty list and test stage index.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenuAttribute(fileName = "StageDataNight", menuName = "Data/Create Stage Data Night", order = 0)]
public class StageDataNight : ScriptableObject
{
    public List<DataManager.StageDifficulty> m_StageList = new List<DataManager.StageDifficulty>();
	public int mTestStage= 0;
}
