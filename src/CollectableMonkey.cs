using UnityEngine;

/// <summary>
/// A monkey that runs ahead until the vehicle picks it up. As the driver or a passenger it stops running,
/// can no longer be picked up, and rides along; thrown off, it falls away and goes back to the pool.
/// </summary>
public class CollectableMonkey : InteractiveElement
{
    public float m_KillDelay = 1f;

    public override void PoolOnStart()
    {
        base.PoolOnStart();
        SetRunning(true);
    }

    public void SetAsDriver()
    {
        CancelInvoke("Remove");
        SetRunning(false);
    }

    /// <summary>Thrown off the vehicle; after a crash it tumbles away faster.</summary>
    public void Kill(bool i_Crashed)
    {
        transform.SetParent(null);
        Invoke("Remove", i_Crashed ? m_KillDelay / 2f : m_KillDelay);
    }

    private void SetRunning(bool i_Running)
    {
        RunningState running = GetComponent<RunningState>();
        if (running != null)
        {
            if (!i_Running)
            {
                running.RemoveRollback();
            }
            running.enabled = i_Running;
        }
        MonkeyTrigger pickup = GetComponentInChildren<MonkeyTrigger>(true);
        if (pickup != null)
        {
            pickup.gameObject.SetActive(i_Running);
        }
        Rigidbody2D body = GetComponent<Rigidbody2D>();
        if (body != null && !i_Running)
        {
            body.velocity = Vector2.zero;
            body.isKinematic = true;
        }
    }
}
