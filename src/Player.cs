using UnityEngine;
using DRAVATRO_StateMachine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// This drives the player vehicule, ground probes and state machine. It only runs while the game is
/// unpaused, started and not ended. Otherwise it freezes the rigidbody and animations.
/// </summary>
public class Player : MonoBehaviour {

    #region Enums

    /// <summary>
    /// Values are used as indices into m_States and as state ids, so order and count must match
    /// m_States.
    /// </summary>
    public enum States
    {
        SLIDE,
        JUMP,
        CRASH,
        RECOVER,
        COMEBACK,
        FLY,
        DEAD
    }

    #endregion

    #region Public Inner References

    //Public inner
    [Header("Public References")]
    [Tooltip("The inventory containing active powerups.")]
    public PowerupInventory m_PowerupInventory;
    [Tooltip("The default vehicule to use.")]
    public VehiculeType m_DefaultVehicule;

    #endregion

    #region FX
    [Header("FX")]
    public GameObject                                           m_ExplosionFX;
    public GameObject                                           m_TumbleFX;
    public GameObject											m_RampPropulsionFX;
	#endregion

	#region Public attributes

    [HideInInspector] public Transform                          m_Transform;
    [HideInInspector] public Rigidbody2D                        m_Rigidbody;
    [HideInInspector] public int                                m_InvincibleBumps = 0;
    [HideInInspector] public bool                               m_ParmanentInvincibility = false;

    [HideInInspector] public float                              m_CoinAttractionDistance = 0.0f;

    [HideInInspector] public Vehicule                           m_CurrentVehicule;
    private float                                               m_CurrentSpeed;
    [HideInInspector] public float								m_Size;

    //Delegates
    public delegate void                                        MoveEvent(Vector2 newPosition, GroundInfo groundBelow);
    public MoveEvent                                            OnMove;

    [HideInInspector] public Vector2                            mLastPosition;
	private float mMoveDelta;
	private bool                                                m_Grounded;
    private float                                               m_LandTravel;

    private bool                                                m_HasRollbacked;

    #region GroundInfo

    private GroundInfo                                          m_GroundPlatform;
    private GroundInfo                                          m_GroundBelow;
    private GroundInfo                                          m_GroundFront;
    private GroundInfo m_GroundOver;

    #endregion

    private float                                               mJumpPos;
    private float                                               mLandPos;

    private float                                               mHighestHeightJump;

    private GameObject                                          mLandGO;

    private bool                                                bIsPaused = false;

    private float                                               m_CurrentTint = 0.0f;
    private bool                                                m_InCave = false;
    private bool                                                m_PredictCave = false;

    public delegate void                                        OnCaveEvent(bool i_InCave);
    public OnCaveEvent                                          OnCave;
    
    #region Layers
    /// <summary>
    /// These are set in Start from names. A missing layer gives -1.
    /// </summary>
    int Layer_Ground;
    int Layer_ObstacleGround;
    int Layer_SecondGround;
    int Layer_UnderGround;
    int GroundBelow_Mask;
    #endregion

    #endregion

    #region SM

    public StateMachine                                         m_SM = new StateMachine();
    /// <summary>
    /// The size must equal the number of States values.
    /// </summary>
    private State[]                                             m_States = new State[7];

    #endregion

    #region Delegates

    public delegate void                                        OnLandingEvent(string i_Tag);
    public OnLandingEvent                                       OnLanding;

    public delegate void                                        OnObjectTravelEvent(string i_Tag, float i_TravelDistance);
    public OnObjectTravelEvent                                  OnObjectTravel;

    public delegate void                                        OnRecoverAttemptEvent(PointerEventData i_Data);
    public OnRecoverAttemptEvent                                OnRecoverAttempt;

    #endregion

    #region Variables

    //Speed attributes
    [Range(0.0f, 50.0f)] [Header("Speed Attributes")]
    [Tooltip("The base speed the player will try to reach.")]
    public float m_BaseSpeed = 20.0f;

    [Range(0.0f, 5.0f)]
    [Tooltip("The higher this value, the speedier it will be to reach the base speed.")]
    public float m_AccelerationSpeed = 1.0f;

    [Range(0.0f, 5.0f)]
    [Tooltip("The decceleration of the player when deviating in air.")]
    public float m_DeccelerationSpeed = 1.0f;

    [Range(0.0f, 20.0f)]
    [Tooltip("The speed for standing up when the player is on ground.")]
    public float m_BalanceSpeed = 20.0f;

    [Tooltip("The backflip speed when holding down on the screen.")]
    public float m_BackflipSpeed = 10.0f;

    [Range(0.0f, 10.0f)]
    [Tooltip("The speed of the player deviation when in the air.")]
    public float m_DeviationSpeed = 1.0f;

    [Range(0.0f, 75.0f)]
    [Tooltip("The speed for crashing (the player can't recover before it finishes crashing)")]
    public float m_CrashSpeed = 1.0f;

    [Range(0.0f, 75.0f)]
    [Tooltip("The speed for getting up after recovering.")]
    public float m_CrashRotationSpeed = 10.0f;

    [Range(0.0f, 100.0f)]
    [Tooltip("The speed of the flip rotation when crashing.")]
    public float m_GetUpSpeed = 1.0f;

    [Range(0.0f, 3.00f)]
    [Tooltip("The rotation speed of the wheels (depends on the player speed).")]
    public float m_WheelSpeed = 1.0f;

    //View attributes
    [Range(0.0f, 30.0f)] [Header("View Attributes")]
    [Tooltip("The distance forward the player can oversee the environment.")]
    public float m_FieldOfView = 10.0f;

    //Jump attributes
    [Header("Jump Attributes")] [Range(0.0f, 100.0f)]
    [Tooltip("The force upwards to apply when jumping.")]
    public float m_JumpForce = 1.0f;

    [Range(0.0f, 100.0f)]
    [Tooltip("The higher this value, the higher the player will bounce when landing on an obstacle.")]
    public float m_BounceForce = 1.0f;

    [Range(0.0f, 1.0f)]
    [Tooltip("The delay after a player tap before it can starts backflipping.")]
    public float m_BackflipDelay = 0.1f;

    float m_MinGroundHeight = 1.0f;

    [Range(0.0f, 100.0f)]
    [Tooltip("The propulsion made by the jump ramp.")]
    public float m_JumpRampPropulsion = 100.0f;

    [Range(0.0f, 100.0f)]
    [Tooltip("The propulsion made by the jump ramp.")]
    public float m_HighDistance = 10.0f;

    //Crash attributes
    [Header("Crash Attributes")] [Range(0.0f, 60.0f)]
    [Tooltip("The player automatically recovers after this time when bumping (in seconds).")]
    public float m_BumpRecoveryTime = 5.0f;

    [Range(0.0f, 60.0f)]
    [Tooltip("The player automatically recovers after this time when crashing (in seconds).")]
    public float m_CrashRecoveryTime = 5.0f;

    [Range(0.0f, 5.0f)]
    [Tooltip("The time it takes to comeback from a crash when there is no vehicule.")]
    public float m_CrashComebackTime = 1.0f;

