/*
 * Holds two editor-assigned object references, one for a chair and one for a fish.
 */
using UnityEngine;

public class ChairSpawner : MonoBehaviour
{
	public GameObject m_Chair;
	public GameObject m_Fish;
}
