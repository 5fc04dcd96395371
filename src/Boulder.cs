/*
 * Moves a boulder that rolls after the player along x. FixedUpdate calls Move only after the intro
 * has started and while the game is unpaused. Otherwise it switches the body to kinematic. It
 * spins the visual on every unpaused physics step. Update recomputes the slow-mode flag each
 * frame. Move reads that flag to ease m_CurrentSpeed toward m_Speed or toward zero, then writes
 * the horizontal velocity. Move also raycasts downward, storing the ground hit that the next
 * slow-mode check reads and tilting the shadow to the slope. Ground collisions add an upward
 * bounce and show or hide the trail effect.
 */
using UnityEngine;

public class Boulder : InteractiveElement
{
    public GameObject m_Visual;
    public GameObject m_Trigger;

    private Rigidbody2D m_Rigidbody;
    private HUDWindow m_HUD;

    [Tooltip("The speed of the boulder.")]
    public float m_Speed = 30.0f;

    [Tooltip("The acceleration speed of the boulder.")]
    public float m_AccelerationSpeed = 2.0f;


    [Tooltip("The decceleration factor affecting the boulder in slow mode.")]
    public float m_DeccelerationFactor = 2.0f;


    [Tooltip("The speed of the rotation of the boulder.")]
    public float m_RotationSpeed = 1.0f;

    [Tooltip("The bounciness of the boulder.")]
    public float m_Bounciness = 10.0f;

    [Tooltip("The threshold where the boulder starts slowing down when player is stunned on a platform.")]
    public float m_SlowThreshold = 5.0f;

    [Tooltip("The threshold the boulder can't reach when the player is stunned on a platform.")]
    public float m_StopThreshold = 1.0f;

    /// <summary>
    /// Applied only when CurrentSpeed is read, so m_CurrentSpeed still eases toward the unscaled
    /// m_Speed. With m_CurrentSpeed 30 and a factor of 1.5 the boulder moves at 45.
    /// </summary>
    private float m_DifficultyFactor = 1.0f;
    public float CurrentSpeed { get { return m_CurrentSpeed * m_DifficultyFactor; } }

    private bool m_SlowMode = false;
    private float m_CurrentSpeed = 0.0f;

    /// <summary>
    /// Holds the most recent hit from GetGroundBelow. CheckForSlowMode reads its layer name.
    /// </summary>
    private GroundInfo m_GroundBelow;

    [Header("Fx trail")]
    public GameObject mFxBoulder;
    private Transform m_Transform;
    public Transform m_ShadowTransform;

    private bool m_ShowTrail = true;

    public string mFxHit = string.Empty;

    private int Layer_Mask;

    private void Awake()
    {
        m_Rigidbody = GetComponent<Rigidbody2D>();
        m_Transform = transform;

        mFxBoulder.SetActive(false);

        m_CurrentSpeed = m_Speed;

        // An empty layer name keeps the under-platform slow-mode test false until the first
        // raycast stores a real hit.
        m_GroundBelow = new GroundInfo(Vector2.zero, 0, Vector2.zero, string.Empty);
    }

    public override void Start()
    {
        base.Start();
        // GetGroundBelow uses this mask, which stays 0 until Start has run.
        Layer_Mask = LayerMask.GetMask("Ground", "Under_Ground");
    }

    private void FixedUpdate()
    {
        if (!GameManager.Instance.GamePaused)
        {
            if (GameManager.Instance.IntroStart)
                Move();
            else
                m_Rigidbody.isKinematic = true;

            Rotate(-m_RotationSpeed * Time.deltaTime);
        }
        else
            m_Rigidbody.isKinematic = true;
    }

    public override void Update()
    {
        base.Update();

        CheckForSlowMode();
    }

    private void CheckForSlowMode()
    {
        // Reset every frame, so slow mode lasts only while its conditions hold.
        m_SlowMode = false;

        Player player = GameManager.Instance.m_Player;

        if(player!=null)
        {
            bool stunnedOnPlatform = player.IsStunned() && player.IsOnPlatform();
            bool stunnedUnderPlatform = player.IsStunned() && !player.IsOnPlatform() && m_GroundBelow.m_Layer == "Under_Ground" && !player.InCave;

            if (stunnedOnPlatform || stunnedUnderPlatform)
            {
                // Positive when the player is ahead of the boulder. A player behind it gives a
                // negative distance, which also passes the threshold test.
                float distance = player.transform.position.x - transform.position.x;

                if (distance <= m_SlowThreshold)
                {
                    m_SlowMode = true;
                }
            }
        }
    }

    public void SmoothAcceleration(float speed)
    {
        // Closes a fraction of the remaining gap on each call. With m_CurrentSpeed 10, m_Speed 30
        // and speed * deltaTime of 0.04, the result is 10.8.
        m_CurrentSpeed = Mathf.Lerp(m_CurrentSpeed, m_Speed, speed * Time.deltaTime);
    }

    public void SmoothDecceleration(float speed)
    {
        // Mathf.Lerp clamps t to 0..1. A negative rate leaves the speed unchanged, and a rate of
        // at least 1/deltaTime drops it straight to zero.
        m_CurrentSpeed = Mathf.Lerp(m_CurrentSpeed, 0.0f, speed * Time.deltaTime);
    }

    public override void PoolOnDestroy()
    {
        base.PoolOnDestroy();
        GameManager.Instance.m_BoulderManager.UnspawnBoulder();
    }