    [Range(0.0f, 10.0f)]
    [Tooltip("The number of taps requiered to recover when the player bumped onto an obstacle.")]
    public int m_BumpRecoveryTaps = 5;

    [Range(0.0f, 10.0f)]
    [Tooltip("The number of taps requiered to recover when the player crashed.")]
    public int m_CrashRecoveryTaps = 2;

    [Range(0.0f, 360.0f)]
    [Tooltip("The player crash beginning from this angle.")]
    public float m_CrashAngleStart = 90.0f;

    [Range(0.0f, 360.0f)]
    [Tooltip("The player crash ending with this angle.")]
    public float m_CrashAngleEnd = 270.0f;

    [Range(0.0f, 1.0f)]
    [Tooltip("The factor affecting the speed of the player when he bumps with at least one monkey.")]
    public float m_BumpDeccelerationFactor = 0.1f;

    //Coin attributes
    [Range(0.0f, 20.0f)][Header("Coin Attributes")]
    [Tooltip("The Base Coin Attraction Distance of player")]
    public float m_BaseCoinAttraction = 5.0f;

    #endregion

    #region Getters

    public bool Grounded
    {
        get { return m_Grounded; }
    }

    public GroundInfo GroundBelow
    {
        get { return m_GroundBelow; }
    }

    public GroundInfo GroundFront
    {
        get { return m_GroundFront; }
    }

    public GroundInfo GroundPlatform
    {
        get { return m_GroundPlatform; }
    } 

    public bool Ready
    {
        get { return !bIsPaused; }
    }

    public float CurrentSpeed
    {
        get
        {
            float factor = 1.0f;

            // The stored speed stays raw. The getter multiplies in the powerup modifier and the
            // driver factor, for example 20 × 1.5 × 0.8 = 24, so reading after setting can return
            // a different value.
            if (m_CurrentVehicule.Driver != null)
                factor = m_CurrentVehicule.Driver.m_SpeedFactor;

            return m_CurrentSpeed * m_PowerupInventory.GetSpeedModifier() * factor;
        }

        set { m_CurrentSpeed = value; }
    }

    public float m_DefaultWeight = 1.0f;

    public float CurrentWeight
    {
        get
        {
            float factor = 1.0f;

            if (m_CurrentVehicule.Driver != null)
                factor = m_CurrentVehicule.Driver.m_WeightFactor;

            return m_DefaultWeight * factor;
        }
    }

    public float CurrentBackflipSpeed
    {
        get
        {
            float factor = 1.0f;

            if (m_CurrentVehicule.Driver != null)
                factor = m_CurrentVehicule.Driver.m_BackflipFactor;

            return m_BackflipSpeed * factor;
        }
    }

    #endregion

    #region Inner methods

    public bool InCave
    {
        get { return m_InCave; }
    }

    void Awake()
    {
        m_CoinAttractionDistance = m_BaseCoinAttraction;

        //Get our components
        m_Transform = transform;
        m_Rigidbody = GetComponent<Rigidbody2D>();
        m_DefaultWeight = m_Rigidbody.gravityScale;
        m_CurrentSpeed = m_BaseSpeed;

        //Setup
        m_GroundPlatform = new GroundInfo(Vector2.zero, 0.0f, Vector2.zero);
        m_GroundBelow = new GroundInfo(Vector2.zero, 0.0f, Vector2.zero);
        m_GroundFront = new GroundInfo(Vector2.zero, 0.0f, Vector2.zero);

        //Setup the machine
        InitSM();
    }

    int mGroundFrontAdjustRaycastY = 100;
    /// <summary>
    /// One shared buffer serves every raycast here, so its contents are only valid until the next
    /// cast.
    /// </summary>
    RaycastHit2D[] m_HitsTemp = new RaycastHit2D[8];

    void Start()
    {
        Layer_Ground = LayerMask.NameToLayer("Ground");
        Layer_ObstacleGround = LayerMask.NameToLayer("Obstacle_Ground");
        Layer_SecondGround = LayerMask.NameToLayer("Second_Ground");
        Layer_UnderGround = LayerMask.NameToLayer("Under_Ground");

        GroundBelow_Mask = LayerMask.GetMask("Ground", "Obstacle_Ground", "Second_Ground", "Under_Ground");

        // m_CurrentVehicule is null until this runs, and Update and FixedUpdate use it unguarded.
        SpawnCurrentVehicule();

        mLastPosition = transform.position;
        // Awake set the base speed. Starting at 0 lets SmoothAcceleration ramp up.
        m_CurrentSpeed = 0.0f;
    }

    void Update()
    {
        //We're not pausing
        if (!Singleton<GameManager>.Instance.GamePaused && Singleton<GameManager>.Instance.IntroStart && !Singleton<GameManager>.Instance.GameEnded)
        {
            if (bIsPaused)
            {
                bIsPaused = false;
                // The saved velocity is restored before isKinematic is cleared. On pause the order
                // is reversed: save, zero, then kinematic.
                SetVelocity(mSavedVelocity.x, mSavedVelocity.y);
                m_Rigidbody.isKinematic = false;
                m_CurrentVehicule.SetAnimationSpeed(1.0f, true);
            }

            // This is saved every running frame, before the state machine and collisions run, so
            // OnGroundEnter can restore the pre-impact velocity.
            mSavedVelocity = m_Rigidbody.velocity;

            //Update the ground below
            UpdateGroundBelow();

            UpdateGroundFront();

            UpdateGroundOver();

                UpdateGroundFrontOver();

            SetTint();

            //Update the machine
            m_SM.OnUpdate();
            m_CurrentVehicule.Move(CurrentSpeed);

            //If there's a callback
            if (OnMove != null)
                OnMove(transform.position, GroundBelow);

			mMoveDelta = transform.position.x - mLastPosition.x;
			Singleton<GameManager>.Instance.DistanceTravel(mMoveDelta);

            //Update last position
            mLastPosition = transform.position;
        }

        //We're pausing
        else
        {
            if (!bIsPaused)
            {
                bIsPaused = true;
                mSavedVelocity = m_Rigidbody.velocity;
                SetVelocity(0.0f, 0.0f);
                m_Rigidbody.isKinematic = true;
                m_CurrentVehicule.SetAnimationSpeed(0.0f, true);
            }
        }
    }

