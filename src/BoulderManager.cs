/*
 * Runs the boulder that chases the player. While no boulder is spawned, a ghost is simulated as
 * two running distances, the player's and the ghost's. Once the ghost is more than 5 units ahead,
 * a pooled boulder is taken, placed behind the player and registered for rollback. While the
 * boulder is spawned, its distance to the player drives the Boulder mixer volume. Placement is
 * finished later by DelaySpawnBoulder, counted through m_FramesToSpawn, and difficulty changes
 * scale both the ghost speed and the boulder speed.
 */
using UnityEngine;

public class BoulderManager : MonoBehaviour
{
    public delegate void OnSpawnEvent();
    public delegate void OnDespawnEvent();

    /// <summary>
    /// Update raises the counter, which SpawnBoulder resets to 0, up to this value and then calls
    /// DelaySpawnBoulder.
    /// </summary>
    public static int FRAMES_TO_WAIT = 1;

    Player m_Player = null;                 // The player
    [HideInInspector]
    public Boulder m_Boulder = null;                // The boulder

    bool m_BoulderSpawned = false;     // True if boulder is spawned
    [Tooltip("The speed of the ghost boulder not in screen.")]
    public float m_GhostSpeed = 0.5f;             // The speed of the ghost in the level (only spawned if not in screen)
    /// <summary>
    /// Example: an m_GhostSpeed of 0.5 with a difficulty factor of 1.2 gives 0.6.
    /// </summary>
    public float GhostSpeed
    {
        get { return m_GhostSpeed * m_DifficultyFactor; }
    }

    [Tooltip("Horizontal offset from the player where the boulder respawn.")]
    public float m_RespawnOffsetX = 80f;          // The distance in screen where the boulder respawns relative to the player

    float m_PlayerDistance = 0f;            // Total distance the player ran
    float m_GhostDistance = 0f;             // Total distance the ghost ran

    public float m_SaveMeTime = 2f;        // Time of immunity after having the boulder falling back

    public bool Spawned { get { return m_BoulderSpawned; } }

    public OnSpawnEvent OnSpawn = null;
    public OnDespawnEvent OnDespawn = null;
    
    /// <summary>
    /// Starts well above m_SaveMeTime, so the ghost runs at once. OnSecondChance resets it to 0,
    /// which pauses the ghost until m_SaveMeTime seconds have built up.
    /// </summary>
    float m_SecondChanceTimer = 1000f;             // Time elapsed since the last second chance

    float m_DifficultyFactor = 1.0f;
    float m_BoulderDifficultyFactor = 1.0f;

    /// <summary>
    /// 1000 means no placement is pending. SpawnBoulder sets it to 0, Update counts it up to
    /// FRAMES_TO_WAIT before calling DelaySpawnBoulder, and DelaySpawnBoulder restores 1000.
    /// </summary>
    private int m_FramesToSpawn = 1000;

    void Start()
    {
        m_Player = GameManager.Instance.m_Player;
        SpawnBoulder();
    }

    public void OnDestroy()
    {
        if(Singleton<RenneVan.AudioManager>.Exists())
        {
            Singleton<RenneVan.AudioManager>.Instance.Stop(RenneVan.AudioID_Global.game_boulder_rolls);
        }
    }

    void Update()
    {
        if (!m_BoulderSpawned)
        {
            //Check every update if the ghost boulder fits the radius to be spawned
            {
                if (m_SecondChanceTimer >= m_SaveMeTime)
                {
                    UpdateGhostBoulder();

                    // A negative difference means the ghost is ahead, and spawning waits until it
                    // leads by more than 5 units.
                    if (m_PlayerDistance - m_GhostDistance < -5f)
                    {
                        SpawnBoulder();
                    }
                }
                else
                {
                    //If second chance before first try;
                    m_SecondChanceTimer += Time.deltaTime;
                }
            }
            GameManager.Instance.m_AudioMixer.SetFloat("Boulder", -20);
        }
        else if(!GameManager.Instance.GamePaused)
        {
            UpdateBoulderVolume();
        }
        else
        {
            GameManager.Instance.m_AudioMixer.SetFloat("Boulder", -80);
        }
        if(m_FramesToSpawn < FRAMES_TO_WAIT)
        {
            ++m_FramesToSpawn;
        }
        else if(m_FramesToSpawn == FRAMES_TO_WAIT)
        {
            DelaySpawnBoulder();
        }
    }

    private void UpdateBoulderVolume()
    {
        if(m_Boulder.gameObject.activeSelf)
        {
            float _playerPos = m_Player.transform.position.x;
            float _boulderPos = m_Boulder.transform.position.x;

            float _dif = Mathf.Abs(_playerPos - _boulderPos);
            // Volume falls linearly with distance and is mapped to -20..0 dB. With an offset of 80
            // and a gap of 40, (80-40)/80 = 0.5 gives -10, and a gap beyond 80 gives -20.
            float _vol = (m_RespawnOffsetX - _dif) / m_RespawnOffsetX;
            if (_dif > m_RespawnOffsetX)
                _vol = 0;
            _vol = _vol * 20 - 20;

            GameManager.Instance.m_AudioMixer.SetFloat("Boulder", _vol);
        }
        else
        {
            GameManager.Instance.m_AudioMixer.SetFloat("Boulder", -80);
        }
    }

