/*
 * Runs a parrot through four states held as State objects and driven by a StateMachine: following
 * the ground, hunting the player, carrying the player and flying off. Each FixedUpdate casts rays
 * to refresh the ground data, then ticks the machine, whose states steer through OffsetMove,
 * SetVelocity and the rotate helpers. Trigger scripts call the OnSight and OnPlayerCollisionEnter
 * callbacks to switch states, and PoolOnDestroy resets the parrot to IDLE before reuse.
 */
using UnityEngine;
using DRAVATRO_StateMachine;

public class Parrot : InteractiveElement
{
    #region Definition/////////////////////////////////////////////////////////////////////////////////////////

    /// <summary>
    /// These values are both indexes into m_States and StateMachine ids, so they must stay 0 to 3
    /// with no gaps.
    /// </summary>
    public enum States
    {
        IDLE = 0,
        HUNT = 1,
        CARRY = 2,
        RELEASE = 3
    }

    #endregion //////////////////////////////////////////////////////////////////////////////////////////////

    #region Declaration////////////////////////////////////////////////////////////////////////////////////////

    public Animator m_Animator;

    [HideInInspector]
    public Rigidbody2D m_Rigidbody;

    [Range(0f, 100f)]
    public float m_BaseSpeed = 20f;
    [Range(0f, 20f)]
    public float m_BaseRotationSpeed = 5f;

    [Range(0f, 100f)]
    public float m_HuntSpeed = 20f;

    [Range(0f, 1f)]
    public float m_MinCarrySpeedFactor = 0.2f;
    [Range(0f, 100f)]
    public float m_CarrySpeed = 20f;
    [Range(0f, 20f)]
    public float m_CarryAscensionRotationSpeed = 2f;
    [Range(0f, 20f)]
    public float m_CarryDescentRotationSpeed = 2f;
    [Range(0f, 20f)]
    public float m_CarryVisualAscensionRotationSpeed = 2f;
    [Range(0f, 20f)]
    public float m_CarryVisualDescentRotationSpeed = 2f;

    [Range(0f, 100f)]
    public float m_GroundOffset = 10f;

    [Range(0f, 60f)]
    public float m_MaxDuration = 10f;
    /// <summary>
    /// Release pools the parrot once the ground is more than this plus 100 below it, which is 180
    /// units with the default.
    /// </summary>
    [Range(0f, 500f)]
    public float m_MaxHeight = 80f;

    [Range(0f, 1f)]
    public float m_MaxUpRotationFactor = 0.8f;
    [Range(0f, 1f)]
    public float m_MaxDownRotationFactor = 0.9f;
    [Range(0f, 1f)]
    public float m_HighBoostRotation = 0.75f;

    /// <summary>
    /// OffsetMove only moves the parrot while its x is less than this far ahead of the player;
    /// otherwise it holds still.
    /// </summary>
    [Range(0f, 300f)]
    public float m_StartRunningDistance = 75f;

    /// <summary>
    /// Ground probe results. A position of Vector2.zero means no hit on this step, and the states
    /// test for that value.
    /// </summary>
    public GroundInfo m_GroundBelow;
    public GroundInfo m_Underground;
    public GroundInfo m_UndergroundSight;
    private int GroundBelow_Mask;
    private int Underground_Mask;
    private int Underground_Layer;

    private bool m_AppearedSoundPlayed = false;
    /// <summary>
    /// Tracks whether the last step was paused, so animator speed is only written when pausing or
    /// resuming.
    /// </summary>
    private bool m_IsPaused = false;

    public int mParrotCoinMinigame = -1;

    public StateMachine m_SM = new StateMachine();
    private State[] m_States = new State[4];

    /// <summary>
    /// Scratch buffer shared by both ray probes, holding up to 8 hits; any further hits are
    /// dropped.
    /// </summary>
    private RaycastHit2D[] m_HitsTemp = new RaycastHit2D[8];
    private Vector2 m_velTemp = Vector2.zero;

    #endregion //////////////////////////////////////////////////////////////////////////////////////////////