    void FixedUpdate()
    {
        //We're not pausing
        if (!Singleton<GameManager>.Instance.GamePaused && Singleton<GameManager>.Instance.IntroStart && !Singleton<GameManager>.Instance.GameEnded)
        {
            //If too far, teleport back the player and set people back in position
            if (m_Transform.position.x > 9000.0f)
            {
                // Past x = 9000 the level is rolled back. The offset handed to RollBackLevel is
                // position.x + 9000, and the same offset is taken off mLastPosition.x and
                // mJumpPos, so the next mMoveDelta and the jump distance in SetJumpScore use
                // values shifted alike. For example, at x = 9001 the offset is 18001.
                mLastPosition.x -= (m_Transform.position.x + 9000.0f);
                mLastPosition.y -= m_Transform.position.y;
                Singleton<GameManager>.Instance.RollBackLevel(m_Transform.position.x + 9000.0f, m_Transform.position.y);
                mJumpPos -= m_Transform.position.x + 9000.0f;
            }

            //Update the machine
            m_SM.OnFixedUpdate();
            // gravityScale is rewritten every physics step from CurrentWeight. m_DefaultWeight is
            // overwritten in Awake by the rigidbody's own gravityScale, so its inspector value is
            // not kept.
            m_Rigidbody.gravityScale = CurrentWeight;

            m_CurrentVehicule.RotateWheels(CurrentSpeed * m_WheelSpeed);
            m_CurrentVehicule.SetSpeed(CurrentSpeed);

            //Pass through obstacle grounds while going up, or when crashing onto a platform
            bool l_IgnoreObstacleGround = m_Rigidbody.velocity.y > 0.0f;

            if (m_Grounded)
                l_IgnoreObstacleGround = false;

            if (IsCrashing(GroundPlatform))
                l_IgnoreObstacleGround = true;

            Physics2D.IgnoreLayerCollision(Singleton<GameManager>.Instance.LAYER_PLAYER, Singleton<GameManager>.Instance.LAYER_OBSTACLE_GROUND, l_IgnoreObstacleGround);
        }
    }

	#endregion

	#region SM methods

	private void InitSM()
    {
        //Create new states
        m_States[(int)States.SLIDE] = new PlayerSlideState(this);
        m_States[(int)States.JUMP] = new PlayerJumpState(this);
        m_States[(int)States.CRASH] = new PlayerCrashState(this);
        m_States[(int)States.RECOVER] = new PlayerRecoverState(this);
        m_States[(int)States.COMEBACK] = new PlayerComebackState(this);
        m_States[(int)States.FLY] = new PlayerFlyState(this);
        m_States[(int)States.DEAD] = new PlayerDeathState(this);

        //We create a new machine with said states
        m_SM.AddState((int)States.SLIDE);
        m_SM.AddState((int)States.JUMP);
        m_SM.AddState((int)States.CRASH);
        m_SM.AddState((int)States.RECOVER);
        m_SM.AddState((int)States.COMEBACK);
        m_SM.AddState((int)States.FLY);
        m_SM.AddState((int)States.DEAD);

        //Add callbacks
        m_SM.AddCallback((int)States.SLIDE, StateMachine.CallbackType.LOAD, m_States[(int)States.SLIDE].OnEnter);
        m_SM.AddCallback((int)States.SLIDE, StateMachine.CallbackType.UPDATE, m_States[(int)States.SLIDE].OnUpdate);
        m_SM.AddCallback((int)States.SLIDE, StateMachine.CallbackType.FIXED_UPDATE, m_States[(int)States.SLIDE].OnFixedUpdate);
        m_SM.AddCallback((int)States.SLIDE, StateMachine.CallbackType.UNLOAD, m_States[(int)States.SLIDE].OnExit);

        m_SM.AddCallback((int)States.JUMP, StateMachine.CallbackType.LOAD, m_States[(int)States.JUMP].OnEnter);
        m_SM.AddCallback((int)States.JUMP, StateMachine.CallbackType.UPDATE, m_States[(int)States.JUMP].OnUpdate);
        m_SM.AddCallback((int)States.JUMP, StateMachine.CallbackType.FIXED_UPDATE, m_States[(int)States.JUMP].OnFixedUpdate);
        m_SM.AddCallback((int)States.JUMP, StateMachine.CallbackType.UNLOAD, m_States[(int)States.JUMP].OnExit);

        m_SM.AddCallback((int)States.CRASH, StateMachine.CallbackType.LOAD, m_States[(int)States.CRASH].OnEnter);
        m_SM.AddCallback((int)States.CRASH, StateMachine.CallbackType.UPDATE, m_States[(int)States.CRASH].OnUpdate);
        m_SM.AddCallback((int)States.CRASH, StateMachine.CallbackType.FIXED_UPDATE, m_States[(int)States.CRASH].OnFixedUpdate);
        m_SM.AddCallback((int)States.CRASH, StateMachine.CallbackType.UNLOAD, m_States[(int)States.CRASH].OnExit);

        m_SM.AddCallback((int)States.RECOVER, StateMachine.CallbackType.LOAD, m_States[(int)States.RECOVER].OnEnter);
        m_SM.AddCallback((int)States.RECOVER, StateMachine.CallbackType.UPDATE, m_States[(int)States.RECOVER].OnUpdate);
        m_SM.AddCallback((int)States.RECOVER, StateMachine.CallbackType.FIXED_UPDATE, m_States[(int)States.RECOVER].OnFixedUpdate);
        m_SM.AddCallback((int)States.RECOVER, StateMachine.CallbackType.UNLOAD, m_States[(int)States.RECOVER].OnExit);

        m_SM.AddCallback((int)States.COMEBACK, StateMachine.CallbackType.LOAD, m_States[(int)States.COMEBACK].OnEnter);
        m_SM.AddCallback((int)States.COMEBACK, StateMachine.CallbackType.UPDATE, m_States[(int)States.COMEBACK].OnUpdate);
        m_SM.AddCallback((int)States.COMEBACK, StateMachine.CallbackType.FIXED_UPDATE, m_States[(int)States.COMEBACK].OnFixedUpdate);
        m_SM.AddCallback((int)States.COMEBACK, StateMachine.CallbackType.UNLOAD, m_States[(int)States.COMEBACK].OnExit);

        m_SM.AddCallback((int)States.FLY, StateMachine.CallbackType.LOAD, m_States[(int)States.FLY].OnEnter);
        m_SM.AddCallback((int)States.FLY, StateMachine.CallbackType.UPDATE, m_States[(int)States.FLY].OnUpdate);
        m_SM.AddCallback((int)States.FLY, StateMachine.CallbackType.FIXED_UPDATE, m_States[(int)States.FLY].OnFixedUpdate);
        m_SM.AddCallback((int)States.FLY, StateMachine.CallbackType.UNLOAD, m_States[(int)States.FLY].OnExit);

        m_SM.AddCallback((int)States.DEAD, StateMachine.CallbackType.LOAD, m_States[(int)States.DEAD].OnEnter);
        m_SM.AddCallback((int)States.DEAD, StateMachine.CallbackType.UPDATE, m_States[(int)States.DEAD].OnUpdate);
        m_SM.AddCallback((int)States.DEAD, StateMachine.CallbackType.FIXED_UPDATE, m_States[(int)States.DEAD].OnFixedUpdate);
        m_SM.AddCallback((int)States.DEAD, StateMachine.CallbackType.UNLOAD, m_States[(int)States.DEAD].OnExit);

        //Set the first one
        m_SM.SetState((int)States.DEAD);
    }

    public State GetState(int i_State)
    {
        return m_States[i_State];
    }

    #endregion

    #region Vehicules

    public void AdjustPlayerStartPosition()
    {
        //Adjust the player position to the ground ath the beginning
        RaycastHit2D hit = Physics2D.Raycast(transform.position, Vector2.down, 300.0f, GroundBelow_Mask);
        Vector2 point = hit.point;

        // A miss leaves point at zero, so a real hit exactly at the origin is also ignored.
        if (point != Vector2.zero)
        {
			transform.position = new Vector2(point.x, point.y);
        }
    }

