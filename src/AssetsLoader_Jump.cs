using UnityEngine;

/// <summary>
/// Spawns a pooled jump ramp at this loader.
/// </summary>
public class AssetsLoader_Jump : AssetsLoader
{
  //////////////////////////////////
  // V A R I A B L E S
  public enum JumpType
  {
    small = 0,
    medium,
    big,
  };
  [Header("Assets To Spawn")]
  public JumpType mJumpType = JumpType.small;

  /////////////////////////////////
  // F U N C T I O N S
  public override void Awake()
  {
    base.Awake();

    // assign type
    mAssetType = AssetsType.Jump;
  }

  public override void SpawnAssets()
  {
    base.SpawnAssets();

    GameObject tSpawn = Singleton<PoolManager>.Instance.GetObjectForType("Jump_" + mJumpType, false);
    tSpawn.transform.SetParent(Singleton<GameManager>.Instance.m_InteractiveHolder);
    // The ramp takes the loader's rotation, so the slope is set by how the loader is placed.
    tSpawn.transform.rotation = transform.rotation;
    Vector3 tPosition = transform.position;
    // Ramps sit at z 0.5, unlike coins at 0.
    tPosition.z = 0.5f;
    tSpawn.transform.position = tPosition;
  }
}
