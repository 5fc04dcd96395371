/*
 * Describes everything the toy box offers, as a menu-creatable asset. Monkeys, vehicles and
 * power-ups are kept in three separate lists. They share one base record holding name and
 * description keys, a prefab, a cost, unlock and build flags, a picture, shop visibility and a
 * display order.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenuAttribute(fileName = "ToyBoxData", menuName = "Data/Create ToyBox Data", order = 0)]
public class ToyBoxData : ScriptableObject
{
    [System.Serializable]
    public class Data
    {
        [Enum(typeof(LocID))]
        public string m_Name = "NONE";
        [Enum(typeof(LocID))]
        public string m_Description;
        public GameObject m_Prefab;
        public int m_Cost;
        public bool m_UnlockedAtStart;
        public bool m_IncludeInBuild = true;
        public Sprite m_Picture;
        public bool m_InShop;
        public int m_ToyBoxOrder;
    }

    /// <summary>
    /// A monkey entry adds a model object to the shared fields.
    /// </summary>
    [System.Serializable]
    public class MonkeyData : Data
    {
        public GameObject m_Model;
    }

    [System.Serializable]
    public class VehiculeData : Data
    {
        public int m_Upgrade;
    }

    /// <summary>
    /// A power-up entry adds its type, an upgrade value and a collect text key.
    /// </summary>
    [System.Serializable]
    public class PowerupData : Data
    {
        public PowerupType m_Type;
        public int m_Upgrade;
        [Enum(typeof(LocID))]
        public string m_CollectText;
    }

    public List<MonkeyData> m_MonkeyDatas = new List<MonkeyData>();
    public List<VehiculeData> m_VehiculeDatas = new List<VehiculeData>();
    public List<PowerupData> m_PowerupDatas = new List<PowerupData>();
}
