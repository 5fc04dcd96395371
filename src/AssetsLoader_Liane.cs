/*
 * Vine terrain piece: Awake finds its path and terrain among its children when they are unset,
 * builds the terrain, flattens z to 0 and hides the object until SpawnAssets runs.
 */
using UnityEngine;

public class AssetsLoader_Liane : AssetsLoader
{
    [HideInInspector]
    public Ferr2D_Path _GroundPath;
    [HideInInspector]
    public Ferr2DT_PathTerrain _GroundTerrain;

    private GameObject m_GameObject;

    public override void Awake()
    {
        m_GameObject = this.gameObject;

        if (_GroundPath == null)
            _GroundPath = GetComponentInChildren<Ferr2D_Path>();

        if (_GroundTerrain == null)
            _GroundTerrain = GetComponentInChildren<Ferr2DT_PathTerrain>();
        // Needs a terrain that is either assigned in the inspector or present as a child.
        _GroundTerrain.Build(false);
        Vector3 vPos = this.transform.position;
        vPos.z = 0.0f;
        this.transform.position = vPos;

        mAssetType = AssetsType.Liane;
        // Stays hidden until SpawnAssets activates it, and WorldOnDisable hides it again.
        m_GameObject.SetActive(false);
    }

    public override void SpawnAssets()
    {
        base.SpawnAssets();
        m_GameObject.SetActive(true);
    }

    public override void WorldOnDisable()
    {
        base.WorldOnDisable();
        m_GameObject.SetActive(false);
    }
}