    /// <summary>
    /// Spawns the default vehicule if we can't find the defined one
    /// </summary>
    private void SpawnDefaultVehicule()
    {
        Vehicule l_Vehicule = null;

        //Let's look for the ID
        for (int i = 0; i < Singleton<DataManager>.Instance.ToyBoxData.m_VehiculeDatas.Count; i++)
        {
            ToyBoxData.VehiculeData l_Data = Singleton<DataManager>.Instance.ToyBoxData.m_VehiculeDatas[i];

            //We find it, let's spawn !
            if (l_Data.m_Prefab.GetComponent<Vehicule>().m_UniqueID == m_DefaultVehicule)
                l_Vehicule = l_Data.m_Prefab.GetComponent<Vehicule>();
        }

        //Spawn it
        SpawnVehicule(l_Vehicule);
    }

    /// <summary>
    /// Spawns the vehicule for this profile
    /// </summary>
    private void SpawnCurrentVehicule()
    {
        int l_CurrentVehiculeID = Singleton<ProfileManager>.Instance.CurrentProfile.m_CurrentVehicule;
        SpawnVehicule(Singleton<VehiculeManager>.Instance.GetVehicule(l_CurrentVehiculeID));
    }

    /// <summary>
    /// Spawns the specified vehicule and attaches it to the player.
    /// </summary>
    /// <param name="i_Vehicule">The vehicule to spawn.</param>
    private void SpawnVehicule(Vehicule i_Vehicule)
    {
        m_CurrentVehicule = Instantiate(i_Vehicule);
        m_CurrentVehicule.transform.SetParent(m_Transform);
        // This is the world-space collider height after parenting. It is reused as the vehicule
        // length and height by every ground probe.
        m_Size = m_CurrentVehicule.GetComponent<Collider2D>().bounds.size.y;
        m_CurrentVehicule.transform.localPosition = new Vector2(0, 0.5f);
        m_CurrentVehicule.OnCrash += BumpFail;
        m_CurrentVehicule.OnCollision += OnCollision;

        m_PowerupInventory.transform.localPosition = new Vector2(0, 0.5f);

        m_CurrentVehicule.OnMonkeySpawned += OnDriverChanged;
        m_CurrentVehicule.OnDriverChanged += OnDriverChanged;

        //Already set driver
        if (m_CurrentVehicule.Driver != null)
            OnDriverChanged(m_CurrentVehicule.Driver);
    }

    /// <summary>
    /// Called when the driver changed.
    /// </summary>
    /// <param name="i_Monkey">The new driver.</param>
    private void OnDriverChanged(Monkey i_Monkey)
    {
        // The inventory is moved under the driver only for the None vehicule. Both monkey spawn
        // and driver change route here.
        if (m_CurrentVehicule.m_UniqueID == VehiculeType.None)
        {
            m_PowerupInventory.transform.SetParent(m_CurrentVehicule.Driver.m_PowerUpPosition, false);
            m_PowerupInventory.transform.localPosition = Vector3.zero;
        }
    }

    #endregion

    #region HELPERS

    public bool IsCrashing(GroundInfo _ground) {
		
		// The slope angle is negated for normals leaning right and then mapped to 0..360, and the
		// crash window [start, end) is shifted by it. For example, with a normal 20° to the right
		// the slope is -20, then 340. Defaults 90/270 become 70 and 250, so a player at 180° is
		// crashing.
		float l_Angle = Vector2.Angle(Vector2.up, _ground.m_Normal);

		// Check if the slope is negative or positive
		if ( _ground.m_Normal.x > 0)
			l_Angle *= -1;
	
	
		// Make it positive for the comparisons
		l_Angle = ConvertAngleToPositive(l_Angle);

		// Get the player angle
		float l_Player = m_Transform.rotation.eulerAngles.z;

		// Check if the player angle is inside the delimiters (need to take into account negative or positive slopes)
		if ((l_Player >= SumAngles(m_CrashAngleStart, l_Angle)) && (l_Player < SumAngles(m_CrashAngleEnd, l_Angle)))
			return (true);

		else
			return (false);

	}

	/// <summary>
	/// Handles angle overlapping
	/// </summary>
	/// <param name="angle1">First angle</param>
	/// <param name="angle2">Second angle</param>
	/// <returns>Sum of angle1 and angle2</returns>
	float SumAngles(float angle1, float angle2)
	{
		// Both inputs are expected in [0, 360), so the sum is below 720 and one subtraction wraps
		// it. For example, 300 + 100 gives 40.
		float o = angle1 + angle2;

		if (o >= 360.0f)
			o -= 360.0f;
		
		return (o);
	}

	private void UpdateGroundBelow()
	{
		// We grounded if ground is right below or in front of us
		bool IsGrounded = false;

        float l_GroundDistance = int.MaxValue;

        // The ray is starting from the back of the vehicule
        Vector3 l_RayStart = m_CurrentVehicule.transform.position;
        // The ray starts half of m_Size behind the vehicule's centre.
        l_RayStart.x -= m_Size / 2;

        // Only the first 8 hits fit in m_HitsTemp. Later hits are dropped.
        int hitsTempLength = Physics2D.RaycastNonAlloc(l_RayStart, Vector2.down, m_HitsTemp, 250f, GroundBelow_Mask);

        for (int i = 0; i < hitsTempLength; i++)
        {
            if (m_HitsTemp[i].distance < l_GroundDistance)
            {

                // m_GroundPlatform is only overwritten when the nearest hit so far is on
                // Obstacle_Ground. Otherwise it keeps the last platform seen.
                if (m_HitsTemp[i].collider.gameObject.layer == Layer_ObstacleGround)
                {
                    m_GroundPlatform.m_Position = m_HitsTemp[i].point;
                    m_GroundPlatform.m_DistanceFromPlayer = m_HitsTemp[i].distance;
                    m_GroundPlatform.m_Normal = m_HitsTemp[i].normal;
                    m_GroundPlatform.m_Layer = LayerMask.LayerToName(m_HitsTemp[i].collider.gameObject.layer);
                }

                m_GroundBelow.m_Position = m_HitsTemp[i].point;
                m_GroundBelow.m_DistanceFromPlayer = m_HitsTemp[i].distance;
                m_GroundBelow.m_Normal = m_HitsTemp[i].normal;
                m_GroundBelow.m_Layer = LayerMask.LayerToName(m_HitsTemp[i].collider.gameObject.layer);

                // The grounded threshold is vehicule height plus m_MinGroundHeight. For example,
                // m_Size 2 gives 3.
                float l_CurrentGroundDistance = m_Size + m_MinGroundHeight;
                if (m_HitsTemp[i].distance < l_CurrentGroundDistance)
                    IsGrounded = true;

                l_GroundDistance = m_HitsTemp[i].distance;

            }

            // Height tracking uses every Ground or Under_Ground hit, not just the nearest.
            // Distances are truncated to int. The maximum is reset in OnGroundLeave and read by
            // SetJumpScore.
            if (m_HitsTemp[i].collider.gameObject.layer == Layer_Ground || m_HitsTemp[i].collider.gameObject.layer == Layer_UnderGround)
            {
                if ((int)m_HitsTemp[i].distance > mHighestHeightJump)
                {
                    mHighestHeightJump = (int)m_HitsTemp[i].distance;
			    }
                
                Singleton<ChallengesManager>.Instance.SetChallenges(ChallengesManager.ChallengesType.JumpHeight, (int) m_HitsTemp[i].distance);

                if (m_HitsTemp[i].distance > 15.0f && m_SM.CurrentState != (int)States.FLY)
                    Singleton<TutorialManager>.Instance.ShowTutorial(TutorialId.Flip);
            }
		}

        // Additional check along the vehicule's down axis
        float l_PlayerGroundDistance = m_Size + m_MinGroundHeight;                         

		// We check all possible clamping (we don't want to glitch in obstacle ground/air
		l_GroundDistance = int.MaxValue;

        // This second ray follows the vehicule's own down axis, with length grounded threshold +
        // 1, so a tilted vehicule close to a slope still counts as grounded. It can only set
        // grounded, never clear it.
        hitsTempLength = Physics2D.RaycastNonAlloc(l_RayStart, -m_CurrentVehicule.transform.up, m_HitsTemp, l_PlayerGroundDistance + 1, GroundBelow_Mask);
        
		for (int i = 0; i < hitsTempLength; i++)
		{
            if (m_HitsTemp[i].collider.gameObject.layer == Layer_Ground ||
                m_HitsTemp[i].collider.gameObject.layer == Layer_ObstacleGround ||
                m_HitsTemp[i].collider.gameObject.layer == Layer_SecondGround ||
                m_HitsTemp[i].collider.gameObject.layer == Layer_UnderGround )
            {
                if (m_HitsTemp[i].distance < l_GroundDistance)
                {
                    // If the platform distance is less than allowed, we've landed
                    if (m_HitsTemp[i].distance < l_PlayerGroundDistance)
                        IsGrounded = true;

                    l_GroundDistance = m_HitsTemp[i].distance;
                }
            }
        }
		
		// Land or leave Sliding
		if (IsGrounded == false && m_Grounded == true)
			OnGroundLeave();
	}

