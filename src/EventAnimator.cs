/*
 * Pushes preset values into Animator parameters. A root instance applies its m_FirstAnimator entry
 * when enabled or when PoolOnStart runs, while PlayAnimator(id) applies listed entries by ID.
 * Awake can hide child renderers and clears m_FirstAnimator on non-root instances.
 */
using UnityEngine;
using System.Collections.Generic;

/* Event animation stuff
 * 
 * Sets animator parameters when enabled or started from a pool.
 * 
 */

public class EventAnimator : MonoBehaviour 
{
	/// <summary>
	/// One parameter write; only the value field matching m_ParameterType is read, and a Trigger
	/// reads none.
	/// </summary>
	[System.Serializable]
	public class AnimatorData
	{
		public int m_DataID;
		public Animator m_Animator;
		
		public string m_Parameter;
		public AnimatorControllerParameterType m_ParameterType;
		
		public float m_FloatValue;
		public int m_IntValue;
		public bool m_BoolValue;
	}
	
	
	public bool m_HideChildrenRendererAtStart;
	
	public bool m_Root = false; // Root animation notifier
	
	
	public AnimatorData m_FirstAnimator;
	
	public List<AnimatorData> m_Animators = new List<AnimatorData>(); 
	
	
	
	
	
	
	void Awake()
	{
		if (m_HideChildrenRendererAtStart)
		{
			// Find children renderers
			Renderer[] rendererFound = GetComponentsInChildren<Renderer>();
			// GetComponentsInChildren also returns a renderer on this object itself, so it is
			// hidden too.
			foreach(Renderer r in rendererFound)
			{
				r.enabled = false;
			}
		}
		
		if (!m_Root)
		{
			m_FirstAnimator = null;
		}
	}
	
	// Use this for initialization
	void OnEnable() 
	{
		// m_Root is tested first, so the m_FirstAnimator nulled in Awake is never read on non-root
		// objects.
		if (m_Root && m_FirstAnimator.m_Animator != null)
		{
			PlaySubAnimator(m_FirstAnimator);
		}
	}
	
	void PoolOnStart()
	{
		if (m_Root && m_FirstAnimator.m_Animator != null)
		{
			PlaySubAnimator(m_FirstAnimator);
		}
	}
	
	void PlayAnimator(int i_ID)
	{
		// IDs need not be unique: every entry with the matching ID is applied in list order, and
		// an unmatched ID does nothing.
		foreach(AnimatorData data in m_Animators)
		{
			if (data.m_DataID == i_ID)
			{
				PlaySubAnimator(data);
			}
		}
	}
	
	void PlaySubAnimator(AnimatorData i_Data)
	{
		// A null or empty parameter name skips the entry.
		if (!string.IsNullOrEmpty(i_Data.m_Parameter))
		{
			switch(i_Data.m_ParameterType)
			{
			case AnimatorControllerParameterType.Float:
				i_Data.m_Animator.SetFloat(i_Data.m_Parameter, i_Data.m_FloatValue);
				break;
				
			case AnimatorControllerParameterType.Int:
				i_Data.m_Animator.SetInteger(i_Data.m_Parameter, i_Data.m_IntValue);
				break;
				
			case AnimatorControllerParameterType.Bool:
				i_Data.m_Animator.SetBool(i_Data.m_Parameter, i_Data.m_BoolValue);
				break;
				
			case AnimatorControllerParameterType.Trigger:
				i_Data.m_Animator.SetTrigger(i_Data.m_Parameter);
				break;
			}
		}
	}
}
