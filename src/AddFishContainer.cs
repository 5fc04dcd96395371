/*
 * A selectable list entry. SelectProfile first passes itself to the OnSelect listener, if there is
 * one, and then shows the chosen background. Unselect hides that background.
 */
using UnityEngine;
using UnityEngine.UI;


public class AddFishContainer : MonoBehaviour 
{
	public delegate void OnSelectEvent(AddFishContainer i_Selected);

	public GameObject m_ChosenBackground;
	public GameObject m_Icon;

	public OnSelectEvent OnSelect;

	public int m_Index = -1;

	void Start () 
	{   
	}
	
	void Update () 
	{
	}

	public void SelectProfile()
	{
		if(OnSelect != null)
		{
			OnSelect.Invoke(this);
		}

		m_ChosenBackground.SetActive(true);
	}

	public void Unselect()
	{
		 m_ChosenBackground.SetActive(false);
	}
}
