/*
 * Places one pooled obstacle at this marker when SpawnAssets runs. The inspector's obstacle type
 * picks a pool key, and the small, medium and big types pick at random between two keys. The
 * obstacle is parented under the game's interactive holder, takes this marker's rotation and sits
 * at the marker's position flattened to z 0.
 */
using System;
using UnityEngine;


public class AssetsLoader_Obstacle : AssetsLoader
{
    //Liste des types d'obstacle
    public enum ObstacleType
    {
        small,
        medium,
        big,
        cabin,
        branch,
        ruin,
        stalagmite,
        stalagtite,
    }

    [Header("Assets To Spawn")]
    public ObstacleType mObstacleType;

    /// <summary>
    /// Pool keys for the two-way random picks: the small type draws from the first array, and both
    /// medium and big draw from the second.
    /// </summary>
    private static string[] ROCKS = { "Obstacle_Rock_small", "Obstacle_Rock_small_2" };
    private static string[] LOGS = { "Obstacle_Rock_medium", "Obstacle_Rock_medium_2" };

    #region Initialisation
    public override void Awake()
    {
        base.Awake();
        mAssetType = AssetsType.Obstacle;
    }
    #endregion

    public override void SpawnAssets()
    {
        base.SpawnAssets();

        GameObject goObstacle = null;

        switch (mObstacleType)
        {
            case ObstacleType.small:
                // The int overload of Random.Range excludes its maximum, so the index is 0 or 1,
                // matching the two entries.
                int iSmallRock = UnityEngine.Random.Range(0, 2);
                goObstacle = PoolManager.Instance.GetObjectForType(ROCKS[iSmallRock]);
                break;

            case ObstacleType.medium:
            case ObstacleType.big:
                int iModerateRock = UnityEngine.Random.Range(0, 2);
                goObstacle = PoolManager.Instance.GetObjectForType(LOGS[iModerateRock]);
                break;

            case ObstacleType.cabin:
                goObstacle = PoolManager.Instance.GetObjectForType("Obstacle_Cabin");
                // Cabins are set not to be destroyed on bump, and the flag is written on the
                // pooled instance each time one is taken.
                goObstacle.GetComponent<Obstacle>().bDestroyOnBump = false;
                break;

            case ObstacleType.branch:
                goObstacle = PoolManager.Instance.GetObjectForType("Obstacle_Branch");
                break;

            case ObstacleType.ruin:
                goObstacle = PoolManager.Instance.GetObjectForType("Obstacle_Ruin");
                break;

            case ObstacleType.stalagmite:
                goObstacle = PoolManager.Instance.GetObjectForType("Obstacle_Stalagmite");
                break;

            case ObstacleType.stalagtite:
                goObstacle = PoolManager.Instance.GetObjectForType("Obstacle_Stalagtite");
                break;
        }

		goObstacle.transform.SetParent(GameManager.Instance.m_InteractiveHolder);
		goObstacle.transform.rotation = transform.rotation;

        Vector3 vPos = transform.position;
        vPos.z = 0.0f;
		goObstacle.transform.position = vPos;
    }
}
