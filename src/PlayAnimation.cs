/*
 * Drives legacy Animation components through an in, idle and out sequence. Each AnimInfo names one
 * Animation and its clips, set in the Inspector or filled by FeedClips. PlayIn starts every In
 * clip and, where an Idle clip exists, a coroutine that switches to it once the In clip ends;
 * PlayOut stops those coroutines before starting the Out clips. The _Group variants act only on
 * entries whose m_GroupNumber matches.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/* Create stuff with animation. Assumes 3 anims. In, looping, out. */
public class PlayAnimation : MonoBehaviour 
{
	[System.Serializable]
	public class AnimInfo
	{
		public Animation m_Anim;
		
		public AnimationClip m_AnimIn;
		public AnimationClip m_AnimIdle;
		public AnimationClip m_AnimOut;
		
		public int m_GroupNumber;
		
		/// <summary>
		/// Clips follow the component's state order: one state gives In only, two give In and Out,
		/// three or more give In, Idle and Out with extras ignored; with no states the clip fields
		/// keep their values.
		/// </summary>
		public void FeedClips(Animation i_Anim)
		{
			m_Anim = i_Anim;
			if (m_Anim != null)
			{
				List<AnimationClip> clipList = new List<AnimationClip>();
				foreach(AnimationState s in m_Anim)
				{
					clipList.Add(s.clip);
				}
				
				if (clipList.Count >= 1)
				{
					m_AnimIn = clipList[0];
					if (clipList.Count == 2)
					{
						m_AnimOut = clipList[1];
					}
					else if (clipList.Count >= 3)
					{
						m_AnimIdle = clipList[1];
						m_AnimOut = clipList[2];
					}
				}
			}
		}
	}
	
	public bool m_PlayOnEnable;
	
	private Transform m_Transform;
	
	
	public List<AnimInfo> m_Anims = new List<AnimInfo>();
	
	void Awake()
	{
		// The position and rotation properties read this cached transform, so they depend on Awake
		// having run.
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
			
			ai.m_Anim.Play(ai.m_AnimIn.name);
			if (ai.m_AnimIdle != null)
			{
				StartCoroutine(PlayIdle(ai));
			}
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
				// Only the In clip plays here; no idle coroutine is started for the group.
				ai.m_Anim.Play(ai.m_AnimIn.name);
			}
		}
	}
	
	public void PlayOut ()
	{
		// An idle still waiting on its In clip would replace the Out clip.
		StopAllCoroutines();
		foreach(AnimInfo ai in m_Anims)
		{
			if (ai.m_Anim == null)
				continue;
			
			if (ai.m_Anim != null)
			{
				ai.m_Anim.Play(ai.m_AnimOut.name);
			}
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
				if (ai.m_Anim != null)
				{
					ai.m_Anim.Play(ai.m_AnimOut.name);
				}
			}
		}
	}
	
	/// <summary>
	/// Waits one play-through of the In clip, e.g. a 1.5 s clip starts idle after 1.5 s, unless
	/// PlayOut comes first.
	/// </summary>
	IEnumerator PlayIdle(AnimInfo i_Info)
	{
		yield return new WaitForSeconds(i_Info.m_AnimIn.length);
		i_Info.m_Anim.Play(i_Info.m_AnimIdle.name);
	}
}
