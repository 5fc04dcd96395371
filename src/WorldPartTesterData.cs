/*
 * Menu-creatable asset holding a test stage number and a list of stage indices for testing world
 * parts.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenuAttribute(fileName = "WorldPartTesterData", menuName = "Data/Create World Part Tester Data", order = 0)]
public class WorldPartTesterData : ScriptableObject
{
    public int m_TestStageNum = 0;
    public List<int> m_TestStageList = new List<int>();
}