    /// <summary>
    /// Release the boulder (pursue to, can spawn)
    /// </summary>
    public void UnspawnBoulder()
    {
        // Reset distance
        m_PlayerDistance = 0f;
        m_GhostDistance = 0f;

        m_BoulderSpawned = false;
        // Undoes the two registrations made in SpawnBoulder, which needs m_Boulder to still be set
        // here.
        GameManager.Instance.m_RollbackTr.Remove(m_Boulder.transform);
        GameManager.Instance.m_RollbackCallbacks -= m_Boulder.OnRollBack;
        m_Boulder = null;

        if (OnDespawn != null)
        {
            OnDespawn.Invoke();
        }

        BadgeManager.Instance.Notify(BadgeID.ID.RunAway, 1.0f);
    }

    /// <summary>
    /// Update ghost boulder coordinates & logic
    /// </summary>
    public void UpdateGhostBoulder()
    {
        // Each call adds the player's current speed and base speed as they stand, so the gap grows
        // while the player runs faster than base speed.
        var playerTraveledDistance = m_Player.CurrentSpeed;
        var ghostTraveledDistance = m_Player.m_BaseSpeed;
        m_PlayerDistance += playerTraveledDistance;
        m_GhostDistance += ghostTraveledDistance;
        var difference = Mathf.Floor(m_PlayerDistance - m_GhostDistance);

        float ghostMoveBy = 0f;
        if (difference >= 0f)
        {
            // Catch-up step min(exp(gap*GhostSpeed/1000), gap). With a GhostSpeed of 0.5 and a gap
            // of 10, it is exp(0.005) ≈ 1.005. A gap of 0 gives 0, and a negative gap gives no
            // step.
            ghostMoveBy = Mathf.Min(Mathf.Exp(difference * (GhostSpeed / 1000f)), difference);
        }
        
        m_GhostDistance += ghostMoveBy;
    }

    /// <summary>
    /// Spawn a new boulder at the given distance
    /// </summary>
    public void SpawnBoulder()
    { 
        if (m_BoulderSpawned == false)
        {
            GameObject boulderGO = PoolManager.Instance.GetObjectForType("Boulder");
            m_Boulder = boulderGO.GetComponent<Boulder>();
            // Position reset
            boulderGO.transform.position = new Vector2(m_Player.transform.position.x - m_RespawnOffsetX, m_Player.transform.position.y + 70.0f);
            m_FramesToSpawn = 0;
            // Before the game starts, placement happens at once, and DelaySpawnBoulder resets the
            // counter so no later placement follows.
            if (!GameManager.Instance.GameStart)
            {
                DelaySpawnBoulder();
            }
            GameManager.Instance.m_RollbackTr.Add(boulderGO.transform);
            GameManager.Instance.m_RollbackCallbacks += m_Boulder.OnRollBack;
            m_BoulderSpawned = true;

            // Uses the factor stored by the last OnDifficultyChange, so a fresh boulder matches
            // the current difficulty.
            m_Boulder.SetDifficulty(m_BoulderDifficultyFactor);

            if (OnSpawn != null)
            {
                OnSpawn.Invoke();
            }
        }
    }

    private void DelaySpawnBoulder()
    {

        if (GameManager.Instance.GameStart)
        {
            Vector2 pos = m_Boulder.GetGroundBelow();
            // Vector2.zero is treated as no ground found, and the fallback sits 18 units above the
            // player and m_RespawnOffsetX behind.
            if (pos != Vector2.zero)
            {
                m_Boulder.transform.position = new Vector2(pos.x, pos.y + 4.5f);
            }
            else
            {
                m_Boulder.transform.position = new Vector2(m_Player.transform.position.x - m_RespawnOffsetX, m_Player.transform.position.y + 18.0f);
            }
        }
        else
        {
            m_Boulder.transform.position = new Vector2(m_Player.transform.position.x - 80.0f, m_Player.transform.position.y + 40.0f);
        }
        
        m_FramesToSpawn = 1000;
    }
    public void OnSecondChance()
    {
        if (OnDespawn != null)
        {
            OnDespawn.Invoke();
        }
        // Returns the boulder to the pool and starts the m_SaveMeTime pause on ghost updates.
        PoolManager.Instance.PoolObject(m_Boulder.gameObject);
        m_SecondChanceTimer = 0f;
    }

    public void OnDifficultyChange(int i_Difficulty, DifficultyManager.DifficultyInfo i_Info)
    {
        m_DifficultyFactor = i_Info.m_GhostSpeedFactor;
        m_BoulderDifficultyFactor = i_Info.m_BoulderSpeedFactor;

        if (m_Boulder != null)
        {
            m_Boulder.SetDifficulty(i_Info.m_BoulderSpeedFactor);
        }
    }
}