    private void Awake()
    {
        m_Underground = new GroundInfo(Vector2.zero, 0f, Vector2.zero);
        m_GroundBelow = new GroundInfo(Vector2.zero, 0f, Vector2.zero);
        m_UndergroundSight = new GroundInfo(Vector2.zero, 0f, Vector2.zero);
        m_Rigidbody = GetComponent<Rigidbody2D>();

        InitSM();
    }
    public override void Start()
    {
        base.Start();
        // Under_Ground is in this mask so one ray sees both kinds of ground; UpdateGroundBelow
        // splits them by layer.
        GroundBelow_Mask = LayerMask.GetMask("Ground", "Obstacle_Ground", "Second_Ground", "Under_Ground");
        Underground_Mask = LayerMask.GetMask("Under_Ground");
        Underground_Layer = LayerMask.NameToLayer("Under_Ground");
    }
    private void FixedUpdate()
    {
        if (!Singleton<GameManager>.Instance.GamePaused)
        {
            // The probes run before the state machine ticks, so the states act on this step's
            // ground data.
            UpdateGroundBelow();
            UpdateUndergroundSight();

            m_SM.OnFixedUpdate();

            if (m_IsPaused)
            {
                m_Animator.speed = 1f;
            }
            m_IsPaused = false;
        }
        else
        {
            // While paused, the body is held still on every step.
            SetVelocity(0f, 0f);

            if (!m_IsPaused)
            {
                m_Animator.speed = 0f;
            }
            m_IsPaused = true;
        }
    }
    
