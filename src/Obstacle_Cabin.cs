/*
 * A player entering adds one to the cabin slide-through challenge and turns off this object's
 * BoxCollider2D, so that collider gives no more credit.
 */
using UnityEngine;

public class Obstacle_Cabin : Obstacle
{
	public override void OnTriggerEnter2D(Collider2D _collider)
	{
		Player player = _collider.GetComponentInParent<Player>();
		if (player != null)
		{
			Singleton<ChallengesManager>.Instance.SetChallenges(ChallengesManager.ChallengesType.SlideThrough_Cabin, 1);
			base.gameObject.GetComponent<BoxCollider2D>().enabled = false;
		}
	}
}