	/// <summary>
	/// Updates the ground the player has over it
	/// </summary>
	private void UpdateGroundOver()
	{
		// The ray is starting from the middle of the player
		Vector3 position = m_CurrentVehicule.transform.position;
		position.y += m_Size / 2;

		// Generate the ray
		int hits = Physics2D.RaycastNonAlloc(position, Vector2.up, m_HitsTemp, 100.0f, Singleton<GameManager>.Instance.LAYER_GROUND.value);

		// Any ground within 100 units above the vehicule's top means in a cave. OnCave fires only
		// on change.
		if (hits > 0 && !m_InCave)
		{
			m_InCave = true;
			
			if (OnCave != null)
				OnCave(m_InCave);
		}
		else if (hits <= 0 && m_InCave)
		{
			m_InCave = false;
			
			if (OnCave != null)
				OnCave(m_InCave);
		}
	}

	Vector2 m_RayPos = Vector2.zero;
	
	/// <summary>
	/// Updates the information about the ground in front of the player
	/// </summary>
	private void UpdateGroundFront()
	{
		// The ray is starting from in front of the player
		m_RayPos.x = m_Transform.position.x + m_FieldOfView;
		m_RayPos.y = m_Transform.position.y + mGroundFrontAdjustRaycastY;

		// Perform the ray
		int hits = Physics2D.RaycastNonAlloc(m_RayPos, Vector2.down, m_HitsTemp, 500.0f, GroundBelow_Mask);

		// We look for the closest hit to the player height
		float l_DistanceDifferentialHeight = 1000.0f;
		float l_CurrentHeight = 0.0f;

		for (int i = 0; i < hits; i++)
		{
			// While m_PredictCave is set, Ground hits are skipped and only Under_Ground counts.
			// m_PredictCave is written by UpdateGroundFrontOver, which runs after this in Update,
			// so the value used here is the one from the previous frame.
			if ((m_HitsTemp[i].collider.gameObject.layer == Layer_Ground && !m_PredictCave) || m_HitsTemp[i].collider.gameObject.layer == Layer_UnderGround )
			{
				// Adjust it
				l_CurrentHeight = m_HitsTemp[i].distance - mGroundFrontAdjustRaycastY - (m_Size / 2);

				if (Mathf.Abs(l_CurrentHeight) < l_DistanceDifferentialHeight)
				{	
					l_DistanceDifferentialHeight = Mathf.Abs(l_CurrentHeight);
					m_GroundFront.m_Position = m_HitsTemp[i].point;
					m_GroundFront.m_DistanceFromPlayer = l_CurrentHeight;
					m_GroundFront.m_Normal = m_HitsTemp[i].normal;
				}
			}
		}
	}

	private void UpdateGroundFrontOver()
	{
		// The ray is starting from in front of the player
		m_RayPos.x = m_Transform.position.x + m_FieldOfView;
		// This starts 5 units above the player's top, m_FieldOfView ahead, to predict a cave
		// before entering it.
		m_RayPos.y = m_Transform.position.y + (m_Size / 2) + 5.0f;

		// Perform the ray
		int hits = Physics2D.RaycastNonAlloc(m_RayPos, Vector2.up, m_HitsTemp, 100.0f, Singleton<GameManager>.Instance.LAYER_GROUND.value);
		
		if (hits > 0)
		{
			m_PredictCave = true;
		}
		else
		{
			m_PredictCave = false;
		}
	}

	private float m_LerpSpeed = 2.0f;

	private void SetTint()
	{
		if (m_InCave)
		{
			if (m_CurrentTint < 1.0f)
			{
				// The tint fades in at 2 per second (0.5 s) and out five times faster (0.1 s). The
				// vehicule is only told while the value changes.
				m_CurrentTint += Time.deltaTime * m_LerpSpeed;

				if (m_CurrentTint >= 1.0f)
					m_CurrentTint = 1.0f;

				m_CurrentVehicule.SetTint(m_CurrentTint);
			}
		}
		else
		{
			if (m_CurrentTint > 0.0f)
			{
				m_CurrentTint -= Time.deltaTime * m_LerpSpeed * 5.0f;

				if (m_CurrentTint <= 0.0f)
					m_CurrentTint = 0.0f;

				m_CurrentVehicule.SetTint(m_CurrentTint);
			}
		}
	}
	
	public void SetVelocity(float x, float y)
	{
		// The cached vector avoids allocation. Set overwrites both components.
		m_velTemp = m_Rigidbody.velocity;
		m_velTemp.Set(x, y);
		m_Rigidbody.velocity = m_velTemp;
	}

	Vector2 m_velTemp = new Vector2();
	
	/// <summary>
	/// Lerps player rotation to align through the slope being stepped on
	/// </summary>
	public void SmoothFaceSlope( float i_Speed )
	{
		// Calculate angle between two vectors
		float l_Angle = Vector2.Angle(Vector2.up, m_GroundBelow.m_Normal);

		// Don't forget, we need to calculate negative/positive angle. Since it's the base, invert
		l_Angle = (m_GroundBelow.m_Normal.x > 0) ? 360.0f - l_Angle : l_Angle;

		// Set the player rotation to a lerped slope rotation
		SmoothRotateTo(Quaternion.Euler(0.0f, 0.0f, l_Angle), i_Speed);
	}

