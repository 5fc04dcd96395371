/*
 * Pooled platform that enables all its child AssetsLoaders when taken from the pool, disables them
 * when returned, and reports every player collision as a landing. The loaders are found once in
 * Awake, so loaders added later are not included.
 */
using UnityEngine;

public class Platform : InteractiveElement
{
	private void Awake()
	{
		this._transform = base.transform;
		this.mAssetsList = base.GetComponentsInChildren<AssetsLoader>();
	}

	public override void PoolOnStart()
	{
		base.PoolOnStart();
		foreach (AssetsLoader assetsLoader in this.mAssetsList)
		{
			assetsLoader.WorldOnEnable();
		}
	}

	public override void PoolOnDestroy()
	{
		foreach (AssetsLoader assetsLoader in this.mAssetsList)
		{
			assetsLoader.WorldOnDisable();
		}
	}

	public void OnCollisionEnter2D(Collision2D _collider)
	{
		Player player = _collider.gameObject.GetComponentInParent<Player>();
		if (player != null)
		{
			player.OnLandingCollision(gameObject);
		}
	}

	[HideInInspector]
	public Ferr2D_Path _GroundPath;

	[HideInInspector]
	public Ferr2DT_PathTerrain _GroundTerrain;

	[HideInInspector]
	public Transform _transform;

	[HideInInspector]
	public AssetsLoader[] mAssetsList;
}
