/*
 * Keeps a rolling strip of parallax pieces around a target, normally the player. Each LateUpdate
 * outside pause removes the oldest piece once it falls far behind and spawns a new one when the
 * last piece gets close ahead. New pieces come from the pool by a numbered key and are snapped
 * onto the ground after a short delay. RollBack, registered with GameManager in Start, shifts
 * every piece. m_ParalaxList must hold at least one piece, since spawning reads its last entry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DRAVATRO_LayerWindow;
using UnityEngine;

public class ParalaxStage : MonoBehaviour
{
	public float DistanceSpawn
	{
		get
		{
			return this.m_DistanceSpawn;
		}
	}

	public void Awake()
	{
		this.m_Zposition = this.m_PrefabHolder.position.z;
		for (int i = 0; i < this.m_ParalaxList.Count; i++)
		{
			base.StartCoroutine(this.WaitPartAdded(this.m_ParalaxList[i].gameObject));
		}
	}

	public void Start()
	{
		if (this.m_Player == null)
		{
			this.m_Player = Singleton<GameManager>.Instance.m_Player;
		}
		this.m_Target = this.m_Player.m_Transform;
		Singleton<GameManager>.Instance.AddCallback(this.RollBack);
	}

	public void LateUpdate()
	{
		if (!Singleton<GameManager>.Instance.GamePaused)
		{
			this.CheckParalaxPart();
		}
	}

	public void CheckParalaxPart()
	{
		// A piece is dropped only while another remains, once the target is more than twice
		// m_DistanceSpawn past it; with the default 70 that is 140 units.
		if (this.m_ParalaxList.Count > 1 && this.m_Target.position.x - this.m_ParalaxList[0].transform.position.x > this.m_DistanceSpawn * 2f)
		{
			GameObject oldest = this.m_ParalaxList[0].gameObject;
			this.m_ParalaxList.Remove(this.m_ParalaxList[0]);
			if (this.m_FirstParalax != null && oldest == this.m_FirstParalax.gameObject)
			{
				UnityEngine.Object.Destroy(oldest);
			}
			else
			{
				Singleton<PoolManager>.Instance.PoolObject(oldest);
			}
		}
		// Adding m_XOffset counts distance already skipped over caves, so the next try waits until
		// the target is that much closer.
		if (this.m_ParalaxList[this.m_ParalaxList.Count - 1].transform.position.x - this.m_Target.position.x + this.m_XOffset < this.m_DistanceSpawn)
		{
			// Integer Random.Range excludes its maximum, so types run from 1 to mMaxType.
			this.AddParalax(UnityEngine.Random.Range(1, this.mMaxType + 1));
		}
	}

	public void AddParalax(int mFixParalax = 0)
	{
		Vector3 position = this.m_ParalaxList[this.m_ParalaxList.Count - 1].position;
		// Each piece goes one mParalaxBound past the last, plus any skipped distance and a jitter
		// within plus or minus mParalaxRandom.
		position.x += this.mParalaxBound + this.m_XOffset + UnityEngine.Random.Range(-this.mParalaxRandom, this.mParalaxRandom);
		bool canPlace = this.mPlaceInCave;
		if (!canPlace)
		{
			// A spot with no world part or with a cave part is skipped.
			WorldPart worldPartAtPos = LevelManager.Instance.GetWorldPartAtPos(position);
			if (worldPartAtPos != null && !worldPartAtPos.m_IsCave)
			{
				canPlace = true;
			}
		}
		if (canPlace)
		{
			this.m_XOffset = 0f;
			int type = 1;
			if (mFixParalax != 0)
			{
				type = mFixParalax;
			}
			string poolKey = this.m_PlatformName;
			// Types below 10 get a leading zero, so with the default name type 3 gives
			// "Paralax_03" and type 12 gives "Paralax_12".
			if (type < 10)
			{
				poolKey = poolKey + "0" + type.ToString();
			}
			else
			{
				poolKey += type.ToString();
			}
			GameObject paralax = Singleton<PoolManager>.Instance.GetObjectForType(poolKey, false);
			paralax.transform.parent = this.m_PrefabHolder;
			paralax.transform.position = position;
			this.m_ParalaxList.Add(paralax.transform);
			base.StartCoroutine(this.WaitPartAdded(paralax));
		}
		else
		{
			// A skipped spot grows the offset, so the next try lands one bound further on.
			this.m_XOffset += this.mParalaxBound;
		}
	}

	/// <summary>
	/// Delays the ground snap by 0.01 seconds; Awake uses it for the pieces already in the list.
	/// </summary>
	private IEnumerator WaitPartAdded(GameObject _Paralax)
	{
		yield return new WaitForSeconds(0.01f);
		this.ParalaxAdded(_Paralax);
	}

	public void ParalaxAdded(GameObject _Paralax)
	{
		Vector3 position = _Paralax.transform.position;
		// Rays start 100 units above the camera and reach 500 units down onto the ground and
		// underground layers.
		position.y = Camera.main.transform.position.y + 100f;
		Vector2 normal = Vector2.zero;
		if (!this.mAlwaysGroundLevel)
		{
			RaycastHit2D hit = Physics2D.Raycast(position, Vector2.down, 500f, Singleton<GameManager>.Instance.LAYER_GROUND.value | Singleton<GameManager>.Instance.LAYER_UNDER_GROUND_MASK.value);
			position.y = hit.point.y;
			normal = hit.normal;
		}
		else
		{
			// In this mode the farthest hit wins, so the piece sits on the lowest surface under
			// it.
			float farthest = 0f;
			RaycastHit2D[] hits = Physics2D.RaycastAll(position, Vector2.down, 500f, Singleton<GameManager>.Instance.LAYER_GROUND.value | Singleton<GameManager>.Instance.LAYER_UNDER_GROUND_MASK.value);
			for (int i = 0; i < hits.Length; i++)
			{
				if (hits[i].distance > farthest)
				{
					farthest = hits[i].distance;
					position.y = hits[i].point.y;
					normal = hits[i].normal;
				}
			}
		}
		if (this.mDepthBaseByY)
		{
			// Depth follows height: y 50 gives 0.005, and if that is within 0.05 of the previous
			// piece's offset, 0.1 is added so neighbours get separate depths.
			float depthOffset = position.y / 10000f;
			if (Mathf.Abs(depthOffset - this.m_LastZOffset) < 0.05f)
			{
				depthOffset += 0.1f;
			}
			position.z = this.m_Zposition + depthOffset;
			this.m_LastZOffset = depthOffset;
		}
		if (this.m_SafetyOffset != 0f)
		{
			Vector3 safetyPosition = _Paralax.transform.position;
			safetyPosition.y = Camera.main.transform.position.y + 100f;
			safetyPosition.x += this.m_SafetyOffset;
			RaycastHit2D safetyHit = Physics2D.Raycast(safetyPosition, Vector2.down, 500f, Singleton<GameManager>.Instance.LAYER_GROUND.value | Singleton<GameManager>.Instance.LAYER_UNDER_GROUND_MASK.value);
			// A second ray m_SafetyOffset along x keeps the lower of the two ground heights.
			if (safetyHit.point.y < position.y)
			{
				position.y = safetyHit.point.y;
			}
		}
		if (this.mSetGroundNormal)
		{
			// Tilts the piece to the ground normal, with the quaternion's z part clamped to plus
			// or minus 0.1.
			Quaternion quaternion = Quaternion.FromToRotation(Vector3.up, normal);
			if (quaternion.z < -0.1f)
			{
				quaternion.z = -0.1f;
			}
			if (quaternion.z > 0.1f)
			{
				quaternion.z = 0.1f;
			}
			_Paralax.transform.rotation = quaternion;
		}
		_Paralax.transform.position = position + this.mOffset;
		_Paralax.transform.localScale = Vector3.one;
	}

	/// <summary>
	/// Called through GameManager's callback; moves each piece back by the given amounts.
	/// </summary>
	public void RollBack(float mAmountX, float mAmountY)
	{
		foreach (Transform paralax in this.m_ParalaxList)
		{
			Vector3 position = paralax.position;
			position.x -= mAmountX;
			position.y -= mAmountY;
			// Depth is recomputed from the shifted y, as when the piece was placed.
			if (this.mDepthBaseByY)
			{
				float depthOffset = position.y / 10000f;
				if (Mathf.Abs(depthOffset - this.m_LastZOffset) < 0.05f)
				{
					depthOffset += 0.1f;
				}
				position.z = this.m_Zposition + depthOffset;
				this.m_LastZOffset = depthOffset;
			}
			paralax.position = position;
		}
	}

	public string m_PlatformName = "Paralax_";

	public float m_DistanceSpawn = 70f;

	public Transform m_FirstParalax;

	public Transform m_PrefabHolder;

	public Transform m_Target;

	public float mParalaxBound = 55f;

	public float mParalaxRandom = 5f;

	public int mMaxType = 3;

	private float m_LastZOffset;

	public Vector3 mOffset;

	public int mMaxBottomType = 1;

	public float m_SafetyOffset;

	public bool mForeground;

	public bool mSetGroundNormal;

	public bool mDepthBaseByY;

	public bool mPlaceInCave;

	public bool mAlwaysGroundLevel;

	private Player m_Player;

	private Vector2 m_ChangePosition;

	private float m_Zposition;

	/// <summary>
	/// Distance skipped over unusable spots since the last placed piece; each placement resets it.
	/// </summary>
	private float m_XOffset;

	public List<Transform> m_ParalaxList;
}
