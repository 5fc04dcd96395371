/*
 * Menu-creatable asset that holds the day list of stage difficulty entries plus a test stage
 * index.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenuAttribute(fileName = "StageData", menuName = "Data/Create Stage Data", order = 0)]
public class StageData : ScriptableObject
{
    public List<DataManager.StageDifficulty> m_StageList = new List<DataManager.StageDifficulty>();
	public int mTestStage= 0;
}
