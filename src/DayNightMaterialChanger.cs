/*
 * Puts m_NightMaterial on the night level, or m_DayMaterial otherwise, into the first material
 * slot of each renderer, on Start and from PoolOnStart.
 */
using UnityEngine;

public class DayNightMaterialChanger : MonoBehaviour 
{
  public Material m_DayMaterial;
  public Material m_NightMaterial;

  public Renderer[] m_Renderers;

  private Material m_CurrentMaterial;

  void Start()
  {
    m_CurrentMaterial = m_DayMaterial;
    ChangeMaterial();
  }

  public void PoolOnStart()
  {
	ChangeMaterial();
  }

	void ChangeMaterial ()
	{
    Material changeTo = m_DayMaterial;
    if (Singleton< ProgressionManager>.Instance.m_CurrentLevel == (int)LevelID.Night)   // level1 night!
    {
      changeTo = m_NightMaterial;
    }

    // Because m_CurrentMaterial starts as the day material, a day level at Start leaves the
    // renderers unchanged.
    if (changeTo != null && changeTo != m_CurrentMaterial)
    {
      foreach (Renderer rend in m_Renderers)
      {
        // Renderer.materials returns a copy of the array, so slot 0 is replaced in the copy and
        // the array is assigned back. Any other slots keep their materials.
        Material[] mats = rend.materials;
        mats[0] = changeTo;
        rend.materials = mats;
      }

      m_CurrentMaterial = changeTo;
    }
  }
}
