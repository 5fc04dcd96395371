/*
 * Sends its effect back to the pool mTimeActive seconds after each PoolOnStart, through a
 * name-based Invoke.
 */
using UnityEngine;

public class FxTimer : MonoBehaviour
{
    public float mTimeActive = 2.0f;

    public FxTimer()
    {

    }

    public void PoolOnStart()
    {
        Invoke("ReturnToPool", mTimeActive);
    }

    public void ReturnToPool()
    {
        PoolManager.Instance.PoolObject(this.gameObject);
    }

    public void PoolOnDestroy()
    {

    }
}
