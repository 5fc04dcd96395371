/*
 * World part whose ground is regenerated each time it leaves the pool. CreateTerrainRandom
 * rebuilds the path as a random walk of heights with occasional cliffs, starting on the slope
 * where the level's last world part ends. ConnectToNextWorldPart bends the final vertex to meet
 * the next part's starting slope and rebuilds the mesh at frame end. The inspector ranges set step
 * width, step count, height change and cliff drops.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RandomWorldPart : WorldPart
{
	/// <summary>
	/// Replaces WorldPart.Awake without calling it, so there is no weight registration or initial
	/// terrain build here.
	/// </summary>
	public override void Awake()
	{
		this._transform = base.transform;
		if (this._GroundPath == null)
		{
			this._GroundPath = base.GetComponentInChildren<Ferr2D_Path>();
		}
		if (this._GroundTerrain == null)
		{
			this._GroundTerrain = base.GetComponentInChildren<Ferr2DT_PathTerrain>();
		}
		this.mAssetsList = base.GetComponentsInChildren<AssetsLoader>();
		this._GroundTerrain.sharpCorners = true;
		this._GroundTerrain.sharpCornerDistance = 2f;
		this._GroundTerrain.surfaceOffset[0] = 0f;
	}

	public override void Start()
	{
		if (base.name.Contains(Singleton<GameManager>.Instance.m_MainWorldPartName))
		{
			// Reads four characters after the main world part name; a non-number gives index 0.
			string indexText = base.name.Substring(Singleton<GameManager>.Instance.m_MainWorldPartName.Length, 4);
			if (!int.TryParse(indexText, out this.mIndex))
			{
				this.mIndex = 0;
			}
		}
	}

	public override void PoolOnStart()
	{
		base.PoolOnStart();
		this.CreateTerrainRandom();
		this.GetBounds();
	}

	public override void PoolOnDestroy()
	{
		base.PoolOnDestroy();
	}

	private void CreateTerrainRandom()
	{
		this.terrainHeights = new List<float>();
		this.terrainSecondaryHeights = new List<float>();
		List<Vector2> vertsRaw = this._GroundTerrain.Path.GetVertsRaw();
		// The first point sits 0.01 left of the old first vertex, and then the old path is
		// cleared.
		float x = vertsRaw[0].x - 0.01f;
		float y = vertsRaw[0].y;
		Vector2 point = new Vector2(x, y);
		this._GroundTerrain.ClearPoints();
		this._GroundTerrain.AddPoint(point, -1);
		WorldPart lastPart = LevelManager.Instance.m_WorldPartList[LevelManager.Instance.m_WorldPartList.Count - 1];
		List<Vector2> lastVerts = lastPart._GroundTerrain.Path.GetVertsRaw();
		Vector2 lastEnd = lastVerts[lastVerts.Count - 1];
		Vector2 lastSmoothPoint = lastPart.mAllSmoothPoint[lastPart.mAllSmoothPoint.Count - 2];
		float step = UnityEngine.Random.Range(this.mDistanceBetweenPoint_min, this.mDistanceBetweenPoint_max);
		// The last part's end slope is scaled to one step: from (96, 8) to (100, 10) with step 10,
		// rise is 2 / (4 / 10) = 5.
		float rise = (lastEnd.y - lastSmoothPoint.y) / ((lastEnd.x - lastSmoothPoint.x) / step);
		x += step;
		y += rise;
		point = new Vector2(x, y);
		this._GroundTerrain.AddPoint(point, -1);
		// Integer ranges exclude the maximum, so the defaults give 8 to 11 units per step and 5 to
		// 9 steps. The loop makes stepCount + 1 heights.
		int stepCount = UnityEngine.Random.Range(this.mLenght_min, this.mLenght_max);
		int cliffCooldown = 0;
		for (int i = 0; i < stepCount + 1; i++)
		{
			float height = y + UnityEngine.Random.Range(this.mHeightDifference_Min, this.mHeightDifference_Max);
			this.terrainHeights.Add(height);
			y = height;
			// No cliff is placed on the last two steps, and after a cliff the counter blocks new
			// ones for the next mCliffTimeOut steps; the cliff's lower height becomes the base for
			// the next step.
			if (UnityEngine.Random.Range(0, 100) < this.mCliffChance && i + 1 < stepCount && cliffCooldown == 0)
			{
				cliffCooldown = this.mCliffTimeOut;
				float cliffHeight = height - UnityEngine.Random.Range(this.mCliffDrop_min, this.mCliffDrop_max);
				this.terrainSecondaryHeights.Add(cliffHeight);
				y = cliffHeight;
			}
			else
			{
				if (cliffCooldown > 0)
				{
					cliffCooldown--;
				}
				this.terrainSecondaryHeights.Add(height);
			}
		}
		for (int j = 0; j < this.terrainHeights.Count; j++)
		{
			x += UnityEngine.Random.Range(this.mDistanceBetweenPoint_min, this.mDistanceBetweenPoint_max);
			point = new Vector2(x, this.terrainHeights[j]);
			this._GroundTerrain.AddPoint(point, -1);
			// Where a cliff occurred, the second vertex shares the same x, giving a vertical drop.
			if (this.terrainSecondaryHeights[j] != this.terrainHeights[j])
			{
				point = new Vector2(x, this.terrainSecondaryHeights[j]);
				this._GroundTerrain.AddPoint(point, -1);
			}
		}
	}

	public override void ConnectToNextWorldPart(WorldPart _lastPart)
	{
		List<Vector2> vertsRaw = this._GroundTerrain.Path.GetVertsRaw();
		float x = vertsRaw[vertsRaw.Count - 1].x;
		float y = vertsRaw[vertsRaw.Count - 2].y;
		Vector2 nextStart = _lastPart._GroundTerrain.Path.GetVertsRaw()[0];
		Vector2 nextSmoothPoint = _lastPart.mAllSmoothPoint[1];
		float lastStep = vertsRaw[this._GroundPath.Count - 1].x - vertsRaw[this._GroundPath.Count - 2].x;
		// Same slope scaling as CreateTerrainRandom, but aimed at the next part's first smoothed
		// point and spread over this path's last step width.
		float rise = (nextSmoothPoint.y - nextStart.y) / ((nextSmoothPoint.x - nextStart.x) / lastStep);
		float endY = y + rise;
		Vector2 vertex = new Vector2(x, endY);
		this._GroundPath.ChangeVertsRaw(this._GroundPath.Count - 1, vertex);
		this.GetBounds();
		// Bounds are refreshed now, and the mesh build waits for the end of the frame.
		base.StartCoroutine(this.BuildWorld());
	}

	private IEnumerator BuildWorld()
	{
		yield return new WaitForEndOfFrame();
		this._GroundTerrain.Build(false);
	}

	[HideInInspector]
	public List<float> terrainHeights;

	[HideInInspector]
	public List<float> terrainSecondaryHeights;

	[Header("Random Setting")]
	public int mDistanceBetweenPoint_min = 8;

	public int mDistanceBetweenPoint_max = 12;

	public float mCliffChance = 10f;

	public int mCliffTimeOut = 4;

	public float mCliffDrop_min = 4f;

	public float mCliffDrop_max = 8f;

	public float mHeightDifference_Min = 2f;

	public float mHeightDifference_Max = -5f;

	public int mLenght_min = 5;

	public int mLenght_max = 10;
}
