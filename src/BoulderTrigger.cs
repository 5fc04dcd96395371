/*
 * Ends the game as soon as a collider on the Player layer enters this trigger.
 */
using UnityEngine;

public class BoulderTrigger : MonoBehaviour
{
    public void OnTriggerEnter2D(Collider2D i_Collider)
    {
        if (i_Collider.gameObject.layer == LayerMask.NameToLayer("Player"))
        {
            GameManager.Instance.EndGame();
        }
    }
}
