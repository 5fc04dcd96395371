using UnityEngine;

/// <summary>
/// Base for level-piece spawners: after enabling, it decides by stage range and a random chance, or
/// by a linked loader, whether to spawn once.
/// </summary>
public class AssetsLoader : MonoBehaviour
{
  //////////////////////////////////
  // V A R I A B L E S
  public enum AssetsType
  {
    Coin = 0,
    Fish,
    Obstacle,
    Singe,
    Jump,
    PowerUp,
    Platform,
    Liane,
  };

  // Spawn Setting
  // - Stage Limits
  [Header("Spawn Setting - Stage Limits")]
  public int m_StageLvl_StartAppear;
  /// <summary>
  /// Exclusive bound: the piece appears while the stage is below this value.
  /// </summary>
  public int m_StageLvl_StopAppear = 100;

  // - Spawn Chance
  [Header("Spawn Setting - Spawn Chance")]
  public float m_BaseSpawnChance = 20.0f;
  /// <summary>
  /// Chance is base + added * stage. For example 20 + 10 * 3 = 50, so a roll of 0 to 50 spawns: 51
  /// of 100.
  /// </summary>
  public float m_AddedSpawnChance_PerStageLvl = 10.0f;

  // - Spawn By Linkage
  [Header("Spawn Setting - Spawn By Linkage (override chance)")]
  public AssetsLoader m_LinkedSpawnAssets;
  /// <summary>
  /// Compared against a roll of 0 to 99, so 100 always passes and 0 still passes 1 roll in 100.
  /// </summary>
  public int m_LinkedSpawnPercent = 100;
  public bool m_SameAsLink = true;

  public bool m_SkipSnapping;

  [HideInInspector]
  public bool m_AssetsSpawn;

  [HideInInspector]
  public bool m_AssetsEnable;

  [HideInInspector]
  public bool m_AssetsTryToSpawn;

  [HideInInspector]
  public AssetsType mAssetType;

  /////////////////////////////////
  // F U N C T I O N S

  public virtual void Awake()
  {
    // remove any existing children
    if (GetComponentInChildren<SpriteRenderer>())
    {
      // Only the first SpriteRenderer child found is destroyed, and immediately, so it is gone
      // within this Awake.
      GameObject tObj = GetComponentInChildren<SpriteRenderer>().gameObject;
      if (tObj != null)
      {
        DestroyImmediate(tObj);
      }
    }

    // force Z to 0
    Vector3 tWorldPos = transform.position;
    tWorldPos.z = 0.0f;
    transform.position = tWorldPos;
  }

  /// <summary>
  /// Runs once per enable cycle. The check is delayed 0.25 s through Invoke by name, so renaming
  /// CheckToSpawn breaks it.
  /// </summary>
  public void WorldOnEnable()
  {
    if (m_AssetsEnable == false && m_AssetsTryToSpawn == false)
    {
      m_AssetsEnable = true;
      m_AssetsTryToSpawn = false;
      Invoke("CheckToSpawn", 0.25f);
    }
  }

  public virtual void WorldOnDisable()
  {
    // Clearing all three flags lets the next WorldOnEnable schedule a fresh check.
    m_AssetsEnable = false;
    m_AssetsSpawn = false;
    m_AssetsTryToSpawn = false;
  }

  public virtual void CheckToSpawn()
  {
    if (m_AssetsSpawn == false)
    {
      // Set before any linked check, so a linked loader calling back here sees this loader as
      // already tried.
      m_AssetsTryToSpawn = true;
      int tLvl = Singleton<GameManager>.Instance.CurrentStage;

      if ((tLvl >= m_StageLvl_StartAppear) && (tLvl < m_StageLvl_StopAppear))
      {
        // Chance to spawn
        if (m_LinkedSpawnAssets != null)
        {
          // we are supposed to wait for our linked assets to tell us the coin type
          if (m_LinkedSpawnAssets.m_AssetsTryToSpawn == false)
          {
            // Cancel the linked loader's pending check and run it now, so its result is known here
            // and it does not roll twice.
            m_LinkedSpawnAssets.CancelInvoke("CheckToSpawn");
            m_LinkedSpawnAssets.CheckToSpawn();
          }
          // spawn only if there is a link same as or link different + different linked assets
          if ((m_LinkedSpawnAssets.m_AssetsSpawn && m_SameAsLink) || (!m_LinkedSpawnAssets.m_AssetsSpawn && !m_SameAsLink))
          {
            int tRand = Random.Range(0, 100);
            // coin dependent spawn
            if (tRand <= m_LinkedSpawnPercent)
            {
              SpawnAssets();
            }
          }
        }
        else
        {
          // compute chance
          int tRand = Random.Range(0, 100);
          // to spawn based on chance settings
          if (tRand <= (m_BaseSpawnChance + (m_AddedSpawnChance_PerStageLvl * Singleton<GameManager>.Instance.CurrentStage)))
          {
            SpawnAssets();
          }
        }
      }
    }
  }

  public virtual void SpawnAssets()
  {
    m_AssetsSpawn = true;
  }
}
