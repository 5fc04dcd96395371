/*
 * Stores coin layouts as a menu-creatable asset. Each pattern is a list of rows of integer coin
 * entries plus a box spacing. A spawn timer and a look-ahead distance on x are shared by all
 * patterns.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenuAttribute(fileName = "CoinPatternData", menuName = "Data/Create Coin Pattern Data", order = 0)]
public class CoinPatternData : ScriptableObject
{
    [System.Serializable]
    public class Row
    {
        public List<int> m_Coin = new List<int>();
    }

    [System.Serializable]
    public class CoinPattern
    {
        public List<Row> m_CoinPosition = new List<Row>();
		public float mDistanceBetweenBox = 3.0f;
    }

    public List<CoinPattern> m_CoinPatternList = new List<CoinPattern>();

	public float mSpawn_Timer = 1.0f;
	public float mSpawn_Distance_X_Ahead = 20.0f;

}