	/// <summary>
	/// Make the player face the slope he's stepping on
	/// </summary>
	public void FaceSlope()
	{
		// Calculate angle between two vectors
		float l_Angle = Vector2.Angle(Vector2.up, GroundBelow.m_Normal);

		// Don't forget, we need to calculate negative/positive angle. Since it's the base, invert
		l_Angle = (GroundBelow.m_Normal.x > 0) ? 360.0f - l_Angle : l_Angle;

		// Set rotation
		transform.rotation = Quaternion.Euler(0, 0, l_Angle);
	}

	/// <summary>
	/// Determines whether player is facing the slope he's stepping on
	/// </summary>
	/// <returns>True/False</returns>
	public bool IsFacingSlope()
	{
		// Calculate angle between two vectors
		float l_Angle = ConvertAngleToPositive(GetSlopeAngle());

		// Check if the player angle is facing the slope (with a safe distance, because it's impossible to be identical) 
		float l_Player = m_Transform.rotation.eulerAngles.z;
		
		// A tolerance of ±2° is allowed, since exact equality is never reached.
		if ((l_Player >= l_Angle - 2) && (l_Player <= l_Angle + 2))
			return (true);

		else
			return (false);
	}
	
	/// <summary>
	/// Gets the slope angle.
	/// </summary>
	/// <returns>The slope angle.</returns>
	public float GetSlopeAngle()
	{
		// Calculate angle between two vectors
		float l_Angle = Vector2.Angle(Vector2.up, m_GroundBelow.m_Normal);

		// Don't forget, we need to calculate negative/positive angle. Since it's the base, invert
		l_Angle = (m_GroundBelow.m_Normal.x > 0) ? l_Angle * -1 : l_Angle;

		// Return angle
		return l_Angle;
	}

	/// <summary>
	/// Returns the angle under the format for positive only format
	/// </summary>
	/// <param name="angle">The angle to convert</param>
	/// <returns>The convert angle</returns>
	private float ConvertAngleToPositive( float angle )
	{
		// This maps (-180, 0) onto (180, 360), for example -20 to 340.
		return ( (angle < 0) ? 360 + angle : angle );
	}
	
	public void SmoothRotateTo(Quaternion rotation, float speed)
	{
		// speed is the maximum number of degrees per call, not per second, so callers scale it
		// themselves.
		Quaternion l_Target = Quaternion.RotateTowards(m_Transform.rotation, rotation, speed);
		m_Transform.rotation = l_Target;
	}
	
	public void Rotate(float angle)
	{
		m_Transform.Rotate(0, 0, angle);
	}

    /// <summary>
    /// Returns true if the player is in a stunned state.
    /// </summary>
    /// <returns></returns>
    public bool IsStunned()
    {
        //In crash mode, in recover mode or in comeback mode
        if (m_SM.CurrentState == (int)States.CRASH || m_SM.CurrentState == (int)States.RECOVER || m_SM.CurrentState == (int)States.COMEBACK)
            return true;

        return false;
    }

    /// <summary>
    /// Return true if the player is standing on an obstacle.
    /// </summary>
    /// <returns></returns>
    public bool IsOnPlatform()
    {
        // These compare against names stored by UpdateGroundBelow via LayerToName.
        if (GroundBelow.m_Layer == "Obstacle_Ground" || GroundBelow.m_Layer == "Second_Ground")
            return true;

        return false;
    }

	/// <summary>
	/// Player jumping action
	/// </summary>
	public void Jump(Vector2 i_Force)
	{
		// Reset vertical velocity to 0
		float l_Y = Mathf.Max(0.0f, m_Rigidbody.velocity.y);
		SetVelocity(m_Rigidbody.velocity.x, l_Y);

		// Add the jump force
		m_Rigidbody.AddForce(i_Force, ForceMode2D.Impulse);

		// Leave the ground
		OnGroundLeave();

		// Spawn FX
		GameObject l_FX = Singleton<PoolManager>.Instance.GetObjectForType(m_RampPropulsionFX.name, false);
		l_FX.transform.position = GroundBelow.m_Position;
		l_FX.transform.localScale = Vector3.one;
	}


	/// <summary>
	/// Bounce the player off the obstacle.
	/// </summary>
	public void Bounce(Obstacle i_Obstacle)
	{
		// Reset vertical velocity to 0
		SetVelocity(m_Rigidbody.velocity.x, 0.0f);

		// Add the jump force
		m_Rigidbody.AddForce(new Vector2(0, m_BounceForce), ForceMode2D.Impulse);

        //Score
        Singleton<ScoreManager>.Instance.BounceObject();

		// Leave the ground
		OnGroundLeave();

		m_CurrentVehicule.Bounce();

		// Bounce spends no invincible bumps. It only notifies the obstacle while some remain.
		if (m_InvincibleBumps > 0 && i_Obstacle != null && i_Obstacle.gameObject.activeSelf)
			i_Obstacle.OnPlayerBump();
	}
	
	/// <summary>
	/// Accelerates the player
	/// </summary>
	public void SmoothAcceleration(float speed)
	{
		// Lerp clamps t to 1, so speed approaches the base speed with an exponential ease. For
		// example, from 0 at speed 1 and dt 0.02, the first step reaches 0.4.
		m_CurrentSpeed = Mathf.Lerp(m_CurrentSpeed, m_BaseSpeed, speed * Time.deltaTime);
	}
	
	/// <summary>
	/// Decelerates the player 
	/// </summary>
	/// <param name="speed">The speed of deceleration.</param>
	public void SmoothDecceleration(float speed)
	{
		m_CurrentSpeed = Mathf.Lerp(m_CurrentSpeed, 0, speed * Time.deltaTime);
	}
	
	public void SetSpeed( float i_Speed )
	{
		m_CurrentSpeed = i_Speed;
	}

	/// <summary>
	///  Player start jumping. This is called when the player taps the screen.
	/// </summary>
	public void StartJump()
	{
		// We have a specific state for this
		if (m_SM.CurrentState == (int)States.SLIDE && m_SM.NextState != (int)States.FLY)
        {
			((PlayerSlideState)GetState((int)States.SLIDE)).StartJump();
            Singleton<TutorialManager>.Instance.SetTutorialDone(TutorialId.Jump);
        }
	}
	
	/// <summary>
	/// Start flying
	/// </summary>
	public void StartFlying(Parrot i_Flyer)
	{
		m_CurrentVehicule.Fly();
		((PlayerFlyState)GetState((int)States.FLY)).m_Flyer = i_Flyer;
		m_SM.SetState((int)States.FLY);
	}

	/// <summary>
	/// Player start flipping backwards. This is called when the player holds the screen.
	/// </summary>
	public void BackFlip()
	{
		// We have a specific state for this
		if (m_SM.CurrentState == (int)States.JUMP)
			((PlayerJumpState)GetState((int)States.JUMP)).BackFlip();
	}

	/// <summary>
	/// Player stop flipping backwards. This is called when the player holds the screen.
	/// </summary>
	public void StopBackFlip()
	{
		// We have a specific state for this
		if (m_SM.CurrentState == (int)States.JUMP)
			((PlayerJumpState)GetState((int)States.JUMP)).StopBackFlip();
	}
	
