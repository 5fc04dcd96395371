using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// A button that clicks when the pointer is released on it. The button being pressed is kept in
/// m_CurrentButton, so that a scroll helper can end a short drag as a click on it.
/// </summary>
public class EventButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public static EventButton m_CurrentButton;

    public UnityEvent m_OnClick = new UnityEvent();

    public void OnPointerDown(PointerEventData eventData)
    {
        m_CurrentButton = this;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (m_CurrentButton == this)
        {
            m_CurrentButton = null;
            if (!eventData.dragging)
            {
                m_OnClick.Invoke();
            }
        }
    }
}
