/*
 * Seats monkeys in order into the listed seat objects and removes them last-in, first-out. Add
 * parents the next monkey at the free seat's origin. RemoveLastMonkey detaches the monkey in the
 * most recently filled seat. Start hides each seat's Preview child.
 */
using UnityEngine;

public class MonkeySeat : MonoBehaviour
{
    private int m_CurrentSeat = 0;
    public System.Collections.Generic.List<GameObject> m_Seats = new System.Collections.Generic.List<GameObject>();

    private void Start()
    {
        for (int i = 0; i < m_Seats.Count; i++)
        {
            m_Seats[i].transform.FindChild("Preview").gameObject.SetActive(false);
        }
    }

    public void Add(Monkey i_Monkey)
    {
        // Once every seat is taken, further monkeys are ignored and stay where they are.
        if (m_CurrentSeat < m_Seats.Count)
        {
            i_Monkey.transform.SetParent(m_Seats[m_CurrentSeat].transform);
            i_Monkey.transform.localPosition = Vector3.zero;
            m_CurrentSeat++;
        }
    }

    public void RemoveLastMonkey()
    {
        if (m_CurrentSeat > 0)
        {
            m_CurrentSeat--;
            m_Seats[m_CurrentSeat].GetComponentInChildren<Monkey>().transform.SetParent(null);
        }
    }
}
