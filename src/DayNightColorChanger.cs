/*
 * Tints every SpriteRenderer in m_Backgrounds with the night color on the night level, or the day
 * color otherwise, on Start and from PoolOnStart.
 */
using UnityEngine;

public class DayNightColorChanger : MonoBehaviour 
{
  public Color m_DayColor;
  public Color m_NightColor;

  public SpriteRenderer[] m_Backgrounds;

  private Color m_CurrentColor;

  void Start()
  {
    m_CurrentColor = m_DayColor;
    ChangeColor();
  }

  public void PoolOnStart()
  {
    ChangeColor();
  }

  void ChangeColor ()
  {
    Color colorToChangeTo = m_DayColor;
    if (Singleton<ProgressionManager>.Instance.m_CurrentLevel == (int)LevelID.Night)   // level1 night!
    {
      colorToChangeTo = m_NightColor;
    }

    // m_CurrentColor starts as the day color, so on a day level at Start the renderers keep the
    // colors they already have.
    if (m_CurrentColor != colorToChangeTo)
    {
      foreach (SpriteRenderer background in m_Backgrounds)
      {
        background.color = colorToChangeTo;
      }  

      m_CurrentColor = colorToChangeTo;
    }
  }
}