    private void AffectSpeed()
    {
        if (!m_SlowMode)
        {
            SmoothAcceleration(m_AccelerationSpeed);
        }
        else // SlowMode
        {
            Player player = GameManager.Instance.m_Player;
            float distance = player.transform.position.x - transform.position.x;

            // The rate shrinks as the boulder closes in. A distance of 4 with a factor of 2 gives
            // a lerp rate of 8 per second, while a distance of 1 gives 2.
            float targetDecceleration = distance * m_DeccelerationFactor;

            SmoothDecceleration(targetDecceleration);
        }
    }

    public void Move()
    {
        m_Rigidbody.isKinematic = false;

        AffectSpeed();

        SetVelocity(CurrentSpeed, m_Rigidbody.velocity.y);

        Vector3 playerPos = GameManager.Instance.m_Player.m_Transform.position;
        // Once the boulder reaches or passes the player during live play, the speed set above is
        // replaced with the gap, which is zero or negative. At x 12 with the player at 10, the x
        // velocity becomes -2.
        if (m_Transform.position.x >= playerPos.x && !GameManager.Instance.GameEnded && !GameManager.Instance.m_AskingForSecondChance)
        {
            float gap = playerPos.x - m_Transform.position.x;
            SetVelocity(gap, m_Rigidbody.velocity.y);
        }

        GetGroundBelow();
    }

    Vector2 m_velTemp;
    public void SetVelocity(float x, float y)
    {
        m_velTemp = m_Rigidbody.velocity;
        m_velTemp.Set(x, y);
        m_Rigidbody.velocity = m_velTemp;
    }

    public void SetDifficulty(float i_Difficulty)
    {
        m_DifficultyFactor = i_Difficulty;
    }

    public void Rotate(float angle)
    {
        m_Visual.transform.Rotate(0.0f, 0.0f, angle);
    }

    public Vector2 GetGroundBelow()
    {
        RaycastHit2D[] hits = Physics2D.RaycastAll(m_Transform.position, Vector2.down, 100.0f, Layer_Mask);

        float angle = 0.0f;

        bool inCave = false;
        
        for (int i = 0; i < hits.Length; i++)
        {
            inCave = GameManager.Instance.m_Player.InCave;

            angle = 0.0f;

            // Each hit, in array order, overwrites m_GroundBelow, including hits that fail the
            // layer test below.
            m_GroundBelow.m_Position = hits[i].point;
            m_GroundBelow.m_DistanceFromPlayer = hits[i].distance;
            m_GroundBelow.m_Normal = hits[i].normal;
            m_GroundBelow.m_Layer = LayerMask.LayerToName(hits[i].collider.gameObject.layer);

            // The accepted surface follows the player: Ground outside a cave, Under_Ground inside
            // one.
            if ((hits[i].collider.gameObject.layer == LayerMask.NameToLayer("Ground") && !inCave) || (hits[i].collider.gameObject.layer == LayerMask.NameToLayer("Under_Ground") && inCave))
            {
                // Vector2.Angle is unsigned, so the sign comes from the normal's x. A normal of
                // (0.5, 0.866) gives 30 degrees, which becomes -30.
                angle = Vector2.Angle(Vector2.up, hits[i].normal);

                if (hits[i].normal.x > 0)
                    angle *= -1;

                // A 180 degree step covers any gap between two rotations, so the shadow snaps to
                // the slope at once.
                m_ShadowTransform.rotation = Quaternion.RotateTowards(m_ShadowTransform.rotation, 
                                                                      Quaternion.Euler(0, 0, angle),
                                                                      180.0f);

                return hits[i].point;
            }
        }

        return Vector2.zero;
    }

    public void OnRollBack(float mAmountX, float mAmountY)
    {
        // The trail's state is recorded before hiding it, so the delayed completion restores the
        // trail only if it was showing.
        m_ShowTrail = false;
        if (mFxBoulder.activeSelf)
        {
            m_ShowTrail = true;
        }

        mFxBoulder.SetActive(false);

        // The method is invoked by name, so renaming OnRollBackComplete stops the delayed call
        // without a compile error.
        Invoke("OnRollBackComplete", 0.75f);
    }

    public void OnRollBackComplete()
    {
        if (m_ShowTrail && gameObject.activeSelf)
        {
            mFxBoulder.SetActive(true);
        }

        m_ShowTrail = false;
    }

    void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.gameObject.layer == LayerMask.NameToLayer("Ground"))
        {
            // The bounce grows with vertical speed. A vertical velocity of -2 with bounciness 10
            // gives an upward impulse of 20, which reaches the 15 needed for the rebound sound.
            float v = Mathf.Abs(m_Rigidbody.velocity.y * m_Bounciness);

            m_Rigidbody.AddForce(new Vector2(0, v), ForceMode2D.Impulse);

            mFxBoulder.SetActive(true);

            var fx = Singleton<PoolManager>.Instance.GetObjectForType(mFxHit);
            fx.transform.position = coll.contacts[0].point;

            if (v >= 15f)
                RenneVan.AudioManager.Instance.Play(RenneVan.AudioID_Global.game_boulder_rebound);
        }
    }

    void OnCollisionExit2D(Collision2D coll)
    {
        if (coll.gameObject.layer == LayerMask.NameToLayer("Ground"))
        {
            mFxBoulder.SetActive(false);
        }
    }

}