    private void InitSM()
    {
        m_States[(int)States.IDLE] = new ParrotIdleState(this);
        m_States[(int)States.HUNT] = new ParrotHuntState(this);
        m_States[(int)States.CARRY] = new ParrotCarryState(this);
        m_States[(int)States.RELEASE] = new ParrotReleaseState(this);

        m_SM.AddState((int)States.IDLE);
        m_SM.AddState((int)States.HUNT);
        m_SM.AddState((int)States.CARRY);
        m_SM.AddState((int)States.RELEASE);

        // Each state's OnEnter, OnFixedUpdate and OnExit are bound to the machine's LOAD,
        // FIXED_UPDATE and UNLOAD callbacks.
        m_SM.AddCallback((int)States.IDLE, StateMachine.CallbackType.LOAD, m_States[(int)States.IDLE].OnEnter);
        m_SM.AddCallback((int)States.IDLE, StateMachine.CallbackType.FIXED_UPDATE, m_States[(int)States.IDLE].OnFixedUpdate);
        m_SM.AddCallback((int)States.IDLE, StateMachine.CallbackType.UNLOAD, m_States[(int)States.IDLE].OnExit);

        m_SM.AddCallback((int)States.HUNT, StateMachine.CallbackType.LOAD, m_States[(int)States.HUNT].OnEnter);
        m_SM.AddCallback((int)States.HUNT, StateMachine.CallbackType.FIXED_UPDATE, m_States[(int)States.HUNT].OnFixedUpdate);
        m_SM.AddCallback((int)States.HUNT, StateMachine.CallbackType.UNLOAD, m_States[(int)States.HUNT].OnExit);

        m_SM.AddCallback((int)States.CARRY, StateMachine.CallbackType.LOAD, m_States[(int)States.CARRY].OnEnter);
        m_SM.AddCallback((int)States.CARRY, StateMachine.CallbackType.FIXED_UPDATE, m_States[(int)States.CARRY].OnFixedUpdate);
        m_SM.AddCallback((int)States.CARRY, StateMachine.CallbackType.UNLOAD, m_States[(int)States.CARRY].OnExit);

        m_SM.AddCallback((int)States.RELEASE, StateMachine.CallbackType.LOAD, m_States[(int)States.RELEASE].OnEnter);
        m_SM.AddCallback((int)States.RELEASE, StateMachine.CallbackType.FIXED_UPDATE, m_States[(int)States.RELEASE].OnFixedUpdate);
        m_SM.AddCallback((int)States.RELEASE, StateMachine.CallbackType.UNLOAD, m_States[(int)States.RELEASE].OnExit);

        // Set only after all callbacks are registered, so IDLE's handlers exist when it becomes
        // current.
        m_SM.SetState((int)States.IDLE);
    }
    public State GetState(int i_State)
    {
        return m_States[i_State];
    }
    private void UpdateGroundBelow()
    {
        // Both results are reset to the zero value first, so a step with no hit reads as no
        // ground.
        m_GroundBelow.m_Position = Vector2.zero;
        m_GroundBelow.m_DistanceFromPlayer = 0f;
        m_GroundBelow.m_Normal = Vector2.zero;

        m_Underground.m_Position = Vector2.zero;
        m_Underground.m_DistanceFromPlayer = 0f;
        m_Underground.m_Normal = Vector2.zero;

        // Starts above any real ray distance so the first ground hit always wins.
        float minDistance = int.MaxValue;

        int hitCount = Physics2D.RaycastNonAlloc(transform.position, Vector2.down, m_HitsTemp, 600f, GroundBelow_Mask);
        for (int i = 0; i < hitCount; ++i)
        {
            int layer = m_HitsTemp[i].collider.gameObject.layer;
            if (layer != Underground_Layer)
            {
                // Keeps the nearest non-underground hit: with hits at 40 and 15, the ground below
                // ends up at distance 15.
                if (m_HitsTemp[i].distance < minDistance)
                {
                    m_GroundBelow.m_Position = m_HitsTemp[i].point;
                    m_GroundBelow.m_DistanceFromPlayer = m_HitsTemp[i].distance;
                    m_GroundBelow.m_Normal = m_HitsTemp[i].normal;
                    minDistance = m_HitsTemp[i].distance;
                }
            }
            else
            {
                // Underground hits are not compared, so the last one in the hit list is kept.
                m_Underground.m_Position = m_HitsTemp[i].point;
                m_Underground.m_DistanceFromPlayer = m_HitsTemp[i].distance;
                m_Underground.m_Normal = m_HitsTemp[i].normal;
            }
        }
    }
    private void UpdateUndergroundSight()
    {
        m_UndergroundSight.m_Position = Vector2.zero;
        m_UndergroundSight.m_DistanceFromPlayer = 0f;
        m_UndergroundSight.m_Normal = Vector2.zero;
        // Casts 300 down from 30 units ahead and 100 above, so the ray spans from 100 above to 200
        // below the parrot's height.
        Vector3 position = transform.position + new Vector3(30f, 100f, 0f);
        int hitCount = Physics2D.RaycastNonAlloc(position, Vector2.down, m_HitsTemp, 300f, Underground_Mask);
        for (int i = 0; i < hitCount; ++i)
        {
            m_UndergroundSight.m_Position = m_HitsTemp[i].point;
            m_UndergroundSight.m_DistanceFromPlayer = m_HitsTemp[i].distance;
            m_UndergroundSight.m_Normal = m_HitsTemp[i].normal;
        }
    }
    public void OffsetMove(float i_GroundOffset, float i_Speed)
    {
        Player player = Singleton<GameManager>.Instance.m_Player;

        // The x difference is signed, so a parrot behind the player also passes. With no ground
        // below, the parrot stays still.
        if (transform.position.x - player.m_Transform.position.x < m_StartRunningDistance && m_GroundBelow.m_Position != Vector2.zero)
        {
            // Vertical speed is the gap to the target height, and only rising gaps are scaled by
            // 30. With ground at y 0, an offset of 10 and the parrot at y 5, it climbs at 150; at
            // y 15 it sinks at 5.
            float yVelocity = m_GroundBelow.m_Position.y + i_GroundOffset - transform.position.y;
            if (yVelocity > 0f)
            {
                yVelocity = yVelocity * 30f;
            }
            SetVelocity(i_Speed, yVelocity);
            if (!m_AppearedSoundPlayed)
            {
                Singleton<RenneVan.AudioManager>.Instance.Play(RenneVan.AudioID_Global.game_parrot_appears);
                m_AppearedSoundPlayed = true;
            }
        }
        else
        {
            SetVelocity(0f, 0f);
        }
    }
    public void SetVelocity(float x, float y)
    {
        m_velTemp = m_Rigidbody.velocity;
        m_velTemp.Set(x, y);
        m_Rigidbody.velocity = m_velTemp;
    }
    public void SmoothFaceSlope(float i_Speed)
    {
        // Vector2.Angle is unsigned, so the sign comes from the normal's x: a normal of (0.5,
        // 0.866) gives 30 degrees, which is flipped to -30.
        float angle = Vector2.Angle(Vector2.up, m_GroundBelow.m_Normal);
        if (m_GroundBelow.m_Normal.x > 0f)
        {
            angle = angle * (-1);
        }
        SmoothRotateTo(Quaternion.Euler(0f, 0f, angle), i_Speed);
    }
    public void SmoothRotateTo(Quaternion rotation, float speed)
    {
        // speed is the most degrees turned per call, and callers call once per physics step, so it
        // is not scaled by time.
        transform.rotation = Quaternion.RotateTowards(transform.rotation, rotation, speed);
    }
    public void ReleasePlayer()
    {
        m_SM.SetState((int)States.RELEASE);
    }

