/*
 * Shows m_NightAsset on the night level and m_DayAsset on every other level, swapping them on
 * Start and again whenever PoolOnStart is called.
 */
using UnityEngine;

public class DayNightAssetChanger : MonoBehaviour 
{
  public GameObject m_DayAsset;
  public GameObject m_NightAsset;

  private GameObject m_CurrentAsset;

  void Start()
  {
    m_CurrentAsset = m_DayAsset;
    ChangeAsset();
  }

  public void PoolOnStart()
  {
	ChangeAsset();
  }

  void ChangeAsset ()
  {
    GameObject changeTo = m_DayAsset;
    GameObject hideThis = m_NightAsset;

    if (Singleton< ProgressionManager>.Instance.m_CurrentLevel == (int)LevelID.Night)   // level1 night!
    {
      changeTo = m_NightAsset;
      hideThis = m_DayAsset;
    }

    // m_CurrentAsset starts as the day asset, so on a day level at Start nothing changes and both
    // objects keep their active states from the scene.
    if (changeTo != null && changeTo != m_CurrentAsset)
    {
      hideThis.SetActive(false);
      changeTo.SetActive(true);

      m_CurrentAsset = changeTo;
    }
  }
}
