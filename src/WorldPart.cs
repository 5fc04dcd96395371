/*
 * Base piece of level ground built on a Ferr2D path and terrain. Awake reads an index from the
 * object name, registers its weights, turns on cave parallax objects and builds the terrain. It
 * also caches bounds, asset loaders and the smoothed path that neighbouring random parts read for
 * slope matching, then joins DayCycleAssetManager's list. Pooling enables asset loaders gradually
 * and disables them all at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WorldPart : MonoBehaviour
{
	public virtual void Awake()
	{
		// Reads two name characters from index 10; if they are not a number, TryParse sets mIndex
		// to 0 before the weights are registered.
		int.TryParse(base.name.Substring(10, 2), out this.mIndex);
		Singleton<WorldPartWeightManager>.Instance.AddToWeight(this.mIndex, this.m_Weight, this.m_StageAddedWeight);
		for (int i = 0; i < this.m_CaveParalax.Count; i++)
		{
			this.m_CaveParalax[i].SetActive(true);
		}
		this._transform = base.transform;
		if (this._GroundPath == null)
		{
			this._GroundPath = base.GetComponentInChildren<Ferr2D_Path>();
		}
		if (this._GroundTerrain == null)
		{
			this._GroundTerrain = base.GetComponentInChildren<Ferr2DT_PathTerrain>();
		}
		this._GroundTerrain.sharpCorners = true;
		this._GroundTerrain.sharpCornerDistance = 2f;
		this._GroundTerrain.surfaceOffset[0] = 0f;
		this._GroundTerrain.Build(false);
		if (this._GroundTopTerrain != null)
		{
			this._GroundTopTerrain.Build(false);
		}
		this.GetBounds();
		this.mAssetsList = base.GetComponentsInChildren<AssetsLoader>();
		this.mAllSmoothPoint = this._GroundTerrain.Path.GetVertsSmoothed(2f, false, false);
		if (this.mTimeOut < 5)
		{
			this.mTimeOut = 5;
		}
		Singleton<DayCycleAssetManager>.Instance.m_WorldPartList.Add(this);
	}

	public virtual void Start()
	{
		if (base.name.Contains(Singleton<GameManager>.Instance.m_MainWorldPartName))
		{
			// Reads two characters after the main world part name; a non-number resets the index
			// to 0.
			string indexText = base.name.Substring(Singleton<GameManager>.Instance.m_MainWorldPartName.Length, 2);
			if (!int.TryParse(indexText, out this.mIndex))
			{
				this.mIndex = 0;
			}
		}
	}

	public void GetBounds()
	{
		// Picks the leftmost and rightmost path vertices; the seeds at x 1000 and -1000 stay if no
		// vertex lies between them.
		this.StartPoint = new Vector2(1000f, 0f);
		this.EndPoint = new Vector2(-1000f, 0f);
		for (int i = 0; i < this._GroundPath.pathVerts.Count; i++)
		{
			if (this.StartPoint.x > this._GroundPath.pathVerts[i].x)
			{
				this.StartPoint = this._GroundPath.pathVerts[i];
			}
			if (this.EndPoint.x < this._GroundPath.pathVerts[i].x)
			{
				this.EndPoint = this._GroundPath.pathVerts[i];
			}
		}
	}

	public virtual void ConnectToNextWorldPart(WorldPart _lastPart)
	{
	}

	private IEnumerator AddAssets()
	{
		// After 0.1 seconds, enables one loader per frame.
		yield return new WaitForSeconds(0.1f);
		foreach (AssetsLoader _assets in this.mAssetsList)
		{
			yield return new WaitForEndOfFrame();
			_assets.WorldOnEnable();
		}
	}

	public virtual void PoolOnStart()
	{
		base.StartCoroutine(this.AddAssets());
	}

	public virtual void ResetMat()
	{
		this._GroundTerrain.ResetMat();
	}

	public virtual void PoolOnDestroy()
	{
		// Disabling is immediate, even while AddAssets is still stepping.
		foreach (AssetsLoader assetsLoader in this.mAssetsList)
		{
			assetsLoader.WorldOnDisable();
		}
	}

	[HideInInspector]
	public Transform _transform;

	[HideInInspector]
	public Vector2 StartPoint;

	[HideInInspector]
	public Vector2 EndPoint;

	[HideInInspector]
	public int mIndex;

	[HideInInspector]
	public AssetsLoader[] mAssetsList;

	[HideInInspector]
	public List<Vector2> mAllSmoothPoint;

	[Header("For Design")]
	public int mTimeOut = 1;

	public int m_Weight = 1;

	public int m_StageAddedWeight;

	[Header("For Programmer")]
	public MeshRenderer m_Renderer;

	public MeshRenderer m_OverRenderer;

	public Ferr2D_Path _GroundPath;

	public Ferr2DT_PathTerrain _GroundTerrain;

	public Ferr2DT_PathTerrain _GroundTopTerrain;

	public bool m_IsCave;

	public List<GameObject> m_CaveParalax = new List<GameObject>();
}
