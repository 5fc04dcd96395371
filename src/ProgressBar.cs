/*
 * Sizes the middle image of a capped bar so that the caps plus the fill cover the given share of
 * the full width, taking the fill's width at Awake as its maximum.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProgressBar : MonoBehaviour 
{
	public Image m_StartImage;
	public Image m_FillImage;
	public Image m_EndImage;

	private float m_MaxFill;

	void Awake()
	{
		m_MaxFill = m_FillImage.rectTransform.rect.size.x;
	}

	public void SetProgress(float i_Progress)
	{
		float l_StartSize = m_StartImage.rectTransform.rect.size.x;
		float l_EndSize = m_EndImage.rectTransform.rect.size.x;
		
		//Width of the entire bar
		float l_TotalSize = l_StartSize + l_EndSize + m_MaxFill;

		// Size relative to i_Progress
		float l_RelativeSizeToProgress = l_TotalSize * i_Progress;

		// For example, caps of 10 each and a max fill of 80 give a total of 100. Progress 0.5
		// leaves 30 for the fill, and progress 0.15 gives -5, which is clamped to 0.
		float l_FillSize = l_RelativeSizeToProgress - l_StartSize - l_EndSize;

		//Lowest is 0
		l_FillSize = Mathf.Max(l_FillSize, 0);

        Vector2 l_NewSize = new Vector2(l_FillSize, m_FillImage.rectTransform.rect.size.y);
		m_FillImage.rectTransform.sizeDelta = l_NewSize;
	}
}
