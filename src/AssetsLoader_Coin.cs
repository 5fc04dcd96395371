/*
 * Spawns one pooled coin when the base spawn check succeeds. The coin's size comes from mCoinType,
 * and it is placed under the game's interactive holder at this loader's position with z flattened
 * to 0.
 */
using UnityEngine;

public class AssetsLoader_Coin : AssetsLoader
{
  //////////////////////////////////
  // V A R I A B L E S
  public enum CoinType
  {
    small = 0,
    big,
    random,
  };
  [Header("Assets To Spawn")]
  public CoinType mCoinType = CoinType.small;

  /// <summary>
  /// Pool keys, indexed by the prefabId chosen in SpawnAssets: 0 is small, 1 is big.
  /// </summary>
  private static string[] COINS = {"Coin_small", "Coin_big"};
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
    // The base call marks m_AssetsSpawn first, so linked loaders see this one as spawned.
    base.SpawnAssets();

    int prefabId = -1;
    switch(mCoinType)
    {
    case CoinType.small :
      prefabId = 0;
      break;

    case CoinType.big :
      prefabId = 1;
      break;

    case CoinType.random :
      // The integer Random.Range excludes its upper bound, so this yields 0 or 1, always a valid
      // COINS index.
      prefabId = Random.Range(0, 2);
      break;
    }

    GameObject tCoin = Singleton<PoolManager>.Instance.GetObjectForType(COINS[prefabId], false);
    tCoin.transform.SetParent(Singleton<GameManager>.Instance.m_InteractiveHolder);
    tCoin.transform.rotation = Quaternion.identity;
    Vector3 tPosition = transform.position;
    tPosition.z = 0;
    tCoin.transform.position = tPosition;
  }
}
