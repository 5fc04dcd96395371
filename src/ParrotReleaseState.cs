/*
 * Lets the parrot go after a carry. It leaves the seat, becomes a dynamic, interpolated body again
 * and flies up and right until the ground is far enough below to return it to the pool.
 */
using UnityEngine;

public class ParrotReleaseState : State
{
    private Parrot m_Parrot;

    public ParrotReleaseState(MonoBehaviour i_Owner) : base(i_Owner)
    {
        m_Parrot = Owner as Parrot;
    }
    public override void OnEnter()
    {
        base.OnEnter();

        // Unparenting undoes the seat attachment made when the carry began.
        m_Parrot.transform.SetParent(null);

        m_Parrot.m_Rigidbody.isKinematic = false;
        m_Parrot.m_Rigidbody.interpolation = RigidbodyInterpolation2D.Interpolate;

        Singleton<RenneVan.AudioManager>.Instance.Play(RenneVan.AudioID_Global.game_parrot_leaves);
    }

    public override void OnFixedUpdate()
    {
        base.OnFixedUpdate();
        if (m_Parrot.m_GroundBelow != null)
        {
            m_Parrot.SetVelocity(m_Parrot.m_BaseSpeed, m_Parrot.m_BaseSpeed);
            m_Parrot.SmoothRotateTo(Quaternion.Euler(0f, 0f, 45f), m_Parrot.m_BaseRotationSpeed);
            // With m_MaxHeight at 80, it is pooled beyond 180 units. A step with no ground hit
            // leaves the distance at 0, so that step never pools it.
            if (m_Parrot.m_GroundBelow.m_DistanceFromPlayer > m_Parrot.m_MaxHeight + 100f)
            {
                Singleton<PoolManager>.Instance.PoolObject(m_Parrot.gameObject);
            }
        }
        else
        {
            Singleton<PoolManager>.Instance.PoolObject(m_Parrot.gameObject);
        }
    }

    public override void OnExit()
    {
        base.OnExit();
    }
}
