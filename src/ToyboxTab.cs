/*
 * Sets a tab's look: CLOSE hides the selector and the open text and shows the close text; any
 * other value does the reverse.
 */
using UnityEngine;

public class ToyboxTab : MonoBehaviour
{
	public GameObject m_Selector;
	public GameObject m_OpenText;
	public GameObject m_CloseText;

	public static int CLOSE = 0;
	public static int OPEN = 1;

	public void SetState(int i_State)
	{
		bool l_OpenState = true;

		if (i_State == CLOSE)
			l_OpenState = false;

		m_Selector.SetActive(l_OpenState);
		m_OpenText.SetActive(l_OpenState);
		m_CloseText.SetActive(!l_OpenState);
	}
}
