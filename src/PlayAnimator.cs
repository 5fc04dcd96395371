/*
 * Fires Animator triggers for an in and an out transition on a list of entries. PlayIn and PlayOut
 * set the named trigger on every entry that has an Animator, the _Group variants only on entries
 * whose m_GroupNumber matches, and m_PlayOnEnable makes enabling the object call PlayIn.
 */
using UnityEngine;
using System.Collections.Generic;

/* Create stuff with animation. Assumes 2 triggers. In, out. */
public class PlayAnimator : MonoBehaviour 
{
	[System.Serializable]
	public class AnimInfo
	{
		public Animator m_Anim;
		
		[AnimatorParameter("m_Anim")]
		public string m_AnimIn;
		
		[AnimatorParameter("m_Anim")]
		public string m_AnimOut;
		
		public int m_GroupNumber;
	}
	
	public bool m_PlayOnEnable;
	
	private Transform m_Transform;
	
	
	public List<AnimInfo> m_Anims = new List<AnimInfo>();
	
	void Awake()
	{
		m_Transform = transform;
	}
	
	// Use this for initialization
	void OnEnable() 
	{
		if (m_PlayOnEnable)
		{
			PlayIn();
		}
	}
	
	public Vector3 position
	{
		get { return m_Transform.position; }
		set 
		{ 
			m_Transform.position = value; 
		}
	}

	public Quaternion rotation
	{
		get { return m_Transform.rotation; }
		set 
		{ 
			m_Transform.rotation = value; 
		}
	}

	// Options
	public void PlayIn()
	{
		foreach(AnimInfo ai in m_Anims)
		{
			if (ai.m_Anim == null)
				continue;
			
			// A trigger stays set until a transition consumes it, so calling PlayOut soon after
			// PlayIn can leave both pending at once.
			ai.m_Anim.SetTrigger(ai.m_AnimIn);
		}
	}
	
	public void PlayIn_Group(int i_Group)
	{
		foreach(AnimInfo ai in m_Anims)
		{
			if (ai.m_Anim == null)
				continue;
			
			if (ai.m_GroupNumber == i_Group)
			{
				ai.m_Anim.SetTrigger(ai.m_AnimIn);
			}
		}
	}
	
	public void PlayOut ()
	{
		foreach(AnimInfo ai in m_Anims)
		{
			if (ai.m_Anim == null)
				continue;
			
			ai.m_Anim.SetTrigger(ai.m_AnimOut);
		}
	}
	
	public void PlayOut_Group (int i_Group)
	{
		foreach(AnimInfo ai in m_Anims)
		{
			if (ai.m_Anim == null)
				continue;
			
			if (ai.m_GroupNumber == i_Group)
			{
				ai.m_Anim.SetTrigger(ai.m_AnimOut);
			}
		}
	}
}
