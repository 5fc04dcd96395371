/*
 * Turns a short drag into a click. When a drag ends less than m_MaxDistance pixels from where it
 * began, it clears the dragging flag and forwards a pointer-up to EventButton.m_CurrentButton.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ButtonScrollHelper : MonoBehaviour, IBeginDragHandler, IEndDragHandler
{
	private Vector2 m_StartPos = Vector2.zero;
	public float m_MaxDistance = 150.0f;

	public void OnBeginDrag (PointerEventData eventData)
	{
		m_StartPos = eventData.position;
	}

	public void OnEndDrag (PointerEventData eventData)
	{
		if ( (m_StartPos - eventData.position).magnitude < m_MaxDistance )
		{
			eventData.dragging = false;

			if ( EventButton.m_CurrentButton != null )
			{
				EventButton.m_CurrentButton.OnPointerUp(eventData);
			}
		}
	}
}
