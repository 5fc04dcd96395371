using UnityEngine;

/// <summary>
/// Only records the spawn and places no object.
/// </summary>
public class AssetsLoader_Fish : AssetsLoader
{
  //////////////////////////////////
  // V A R I A B L E S
  public enum FishType
  {
    fish1 = 0,
    fish2,
    fish3,
  };
  [Header("Assets To Spawn")]
  public FishType mFishType = FishType.fish1;

  /////////////////////////////////
  // F U N C T I O N S
  public override void Awake()
  {
    base.Awake();

    // assign type
    mAssetType = AssetsType.Fish;
  }

  public override void SpawnAssets()
  {
    base.SpawnAssets();
  }
}
