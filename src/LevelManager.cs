/*
 * Streams a side-scrolling course of pooled WorldPart segments ahead of m_Target and recycles the
 * segments left behind. Each LateUpdate, CheckWorldPart drops the oldest part once the target is
 * far enough past it. When the last part's end gets close, PushWorldPart picks a weighted random
 * segment or pattern for the current stage, puts a linker part before it, and a coroutine queues
 * the rest of any pattern. AddWorldPart joins each new part end-to-start after the previous one
 * and may lock its ID for a while. After a short delay, WorldPartAdded adds to the covered
 * distance and places best-distance and milestone flags.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class LevelManager : MonoBehaviour
{
	/// <summary>
	/// Keeps one segment ID out of random selection. m_TimeLocked drops by one on each
	/// PushWorldPart and on each extra pattern member, and the entry is removed once it reaches
	/// zero or below.
	/// </summary>
	[System.Serializable]
		public class LockWorldPart
		{
			public int m_TimeLocked;
			public int m_WorldPartIndex;
		}

	/// <summary>
	/// Prefix for pool names in AddWorldPart. IDs below 10 get a leading zero, so ID 7 becomes
	/// "WorldPart_07" and ID 42 becomes "WorldPart_42".
	/// </summary>
	public string m_PlatformName = "WorldPart_";

	//List of segment ready to be pooled
	[HideInInspector]
	public List<WorldPart> m_WorldPartList;

	/// <summary>
	/// The segment already placed in the scene. Awake puts it at index 0, and CheckWorldPart
	/// destroys it rather than pooling it once it falls behind.
	/// </summary>
	public WorldPart m_FirstWorldPart;

	//Repertory where the prefab will be created to create the hierachy
	public Transform m_PrefabHolder;

	public Transform m_Target;

	/// <summary>
	/// Distance the target must be past the oldest part's end, times the holder's x scale, before
	/// that part is recycled. While the last part ends less than 1.5 times this value ahead of the
	/// target, new parts are pushed.
	/// </summary>
	public float m_DistanceSpawn = 70;
	/// <summary>
	/// Gap between milestone flags. m_NextMilestone starts at this value and grows by it each time
	/// a flag is placed.
	/// </summary>
	public float m_MilestoneDistance;

	[Header("LOCKED STAGE INFO")]
	public List<LockWorldPart> m_LockWorldPart;

	[Header("STAGE DIFFICULTY INFO")]
	//List of level and what they contains
	public List<DataManager.StageDifficulty> m_StageDifficulty = new List<DataManager.StageDifficulty>();

	[Header("PATTERN INFO")]
	//List of all the pattern the game could spawn
	public List<PatternData.Pattern> m_PatternList = new List<PatternData.Pattern>();

	/// <summary>
	/// Small overlap taken off each join so neighbouring parts leave no gap. The same amount is
	/// taken off the covered distance for every part.
	/// </summary>
	private float mPartDistanceOffset = 0.05f;

	[Header("Use TimeOut on worldPart")]
	public bool LockPart_Enable = true;

	[Header("PROGRESSION INFO")]
	public int m_CurrentWorldPart;
	public int mBlockPassed;
	public List<int> m_HighAir_WorldPart;

	/// <summary>
	/// Weighted pick list, rebuilt on every PushWorldPart. An ID is added once per unit of weight,
	/// so an ID with weight 3 is three times as likely as one with weight 1.
	/// </summary>
	private List<int> m_AvailableWorldPartTemp = new List<int>();
	private List<int> m_RandomSegmentListTemp = new List<int>();

	/// <summary>
	/// Set once the best-distance flag is placed, or at Start when no best distance exists, so at
	/// most one such flag is placed per run.
	/// </summary>
	private bool mBestDistanceAchieve;
	private int mBestDistance;
	private float mPartDistance;
	/// <summary>
	/// Length of ground generated so far, counted from the player's start position. It is checked
	/// against the best distance and against milestones.
	/// </summary>
	private float mCurrentDistanceCover;
	private float m_NextMilestone;

	//Get instance, no need to make a reference to the component
	private static LevelManager _instance;

	public float DistanceSpawn{
		get{return m_DistanceSpawn;}
	}

	public static LevelManager Instance
	{	
		get{return _instance;} 
	}

	public float NextMilestone
	{
		get{return m_NextMilestone;}
	}

	//Init list
	public void Awake()
	{
		m_WorldPartList = new List<WorldPart>();
		// Seeds the list with the scene part so AddWorldPart always has a last element to attach
		// to.
		m_WorldPartList.Add(m_FirstWorldPart);
		m_FirstWorldPart.PoolOnStart();
		// Set in Awake so other scripts can reach the instance from their Start.
		_instance = this;
		m_CurrentWorldPart = 0;
		LockPart_Enable = true;
		m_NextMilestone = m_MilestoneDistance;
	}

	//Get Player, get initial stage difficulty and set up first distance to spawn platform
	public void Start()
	{
		m_Target = GameManager.Instance.m_Player.m_Transform;

		if(DataManager.Exists())
		{
			m_PatternList = DataManager.Instance.PatternData.m_Pattern;

			if(DataManager.InTestMode)
			{
				// In test mode there are twelve stage entries, all pointing to the same stage
				// object. It uses the tester's part list and linker 1001, and locking is turned
				// off so parts can repeat.
				m_StageDifficulty = new List<DataManager.StageDifficulty>();

				DataManager.StageDifficulty _stage = new DataManager.StageDifficulty();
				_stage.m_DistanceToAchieve = 0;
				_stage.m_RandomSegment = new List<int>();
				_stage.m_RandomSegment.Add(1001);
				_stage.m_AvailableWorldPart = DataManager.Instance.WorldPartTesterData.m_TestStageList;

				for(int i=0; i<12; i++)
				{
					m_StageDifficulty.Add(_stage);
				}

				LockPart_Enable = false;
			}
			else
			{
				// The Day level uses the day stage list; any other level uses the night list.
				if(ProgressionManager.Instance.m_CurrentLevel == (int)LevelID.Day)
				{
					m_StageDifficulty = DataManager.Instance.StageData.m_StageList;
				}
				else
				{
					m_StageDifficulty = DataManager.Instance.StageDataNight.m_StageList;
				}
			}

		}
		// Lets GameManager shift all parts through RollBack.
		GameManager.Instance.AddCallback(RollBack);

		// Covered distance starts as the world x of the first part's last ground vertex, minus the
		// player's x, minus 18. For example, a part at x 0 with its last vertex at 120 and the
		// player at 10 gives 120 - 10 - 18 = 92.
		mCurrentDistanceCover = m_FirstWorldPart._transform.position.x + m_FirstWorldPart._GroundPath.GetVertsRaw()[m_FirstWorldPart._GroundPath.GetVertsRaw().Count-1].x - GameManager.Instance.m_Player.m_Transform.position.x-18;
		mBestDistance = ProgressionManager.Instance.GetLevelInfo(ProgressionManager.Instance.m_CurrentLevel).m_BestDistance;
		// With no recorded best distance there is nothing to beat, so no flag will be placed.
		if(mBestDistance == 0)
		{
			mBestDistanceAchieve = true;
		}

	}

	//Check if player move enough to pool the old first platform and spawn a new one to the player
	public void CheckWorldPart()
	{
		// Example: target at 200, oldest part ending at 120, spawn distance 70, scale 1. Then 80 >
		// 70, so that part is removed. At most one part is removed per frame.
		if(m_Target.position.x - (m_WorldPartList[0]._transform.position.x+m_WorldPartList[0].EndPoint.x) > m_DistanceSpawn*m_PrefabHolder.localScale.x)
		{
			m_WorldPartTemp = (m_WorldPartList[0]).gameObject;
			m_WorldPartList.Remove(m_WorldPartList[0]);
			if(m_FirstWorldPart != null && m_WorldPartTemp == m_FirstWorldPart.gameObject)
			{
				Destroy(m_WorldPartTemp);
			}
			else
			{
				PoolManager.Instance.PoolObject(m_WorldPartTemp);
			}
		}
		// Unlike the removal test, this look-ahead is not scaled. With a spawn distance of 70, a
		// push happens when less than 105 units of track are left ahead.
		if(m_WorldPartList[m_WorldPartList.Count-1]._transform.position.x + m_WorldPartList[m_WorldPartList.Count-1].EndPoint.x - m_Target.position.x < m_DistanceSpawn*1.5f)
		{ 
			int FixWorldPart = -1;

			if(FixWorldPart != -1)
			{
				AddWorldPart(FixWorldPart);
			}
			else
			{
				PushWorldPart();
			}
		}
	}

	/// <summary>
	/// Moves _First so its start point meets _Second's end point, less the offset on x. Points are
	/// used unscaled. Example: _Second at x 50 with end 30 and _First start 5 gives x = 50 + 30 - 5
	/// - 0.05 = 74.95.
	/// </summary>
	public void RecconnectWorldPart(WorldPart _First, WorldPart _Second)
	{
			Vector3 _SpawnPos = _Second._transform.position;
			_SpawnPos.x = _SpawnPos.x + _Second.EndPoint.x - _First.StartPoint.x - mPartDistanceOffset;
			_SpawnPos.y = _SpawnPos.y + _Second.EndPoint.y - _First.StartPoint.y;
			_First._transform.position = _SpawnPos;
	}

	public void LateUpdate()
	{
		// Runs in LateUpdate, after Update, so generation sees the target's position for this
		// frame.
		if(!GameManager.Instance.GamePaused)
		{
			CheckWorldPart();
			GetPlayerWorldPart();
		}

	}

	/// <summary>
	/// IDs below 100 are single segments and IDs from 100 to 199 are patterns. IDs of 200 and above
	/// in the available list match neither branch and are never picked.
	/// </summary>
	public void PushWorldPart()
	{
		m_AvailableWorldPartTemp.Clear();

		bool mCanUseWorldPart = true;
		int mPatternWeigth = 1;

		for(int i=0; i<m_StageDifficulty[GameManager.Instance.CurrentStage].m_AvailableWorldPart.Count; i++)
		{
			mCanUseWorldPart = true;
			string mPoolName = "WorldPart_" + m_StageDifficulty[GameManager.Instance.CurrentStage].m_AvailableWorldPart[i].ToString();
			if(m_StageDifficulty[GameManager.Instance.CurrentStage].m_AvailableWorldPart[i] < 10)
			{
				mPoolName = "WorldPart_0" + m_StageDifficulty[GameManager.Instance.CurrentStage].m_AvailableWorldPart[i].ToString();
			}

			//If worldpart doesn't exist in the pool, you can't use it for the generation
			if(!PoolManager.Instance.IsObjectInPool(mPoolName))
			{
				// An ID whose pool name (padded the same way as in AddWorldPart) has no pooled
				// object is excluded. This check applies to pattern IDs too.
				mCanUseWorldPart = false;
			}

			//Simple WorldPart
			if(m_StageDifficulty[GameManager.Instance.CurrentStage].m_AvailableWorldPart[i] < 100)
			{
				//Check if this WorldPart was already spawn recently
				for(int j=0; j<m_LockWorldPart.Count; j++)
				{
					// Any lock entry with this ID excludes it from this push.
					if(m_StageDifficulty[GameManager.Instance.CurrentStage].m_AvailableWorldPart[i] == m_LockWorldPart[j].m_WorldPartIndex)
					{ 
						mCanUseWorldPart = false;
					}
				}

				//Let choose what you want to use
				if(mCanUseWorldPart)
				{
					// A weight of zero or less adds nothing, which also excludes the ID.
					mPatternWeigth = WorldPartWeightManager.Instance.GetWeight(m_StageDifficulty[GameManager.Instance.CurrentStage].m_AvailableWorldPart[i]);

					for(int w=0; w<mPatternWeigth; w++)
					{
						m_AvailableWorldPartTemp.Add(m_StageDifficulty[GameManager.Instance.CurrentStage].m_AvailableWorldPart[i]);
					}
				}
			}
			//Pattern
			else if(m_StageDifficulty[GameManager.Instance.CurrentStage].m_AvailableWorldPart[i] < 200)
			{
				// Cleared so a pattern found for an earlier ID cannot leak into this one.
				m_PatternTemp = null;

				//Get Weight of the pattern
				for(int j=0; j<m_PatternList.Count; j++)
				{
					if(m_PatternList[j].m_NewWorldPartID == m_StageDifficulty[GameManager.Instance.CurrentStage].m_AvailableWorldPart[i])
					{
						m_PatternTemp = m_PatternList[j];
						// Pattern weight is its base plus stage times the per-stage increase. For
						// example, base 2, stage 3 and increase 1 give 5. If several patterns
						// share the ID, the last one in the list wins.
						mPatternWeigth = m_PatternTemp.m_Weight + GameManager.Instance.CurrentStage*m_PatternTemp.m_StageAddedWeight;
					}
				}

				//Check if pattern is in lock list
				if(m_PatternTemp != null)
				{
					// A pattern is blocked if any of its member IDs is locked.
					for(int j=0; j<m_PatternTemp.m_WorldPart_ID.Count; j++)
					{
						for(int k=0; k<m_LockWorldPart.Count; k++)
						{
							if(m_PatternTemp.m_WorldPart_ID[j] == m_LockWorldPart[k].m_WorldPartIndex)
							{ 
								mCanUseWorldPart = false;
							}
						}
					}
				}
				else
				{
					// A pattern ID with no matching pattern data is excluded.
					mCanUseWorldPart = false;
				}

				//If no problem add WorldPart ID to available list
				if(mCanUseWorldPart)
				{
					for(int w=0; w<mPatternWeigth; w++)
					{
						m_AvailableWorldPartTemp.Add(m_StageDifficulty[GameManager.Instance.CurrentStage].m_AvailableWorldPart[i]);
					}
				}
			}
		}
		if(m_AvailableWorldPartTemp.Count == 0)
		{
			// Falls back to ID 1 so the random pick below never works on an empty list.
			m_AvailableWorldPartTemp.Add(1);
		}

		//Check if there are some WorldPart to unlock
		for(int i=0; i<m_LockWorldPart.Count; i++)
		{
			// Locks tick only after the list is built, so an entry at 1 still blocked this push.
			// RemoveRange followed by i-- keeps the loop on the entry that moved into slot i.
			m_LockWorldPart[i].m_TimeLocked--;
			if(m_LockWorldPart[i].m_TimeLocked <= 0)
			{
				m_LockWorldPart.RemoveRange(i,1);
				i--;
			}
		}

		// The stage's linker IDs. With none listed, 1001 is used.
		m_RandomSegmentListTemp = m_StageDifficulty[GameManager.Instance.CurrentStage].m_RandomSegment;
		int mLinkerIndex = 1001;
		WorldPart _FirstAdded = null;

		//Choose randomly a segment linker, otherwise use the one at index 1001
		if(m_RandomSegmentListTemp.Count >= 1)
		{
			mLinkerIndex = m_RandomSegmentListTemp[UnityEngine.Random.Range(0,m_RandomSegmentListTemp.Count)];
		}

		// The linker goes in first; the chosen part is then appended right after it.
		_FirstAdded = AddWorldPart(mLinkerIndex);


		//Choose randomly between what you can use
		int mWorldPartIndex = -1;
		m_ChoosenPatternTemp = null;

		// Uniform pick over the weighted list.
		mWorldPartIndex = m_AvailableWorldPartTemp[UnityEngine.Random.Range(0,m_AvailableWorldPartTemp.Count)];

		//Spawn ID of the first segment of the pattern
		m_LastPartTemp = null;
		// For a pattern, only its first member is spawned here; AddPatternPart adds the others.
		if(mWorldPartIndex >= 100 && mWorldPartIndex < 200)
		{
			for(int i=0; i<m_PatternList.Count; i++)
			{
				if(m_PatternList[i].m_NewWorldPartID == mWorldPartIndex)
				{
					m_ChoosenPatternTemp = m_PatternList[i];
				}
			}
			m_LastPartTemp = AddWorldPart(m_ChoosenPatternTemp.m_WorldPart_ID[0]);
		}
		else
		{
			m_LastPartTemp = AddWorldPart(mWorldPartIndex);

		}

		_FirstAdded.ConnectToNextWorldPart(m_LastPartTemp);
		// Snaps the chosen part's start onto the linker's end.
		RecconnectWorldPart(m_LastPartTemp,_FirstAdded);
			// Started every time; it does nothing when no pattern was chosen.
			StartCoroutine(AddPatternPart(m_ChoosenPatternTemp));
	}


	//Add Rest of Pattern segment
	IEnumerator AddPatternPart(PatternData.Pattern _ChoosenPattern)
	{
		if(_ChoosenPattern != null)
		{
			for(int i=1; i<_ChoosenPattern.m_WorldPart_ID.Count; i++)
			{
				yield return new WaitForSeconds(0.1f);

				WorldPart _FirstAdded = AddWorldPart(1003);
				WorldPart _LastAdded = null;

				//Spawn ID of the next segment of the pattern
				_LastAdded = AddWorldPart(_ChoosenPattern.m_WorldPart_ID[i]);

				_FirstAdded.ConnectToNextWorldPart(_LastAdded);
				RecconnectWorldPart(_LastAdded,_FirstAdded);

				for(int j=0; j<m_LockWorldPart.Count; j++)
				{
					m_LockWorldPart[j].m_TimeLocked--;

					if(m_LockWorldPart[j].m_TimeLocked <= 0)
					{
						m_LockWorldPart.RemoveRange(j,1);
						j--;
					}
				}
			}

		}
	}

	//List use to add new segment at the relaod one. It don't use the classic instantiate of Unity3D itself but the poolmanager (Use to store extra segments rather than destroy object)
	private GameObject m_WorldPartTemp;
	private PatternData.Pattern m_PatternTemp;
	private PatternData.Pattern m_ChoosenPatternTemp;
	private WorldPart m_LastPartTemp;
	
	private GameObject m_NewWorldPartGoTemp;
	private WorldPart m_WorldPartTemp2;
	/// <summary>
	/// An argument of 0 means ID 1. If the pool returns nothing, the method returns null and the
	/// list is unchanged. Position: last part's x plus its end times scale, minus the new start
	/// times scale, minus the offset. Example: last part at 100 with end 40, scale 1, new start 2
	/// gives 137.95. The y join is not scaled.
	/// </summary>
	public WorldPart AddWorldPart (int mFixWorldPart = 0)
	{
		m_WorldPartTemp2 = null;

		int mPlatformTemp = 1;

		//Fix World Part to spawn another one
		if(mFixWorldPart != 0)
		{
			mPlatformTemp = mFixWorldPart;
		}
		string mPoolName = m_PlatformName;
		if (mPlatformTemp < 10) {
			mPoolName = mPoolName + "0" + mPlatformTemp.ToString ();
		} else {
			mPoolName = mPoolName + mPlatformTemp.ToString ();
		}
		//get the object from the pool.
		m_NewWorldPartGoTemp = PoolManager.Instance.GetObjectForType(mPoolName, false);

		if (m_NewWorldPartGoTemp != null) {

			m_WorldPartTemp2 = m_NewWorldPartGoTemp.GetComponent<WorldPart> ();
			m_WorldPartTemp2._transform.parent = m_PrefabHolder;
			Vector3 _SpawnPos = m_WorldPartList [m_WorldPartList.Count - 1]._transform.position;
			_SpawnPos.x = _SpawnPos.x + m_WorldPartList [m_WorldPartList.Count - 1].EndPoint.x * m_PrefabHolder.localScale.x - m_WorldPartTemp2.StartPoint.x * m_PrefabHolder.localScale.x - mPartDistanceOffset;
			_SpawnPos.y = _SpawnPos.y + m_WorldPartList [m_WorldPartList.Count - 1].EndPoint.y - m_WorldPartTemp2.StartPoint.y;
			m_WorldPartTemp2._transform.position = _SpawnPos;

			m_WorldPartList.Add (m_WorldPartTemp2);

			// The lock uses the requested ID (0 when defaulted) and the part's own timeout. Linker
			// IDs get locked the same way.
			LockNewWorldPart(mFixWorldPart,m_WorldPartTemp2.mTimeOut);

			// Distance, flag and material work runs 0.1 s after placement.
			StartCoroutine(WaitPartAdded(m_WorldPartTemp2));
		}
		return m_WorldPartTemp2;
	}

	private IEnumerator WaitPartAdded(WorldPart _WorldPart)
	{
		yield return new WaitForSeconds(0.1f);
		WorldPartAdded(_WorldPart);
	}
    
	List<Vector2> m_NodeTemp;
	private GameObject m_FlagTemp;
	private GameObject m_MilestoneTemp;
	private WorldPart mDistanceFlagWorldPart;
	private WorldPart m_MilestoneFlagWorldPart;
	public void WorldPartAdded (WorldPart _WorldPart)
	{
		m_NodeTemp = _WorldPart._GroundPath.GetVertsRaw();
		// Part length is the last ground vertex x minus the first. It is tested against the
		// targets before being added to the covered distance.
		mPartDistance = -m_NodeTemp[0].x + m_NodeTemp[m_NodeTemp.Count-1].x;

		int _GroundLayerMask = LayerMask.GetMask("Ground", "Obstacle_Ground", "Second_Ground","Under_Ground");

		// If this part crosses the best distance, the flag x is the part's first path vertex plus
		// the distance still left. Example: covered 900, length 100, best 950 gives 1000 > 950, so
		// the flag sits 50 units in.
		if(!mBestDistanceAchieve && mCurrentDistanceCover + mPartDistance > mBestDistance)
		{
			mDistanceFlagWorldPart = _WorldPart; 
			mBestDistanceAchieve = true;

			 Vector2 _RaycastDir = Vector2.zero;
			 _RaycastDir.y = mDistanceFlagWorldPart._transform.position.y + 50;
			 _RaycastDir.x = mDistanceFlagWorldPart._transform.position.x + mDistanceFlagWorldPart._GroundPath.GetpathVerts()[0].x + (mBestDistance - mCurrentDistanceCover);

			// Casts from 50 units above the part's y, straight down for 250 units, against the
			// ground layers only.
			RaycastHit2D _Raycast = Physics2D.Raycast(_RaycastDir, Vector2.down, 250, _GroundLayerMask);

			m_FlagTemp = PoolManager.Instance.GetObjectForType("BestDistanceFlag", false);
			m_FlagTemp.transform.SetParent(GameManager.Instance.m_InteractiveHolder);
			Vector3 _FlagPos = Vector3.zero;
			_FlagPos.x = _Raycast.point.x;
			_FlagPos.y = _Raycast.point.y;
			_FlagPos.z = 2;
			m_FlagTemp.transform.position = _FlagPos;
		}

		// At most one milestone flag is placed per part, because this is a single if.
		if(mCurrentDistanceCover + mPartDistance > m_NextMilestone)
		{
			m_MilestoneFlagWorldPart = _WorldPart; 

			 Vector2 _RaycastDir = Vector2.zero;
			 _RaycastDir.y = m_MilestoneFlagWorldPart._transform.position.y + 50;
			 _RaycastDir.x = m_MilestoneFlagWorldPart._transform.position.x + m_MilestoneFlagWorldPart._GroundPath.GetpathVerts()[0].x + (m_NextMilestone - mCurrentDistanceCover);

			RaycastHit2D _Raycast = Physics2D.Raycast(_RaycastDir, Vector2.down, 250, _GroundLayerMask);

			m_MilestoneTemp = PoolManager.Instance.GetObjectForType("MilestoneFlag", false);
			m_MilestoneTemp.transform.SetParent(GameManager.Instance.m_InteractiveHolder);
			// The flag shows the milestone truncated to an int.
			m_MilestoneTemp.GetComponent<MilestoneFlag>().SetDistance((int)m_NextMilestone);
			Vector3 _FlagPos = Vector3.zero;
			_FlagPos.x = _Raycast.point.x;
			_FlagPos.y = _Raycast.point.y;
			_FlagPos.z = 2;
			m_MilestoneTemp.transform.position = _FlagPos;

			m_NextMilestone += m_MilestoneDistance;
		}

		// Subtracts the same overlap used when parts are joined.
		mCurrentDistanceCover += (mPartDistance - mPartDistanceOffset);

		// Day materials are the default; the Night level swaps all three.
		Material _GroundMaterial = GameManager.Instance.m_DayGroundMaterial;
		Material _FillMaterial = GameManager.Instance.m_DayFillMaterial;
		Material _VineMaterial = GameManager.Instance.m_DayVineMaterial;

		if(ProgressionManager.Instance.m_CurrentLevel == (int)LevelID.Night)
		{
			_GroundMaterial = GameManager.Instance.m_NightGroundMaterial;
			_FillMaterial = GameManager.Instance.m_NightFillMaterial;
			_VineMaterial = GameManager.Instance.m_NightVineMaterial;
			
		}	
		SetPartCycle(_WorldPart, _GroundMaterial, _FillMaterial, _VineMaterial);

	}

	/// <summary>
	/// Slot 0 gets fill and slot 1 gets ground. Cave parts change only their over-renderer, and
	/// only if it is set. The array is assigned back because the materials getter hands out a copy.
	/// </summary>
	private void SetPartCycle(WorldPart part, Material ground, Material fill, Material vineMaterial)
	{
		if (!part.m_IsCave)
		{
			Material[] materialArray = part.m_Renderer.materials;
			materialArray[0] = fill;
			materialArray[1] = ground;
			part.m_Renderer.materials = materialArray;
		}
		else if(part.m_OverRenderer != null)
		{
			Material[] materialArray = part.m_OverRenderer.materials;
			materialArray[0] = fill;
			materialArray[1] = ground;
			part.m_OverRenderer.materials = materialArray;
		}

	}

	public void RemoveWorldPart()
	{
	}

    /// <summary>
    /// A lock is added only for a positive timeout and while locking is on; test mode turns it off.
    /// </summary>
    public void LockNewWorldPart(int _WorldPartIndex, int _TimeLocked)
    {
		if(_TimeLocked > 0 && LockPart_Enable)
		{
			LockWorldPart _WorldPart = new LockWorldPart();
			_WorldPart.m_WorldPartIndex = _WorldPartIndex;
			_WorldPart.m_TimeLocked = _TimeLocked;
			m_LockWorldPart.Add(_WorldPart);
		}
    }

	/// <summary>
	/// Finds the first part whose open interval from start to end holds the target's x. The HUD
	/// text and m_CurrentWorldPart change only when that part's index differs. A target exactly on
	/// a border matches no part.
	/// </summary>
	private void GetPlayerWorldPart()
	{
		for(int i=0; i<m_WorldPartList.Count; i++)
		{
			if(m_Target.transform.position.x > m_WorldPartList[i]._transform.position.x +  m_WorldPartList[i].StartPoint.x	 )
			{
				if(m_Target.transform.position.x < m_WorldPartList[i]._transform.position.x +  m_WorldPartList[i].EndPoint.x )
				{
					if(m_WorldPartList[i].mIndex != m_CurrentWorldPart)
					{
						if(GameManager.Instance.m_HUDWindow != null)
						{
							GameManager.Instance.m_HUDWindow.mWorldID_Txt.text = m_WorldPartList[i].mIndex.ToString();
						}
						m_CurrentWorldPart = m_WorldPartList[i].mIndex;
					}
					break;
				}
			}
		}
	}

	/// <summary>
	/// Same open-interval test; returns null when no part holds the x.
	/// </summary>
	public WorldPart GetWorldPartAtPos(Vector3 _pos)
	{
		WorldPart _Part = null;
		foreach(WorldPart part in m_WorldPartList)
		{
			if(_pos.x > part._transform.position.x + part.StartPoint.x)
			{
				if(_pos.x < part._transform.position.x + part.EndPoint.x)
				{
					_Part = part;
					break;
				}
			}
		}

		return _Part;
	}

	/// <summary>
	/// Shifts every live part back by the given amounts.
	/// </summary>
	public virtual void RollBack(float mAmountX, float mAmountY)
	{
		foreach(WorldPart part in m_WorldPartList)
		{
			Vector3 _RollBackPos = part._transform.position;
			_RollBackPos.x -= mAmountX;
			_RollBackPos.y -= mAmountY;
			part._transform.position = _RollBackPos;
		}
	}
}
