using UnityEngine;

/// <summary>
/// Hands this position and mCoinPatternType to CoinPatternManager, which places the pattern.
/// </summary>
public class AssetsLoader_CoinPattern : AssetsLoader
{
  //////////////////////////////////
  // V A R I A B L E S
  [Header("Assets To Spawn")]
  public int mCoinPatternType = -1;

  /////////////////////////////////
  // F U N C T I O N S
  public override void Awake()
  {
    base.Awake();

    // assign type
    mAssetType = AssetsType.Coin;
  }

  public override void SpawnAssets()
  {
    base.SpawnAssets();

    // mCoinPatternType is passed through unchanged, including its -1 default.
    Singleton<CoinPatternManager>.Instance.SpawnCoinPattern(transform.position, mCoinPatternType);
  }
}
