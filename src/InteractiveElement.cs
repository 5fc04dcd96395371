using UnityEngine;

/// <summary>
/// Base of the pooled objects the player meets on the way. The pool calls PoolOnStart when it hands the
/// object out and PoolOnDestroy when it takes it back; Remove gives it back to the pool.
/// </summary>
public class InteractiveElement : MonoBehaviour
{
    public virtual void Start()
    {
    }

    public virtual void Update()
    {
    }

    public virtual void PoolOnStart()
    {
    }

    public virtual void PoolOnDestroy()
    {
    }

    protected void Remove()
    {
        PoolManager.Instance.PoolObject(gameObject);
    }
}
