using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A button that remembers which one is being pressed.
/// </summary>
public class EventButton : MonoBehaviour
{
    public static EventButton m_CurrentButton;

    public void OnPointerUp(PointerEventData eventData)
    {
        throw new System.NotImplementedException();
    }
}
