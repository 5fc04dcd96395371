/*
 * Places a pooled platform at this marker on SpawnAssets, parented under the interactive holder at
 * the marker's position flattened to z 0.
 */
using UnityEngine;


public class AssetsLoader_Platform : AssetsLoader
{
    public enum PlatformType
    {
        Small = 1,
        Medium = 2,
        Long = 3,
        Random = 4,
    }

    [Header("Assets To Spawn")]
    public PlatformType mPlatformType;

    public int mPlatformNumber;

    public override void Awake()
    {
        base.Awake();

        mAssetType = AssetsType.Platform;
    }

    public override void SpawnAssets()
    {
        base.SpawnAssets();

        GameObject goPlatform = PoolManager.Instance.GetObjectForType("Platform_Small_2");
		goPlatform.transform.SetParent(GameManager.Instance.m_InteractiveHolder);	
		// Uses the identity rotation, so the platform does not take this marker's tilt.
		goPlatform.transform.rotation = Quaternion.identity;
        Vector3 vPos = transform.position;
        vPos.z = 0.0f;
		goPlatform.transform.position = vPos;
    }
}
