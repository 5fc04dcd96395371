/*
 * Keeps one countdown per kind of spawnable item, with the durations set in the inspector beside
 * current values that drop by frame time on each Update. Nothing here resets a current value to
 * its duration.
 */
using UnityEngine;

public class AssetsManager : Singleton<AssetsManager> 
{
	[Header("TimeOut setting (RANDOM SEGMENT ONLY)")]
    public float mTimeOut_Coin = 0;
    public float mTimeOut_Fish = 5.0f;
    public float mTimeOut_Jump = 1.0f;
    public float mTimeOut_Obstacle = 1.0f;
    public float mTimeOut_PowerUps = 5.0f;
    public float mTimeOut_Vehicle = 5.0f;
   
    [Header("TimeOut current value")]
    public float mCurrent_TimeOut_Coin;
    public float mCurrent_TimeOut_Fish;
    public float mCurrent_TimeOut_Jump;
    public float mCurrent_TimeOut_Obstacle;
    public float mCurrent_TimeOut_PowerUps;
    public float mCurrent_TimeOut_Vehicle;
	
	public void Update()
	{
        // While the game is paused, no counter moves, so a pause lengthens every countdown by the
        // time it lasts.
        if (Singleton<GameManager>.Instance.GamePaused) 
			return;

        mCurrent_TimeOut_Coin -= Time.deltaTime;
        mCurrent_TimeOut_Fish -= Time.deltaTime;
        mCurrent_TimeOut_Jump -= Time.deltaTime;
        mCurrent_TimeOut_Obstacle -= Time.deltaTime;
        mCurrent_TimeOut_PowerUps -= Time.deltaTime;
        mCurrent_TimeOut_Vehicle -= Time.deltaTime;
	}
}
