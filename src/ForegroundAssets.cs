/*
 * Holds a flag that a pooled foreground asset clears on PoolOnStart and sets on InitPos.
 */
using UnityEngine;


public class ForegroundAssets : MonoBehaviour
{
    public Transform mAssetsbase;
    public bool bInit;

    public ForegroundAssets()
    {

    }

    public void Awake()
    {


    }

    public void PoolOnStart()
    {
        bInit = false;
    }

    public void InitPos()
    {
        bInit = true;
    }


    private void Update()
    {

    }
}