    #region Pool Interface/////////////////////////////////////////////////////////////////////////////////////

    /// <summary>
    /// Returning to the pool puts the parrot back in IDLE and clears the sound and pause flags, so
    /// the next spawn starts fresh.
    /// </summary>
    public override void PoolOnDestroy()
    {
        m_SM.SetState((int)States.IDLE);
        m_AppearedSoundPlayed = false;
        m_IsPaused = false;
        m_Animator.speed = 1f;
    }

    #endregion /////////////////////////////////////////////////////////////////////////////////////////////////

    #region Event Callback/////////////////////////////////////////////////////////////////////////////////////

    public void OnPlayerCollisionEnter(Player i_Player)
    {
        if (m_SM.CurrentState == (int)States.IDLE || m_SM.CurrentState == (int)States.HUNT)
        {
           if (i_Player.m_SM.CurrentState != (int)Player.States.DEAD &&
               i_Player.m_SM.CurrentState != (int)Player.States.FLY)
            {
                // Parenting to the vehicle seat makes the parrot ride along; the carry state then
                // eases its local position to zero.
                transform.SetParent(i_Player.m_CurrentVehicule.m_ParrotSeat.transform);
                transform.localRotation = Quaternion.Euler(0f, -90f, 0f);

                m_Rigidbody.velocity = Vector3.zero;
                // Kinematic with no interpolation, so physics and smoothing do not fight the
                // parent transform.
                m_Rigidbody.isKinematic = true;
                m_Rigidbody.interpolation = RigidbodyInterpolation2D.None;

                // The player is told first, then the state change runs the carry OnEnter with its
                // minigame and sound.
                i_Player.StartFlying(this);
                m_SM.SetState((int)States.CARRY);

                Singleton<RenneVan.AudioManager>.Instance.Play(RenneVan.AudioID_Global.game_parrot_collected);
                Singleton<TutorialManager>.Instance.ShowTutorial(TutorialId.Parrot);
            }
        }
    }
    public void OnSightEnter(Player i_Player)
    {
        if (m_SM.CurrentState == (int)States.IDLE)
        {
            if (i_Player.m_SM.CurrentState != (int)Player.States.DEAD &&
               i_Player.m_SM.CurrentState != (int)Player.States.FLY)
            {
                ((ParrotHuntState)GetState((int)States.HUNT)).m_Player = i_Player;
                // The hunt state's target is assigned before this switch because HUNT's
                // OnFixedUpdate reads it straight away.
                m_SM.SetState((int)States.HUNT);
            }
        }
    }
    public void OnSightExecute(Player i_Player)
    {
        // Stay events keep arriving while the player remains in sight, so a parrot that fell back
        // to IDLE with the player still inside resumes hunting.
        if(gameObject.activeSelf)
        {
            if (m_SM.CurrentState == (int)States.IDLE)
            {
                if (i_Player.m_SM.CurrentState != (int)Player.States.DEAD &&
                   i_Player.m_SM.CurrentState != (int)Player.States.FLY)
                {
                    ((ParrotHuntState)GetState((int)States.HUNT)).m_Player = i_Player;
                    m_SM.SetState((int)States.HUNT);
                }
            }
        }
    }
    public void OnSightLeave(Player i_Player)
    {
        if (m_SM.CurrentState == (int)States.HUNT)
        {
            // A dead player leaving sight does not switch the state here; the hunt state's own
            // check then returns it to IDLE.
            if (i_Player.m_SM.CurrentState != (int)Player.States.DEAD)
            {
                m_SM.SetState((int)States.IDLE);
            }
        }
    }

    #endregion /////////////////////////////////////////////////////////////////////////////////////////////////
}
