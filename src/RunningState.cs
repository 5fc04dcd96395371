/*
 * Moves a pooled runner, such as a monkey, right at a fixed speed once the player comes within
 * range. Until then, and while the game is paused, it is held still and kinematic. RollBack shifts
 * it by given amounts and is removed from GameManager's callbacks when pooled.
 */
using UnityEngine;
using RenneVan;

public class RunningState : MonoBehaviour
{
    private Transform m_Transform;
    private Rigidbody2D m_Rigidbody;
    public Animator m_Animator;
    private Player mPlayer;

    private bool m_AppearedSoundPlayed = false;
    private bool m_IsPaused = false;

    [Header("MonkeySpeed")]
    public float m_Speed = 30f;
    public float m_StartRunningDistance = 75f;

    private Vector2 m_velTemp = Vector2.zero;

    private void Awake()
    {
        m_Transform = transform;
        m_Rigidbody = GetComponent<Rigidbody2D>();
    }
    private void Start()
    {
        mPlayer = Singleton<GameManager>.Instance.m_Player;
    }
    public void PoolOnStart()
    {
        // Fills any references that Start or Awake have not set yet, in case the pool calls this
        // first.
        if (mPlayer == null)
        {
            mPlayer = Singleton<GameManager>.Instance.m_Player;
        }

        if (m_Transform == null || m_Rigidbody == null)
        {
            m_Transform = transform;
            m_Rigidbody = GetComponent<Rigidbody2D>();
        }
        // Kinematic so the runner stays put until Move finds the player in range.
        m_Rigidbody.isKinematic = true;
        m_AppearedSoundPlayed = false;
    }
    public void PoolOnDestroy()
    {
        RemoveRollback();
        m_IsPaused = false;
        m_Animator.speed = 1f;
    }
    public void RemoveRollback()
    {
        Singleton<GameManager>.Instance.RemoveCallback(RollBack);
    }
    private void FixedUpdate()
    {
        if (!Singleton<GameManager>.Instance.GamePaused)
        {
            Move();

            if (m_IsPaused)
            {
                m_Animator.speed = 1f;
            }
            m_IsPaused = false;
        }
        else
        {
            SetVelocity(0f, 0f);
            // Made kinematic while paused so gravity cannot move it; Move makes it dynamic again
            // on the next in-range step.
            m_Rigidbody.isKinematic = true;

            if (!m_IsPaused)
            {
                m_Animator.speed = 0f;
            }
            m_IsPaused = true;
        }
    }
    public void Move()
    {
        // The x gap is signed, so a runner behind the player also runs.
        if (m_Transform.position.x - mPlayer.m_Transform.position.x < m_StartRunningDistance)
        {
            if (m_Rigidbody.isKinematic)
            {
                m_Rigidbody.isKinematic = false;
            }
            
            // Keeps the current vertical velocity so the runner still falls under gravity.
            SetVelocity(m_Speed, m_Rigidbody.velocity.y);

            PlayAppearedSound();
        }
        else
        {
            SetVelocity(0f, 0f);
        }
    }
    private void PlayAppearedSound()
    {
        if (!m_AppearedSoundPlayed)
        {
            Monkey lMonkey = GetComponent<Monkey>();
            if (lMonkey != null)
            {
                if (lMonkey.m_UniqueID == MonkeyType.Spider)
                {
                    Singleton<RenneVan.AudioManager>.Instance.Play(RenneVan.AudioID_Global.game_monkey_appears);
                }
                else if (lMonkey.m_UniqueID == MonkeyType.Chimp)
                {
                    Singleton<RenneVan.AudioManager>.Instance.Play(RenneVan.AudioID_Global.game_chimp_appears);
                }
                else if (lMonkey.m_UniqueID == MonkeyType.Gorilla)
                {
                    Singleton<RenneVan.AudioManager>.Instance.Play(RenneVan.AudioID_Global.game_gorilla_appears);

                }
            }

            // Set even without a Monkey component, so the lookup happens only once per pooled
            // life.
            m_AppearedSoundPlayed = true;
        }
    }
    public void SetVelocity(float x, float y)
    {
        m_velTemp = m_Rigidbody.velocity;
        m_velTemp.Set(x, y);
        m_Rigidbody.velocity = m_velTemp;
    }
    /// <summary>
    /// Subtracts the amounts from the position: at x 500, RollBack(100, 0) leaves it at x 400.
    /// </summary>
    public void RollBack(float mAmountX, float mAmountY)
    {
        Vector3 newPos = m_Transform.position;
        newPos.x -= mAmountX;
        newPos.y -= mAmountY;
        m_Transform.position = newPos;
    }
}