	/// <summary>
	/// Try to recover from a crash
	/// </summary>
	public void TryRecover(PointerEventData i_Data)
	{
		if (m_SM.CurrentState == (int)States.RECOVER)
		{
			((PlayerRecoverState)GetState((int)States.RECOVER)).TryRecover();
			
			if (OnRecoverAttempt != null)
				OnRecoverAttempt(i_Data);
		}
	}
	
	/// <summary>
	/// Player has landed
	/// </summary>
	public void Land()
	{
		// Both are captured before SetJumpScore, which reads mLandGO.layer and mLandPos.
		mLandGO = GetGroundBelow();
		mLandPos = m_Transform.position.x;

		// We go back to the slide state
		m_SM.SetState((int)States.SLIDE);

		// We see if we've done backflip
		int l_Backflips = ((PlayerJumpState)GetState((int)States.JUMP)).m_BackflipCount;

        SetJumpScore(l_Backflips);

		if (l_Backflips > 0)
        {
            Singleton<ChallengesManager>.Instance.SetChallenges(ChallengesManager.ChallengesType.BackflipTimes, l_Backflips);

            Singleton<BadgeManager>.Instance.Notify(BadgeID.ID.FlippingGood, l_Backflips);

            m_PowerupInventory.AddPowerup(PowerupType.Landing);

            // Invoke looks the method up by name, so renaming DelaySpeedboostTuto silently stops
            // the call.
            Invoke("DelaySpeedboostTuto", 0.05f);
        }

		// Play land FX
		m_CurrentVehicule.Land(l_Backflips > 0);
	}

    public void DelaySpeedboostTuto()
    {
        Singleton<TutorialManager>.Instance.ShowTutorial(TutorialId.SpeedBoost);
    }

    /// <summary>
    /// Player has crashed
    /// </summary>
    public void Crash()
	{
		// Play collision FX
		m_CurrentVehicule.Crash();
		
		// We set the player to recover and crash mode
		((PlayerRecoverState)GetState((int)States.RECOVER)).m_Recovery = m_CrashRecoveryTaps;
		((PlayerRecoverState)GetState((int)States.RECOVER)).m_RecoveryTime = m_CrashRecoveryTime;
		((PlayerRecoverState)GetState((int)States.RECOVER)).m_Mode = PlayerRecoverState.CRASH;
		
		((PlayerCrashState)GetState((int)States.CRASH)).m_Mode = PlayerCrashState.CRASH;
		
		// Tumble FX
		GameObject l_FX = Singleton<PoolManager>.Instance.GetObjectForType(m_TumbleFX.name, false);
		l_FX.transform.position = new Vector3( transform.position.x, transform.position.y - (m_Size / 2), transform.position.z );
		l_FX.transform.localScale = Vector3.one;
		
		// And set it up
		m_SM.SetState((int)States.CRASH);
	}

    /// <summary>
    /// Player has bumped into an obstacle
    /// </summary>
    public void BumpFail()
    {
		// Only bump if the player isn't already in a crash 
        if (!IsCrashing(GroundBelow))
        {
			m_CurrentVehicule.SetHurtAnimation();
			((PlayerRecoverState)GetState((int)States.RECOVER)).m_Recovery = m_BumpRecoveryTaps;
			((PlayerRecoverState)GetState((int)States.RECOVER)).m_RecoveryTime = m_BumpRecoveryTime;
			((PlayerRecoverState)GetState((int)States.RECOVER)).m_Mode = PlayerRecoverState.BUMP;
			
			((PlayerCrashState)GetState((int)States.CRASH)).m_Mode = PlayerCrashState.BUMP;

			// Set it up
			m_SM.SetState((int)States.CRASH);
		}
        
        // It's a crash if the player crashed onto a railing, else its a simple bump
        else
        {
			Crash();
		}
    }

    /// <summary>
    /// Bump the player without the "failure" part.
    /// </summary>
    public void Bump()
    {
        // Permanent invincibility takes precedence and consumes nothing. Otherwise each bump
        // either spends one invincible bump or cuts speed, for example 20 × 0.1 = 2.
        if (m_InvincibleBumps <= 0 && !m_ParmanentInvincibility)
        {           
            // Slow down player because of impact
            m_CurrentSpeed *= m_BumpDeccelerationFactor;
            m_CurrentVehicule.Hit();
        }
       
        else if (!m_ParmanentInvincibility)
            m_InvincibleBumps--;
    }

	public void SetFlyerGoal(int i_Goal)
	{
		if (m_SM.CurrentState == (int)States.FLY) {
			((PlayerFlyState)GetState((int)States.FLY)).SetGoalDirection(i_Goal);
		}
	}

	/// <summary>
	/// Gets the gameObject below the player.
	/// </summary>
	/// <returns>The ground below.</returns>
	public GameObject GetGroundBelow()
	{
		// A miss within 250 units leaves collider null, and the access throws.
		return (Physics2D.Raycast(m_Transform.position, new Vector2(0, -1), 250.0f, Singleton<GameManager>.Instance.LAYER_GROUND.value | Singleton<GameManager>.Instance.LAYER_OBSTACLE_GROUND_MASK.value | Singleton<GameManager>.Instance.LAYER_SECOND_GROUND_MASK.value | Singleton<GameManager>.Instance.LAYER_UNDER_GROUND_MASK.value).collider.gameObject);
	}

    private void SetJumpScore(int _backflips)
    {
        // The distance is the x at landing minus the x recorded in OnGroundLeave, truncated to
        // int. A jump is high when the largest ground distance seen exceeds 100 and the landing
        // object is on Obstacle_Ground. A combo also needs at least one backflip.
        float l_JumpDistance = mLandPos - mJumpPos;
        bool isHigh = false;

        if (mHighestHeightJump > 100 && mLandGO.layer == Layer_ObstacleGround)
        {
            isHigh = true;
        }

        bool isCombo = false;
        if (isHigh && _backflips >= 1)
        {
            isCombo = true;
        }
    
        Singleton<ScoreManager>.Instance.Landing((int)l_JumpDistance, _backflips, m_CurrentVehicule.CarriedMonkeysCount, isHigh, isCombo);
    }

    public void OnSecondChance()
    {
		// Coming back from a crash or recovery goes through COMEBACK. Anything else resumes
		// sliding.
		if (m_SM.PreviousState == (int)States.CRASH || m_SM.PreviousState == (int)States.RECOVER) {
			m_SM.SetState((int)States.COMEBACK);
		} else {
			m_SM.SetState((int)States.SLIDE);
		}

        m_PowerupInventory.AddPowerup(PowerupType.Landing);


    }

