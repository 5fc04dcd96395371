/*
 * Lists weighted patterns as a menu-creatable asset. Each pattern holds a list of world part IDs,
 * a new world part ID, a base weight and a per-stage added weight.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenuAttribute(fileName = "PatternData", menuName = "Data/Create Pattern Data", order = 0)]
public class PatternData : ScriptableObject
{
    [System.Serializable]
    public class Pattern
    {
        public List<int> m_WorldPart_ID = new List<int>();
		public int m_NewWorldPartID = 0;
        public int m_Weight = 1;
		public int m_StageAddedWeight = 0;
    } 

	public List<Pattern> m_Pattern = new List<Pattern>();
}