    /// <summary>
    /// Event callback when the player lands.
    /// </summary>
    private void OnGroundEnter(int mMaskCollide)
    {
        m_Grounded = true;

        // Landing only matters while jumping or about to jump, and not when a switch to FLY is
        // pending. m_Grounded is set first either way.
        if (m_SM.CurrentState == (int)States.JUMP || m_SM.NextState == (int)States.JUMP)
        {
			if (m_SM.NextState != (int)States.FLY) {
				if (IsCrashing(GroundBelow))
				{
					if(mMaskCollide == Layer_ObstacleGround)
					{
						Physics2D.IgnoreLayerCollision(Singleton<GameManager>.Instance.LAYER_PLAYER, Singleton<GameManager>.Instance.LAYER_OBSTACLE_GROUND, true);
						// Landing at a crash angle on obstacle ground does not crash. Collision
						// with that layer is switched off and the velocity saved in Update this
						// frame is put back, which cancels the impact so the player falls through.
						// FixedUpdate keeps the layer ignored while IsCrashing(GroundPlatform)
						// holds.
						SetVelocity(mSavedVelocity.x, mSavedVelocity.y);
					}
					else
					{
						Crash();
					}
				}
				else
				{
					Land();
					if (mMaskCollide == Layer_Ground || mMaskCollide == Layer_SecondGround || mMaskCollide == Layer_UnderGround)
					{
						// The camera follows the player only when landing on obstacle ground in a
						// world part listed as high air. In that branch it is otherwise left
						// unchanged.
						Singleton<GameManager>.Instance.m_Camera.m_FocusPlayer = false;
					}
					else
					{
						for (int i = 0; i < LevelManager.Instance.m_HighAir_WorldPart.Count; i++)
						{
							if (LevelManager.Instance.m_CurrentWorldPart == LevelManager.Instance.m_HighAir_WorldPart[i])
							{
								Singleton<GameManager>.Instance.m_Camera.m_FocusPlayer = true;
							}
						}
					}

				}
            }
		}
    }

    /// <summary>
    /// Event callback when the player leaves the ground.
    /// </summary>
    private void OnGroundLeave()
    {
        // These reset even when the state does not change, for example on Bounce from FLY, so the
        // jump record always starts at the last take-off.
        mHighestHeightJump = 0;
        mJumpPos = m_Transform.position.x;
        m_Grounded = false;

        // Only SLIDE goes to JUMP here, and not when FLY is pending.
        if (m_SM.CurrentState == (int)States.SLIDE || m_SM.NextState == (int)States.SLIDE)
        {
			if (m_SM.NextState != (int)States.FLY) {
				m_SM.SetState((int)States.JUMP);
			}
		}
    }

	/// <summary>
	/// Raises the collision event from the vehicule
	/// </summary>
	/// <param name="coll">Coll.</param>
	private void OnCollision(Collision2D coll)
	{
		if (coll.gameObject.layer == Layer_Ground || coll.gameObject.layer == Layer_ObstacleGround || coll.gameObject.layer == Layer_SecondGround || coll.gameObject.layer == Layer_UnderGround)
		{
			// Only contacts below the player's position + 0.5 count as ground. 0.5 matches the
			// vehicule's local offset set in SpawnVehicule. At least one contact point is assumed.
			if (coll.contacts[0].point.y < transform.position.y + 0.5f)
			{
				if (coll.gameObject.tag == ("Obstacle_Rock") || coll.gameObject.tag == ("Obstacle_Log"))
				{
					Bounce(coll.gameObject.GetComponentInParent<Obstacle>());
				}
				else
				{
					if (m_SM.CurrentState == (int)States.FLY)
					{
						bool l_HighBoost = ((PlayerFlyState)GetState((int)States.FLY)).HighBoost;

						// With HighBoost active, ground contact is ignored entirely and no landing
						// happens.
						if (!l_HighBoost)
							((PlayerFlyState)GetState((int)States.FLY)).StopFlying();
						else
							return;
					}
					OnGroundEnter(coll.gameObject.layer);
				}
			}
		}
	}

    /// <summary>
    /// Raises the collider exit event
    /// </summary>
    /// <param name="_collider">Collider</param>
    private void OnCollisionExit2D(Collision2D _collider)
    {
        if (_collider.gameObject.tag == "Jump")
        {
            Singleton<ScoreManager>.Instance.RampLaunch();
        }
    }

    /// <summary>
    /// Raises the landing collision event. This is called by the vehicule.
    /// </summary>
    /// <param name="i_Collider">The collider we collided with.</param>
    public void OnLandingCollision(GameObject i_Collider)
    {
        if (OnLanding != null)
            OnLanding(i_Collider.tag);

        if (i_Collider.tag == "Obstacle_Log" || i_Collider.tag == "Obstacle_Branch")
            Singleton<ChallengesManager>.Instance.SetChallenges(ChallengesManager.ChallengesType.LandObstacle_Log, 1);

        if (i_Collider.tag == "Obstacle_Rock")
            Singleton<ChallengesManager>.Instance.SetChallenges(ChallengesManager.ChallengesType.LandObstacle_Rock, 1);

        if (i_Collider.tag == "Obstacle_Cabin")
            Singleton<ChallengesManager>.Instance.SetChallenges(ChallengesManager.ChallengesType.LandCabin, 1);

        if (i_Collider.tag == "Platform")
            Singleton<ChallengesManager>.Instance.SetChallenges(ChallengesManager.ChallengesType.LandPlatform, 1);

        //Save travel distance
        m_LandTravel = Singleton<GameManager>.Instance.DistanceDone;
    }

    /// <summary>
    /// Raises the landing exit event. This is called by the vehicule.
    /// </summary>
    /// <param name="i_Collider">The collider we collided with.</param>
    public void OnLandingExit(GameObject i_Collider)
    {
        //Compute travel distance
        float i_TravelDistance = Singleton<GameManager>.Instance.DistanceDone - m_LandTravel;

        if (OnObjectTravel != null)
            OnObjectTravel(i_Collider.tag, i_TravelDistance);

        if (i_Collider.tag == "Platform")
            Singleton<ChallengesManager>.Instance.SetChallenges(ChallengesManager.ChallengesType.TravelPlatform, (int)i_TravelDistance);

        if (i_Collider.gameObject.tag == "Jump")
        {
			Singleton<ChallengesManager>.Instance.SetChallenges(ChallengesManager.ChallengesType.Ramp_Launch, 1);

			// Adding proportional force related to the time the player passed on the ramp
			if (m_SM.CurrentState != (int)States.JUMP && i_TravelDistance >= 1.0f)
            	m_Rigidbody.AddForce(new Vector2( 0, m_JumpRampPropulsion ), ForceMode2D.Impulse);
        }
    }

	private Vector2 mSavedVelocity = Vector2.zero;

	/// <summary>
	/// Called when the player presses down while recovering
	/// </summary>
    public void OnTryRecoverDown()
    {
        if (m_SM.CurrentState == (int)States.RECOVER)
        {
            m_CurrentVehicule.Shake();
        }
    }

    public void OnRollback(float x, float y)
    {
        m_PowerupInventory.OnRollback();
        m_HasRollbacked = true;
        // Each rollback schedules a completion 0.75 s later. The first completion clears the flag,
        // so later ones in the same window do nothing. Invoke uses the method name.
        Invoke("OnRollbackComplete", 0.75f);
    }

    public void OnRollbackComplete()
    {
        if (m_HasRollbacked)
        {
            m_PowerupInventory.OnRollbackComplete();
            m_HasRollbacked = false;
        }
    }	
	#endregion

}
