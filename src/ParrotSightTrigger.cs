/*
 * Forwards enter, stay and exit events from Player-layer colliders in this sight area to the
 * parrot, passing the Player found on the collider or its parents. Colliders on other layers are
 * ignored.
 */
using UnityEngine;

public class ParrotSightTrigger : MonoBehaviour
{
    public Parrot m_Parrot;

    public void OnTriggerEnter2D(Collider2D i_Collider)
    {
        // The layer index is looked up by name on every event.
        if (i_Collider.gameObject.layer == LayerMask.NameToLayer("Player"))
        {
            m_Parrot.OnSightEnter(i_Collider.GetComponentInParent<Player>());
        }
    }
    public void OnTriggerStay2D(Collider2D i_Collider)
    {
        if (i_Collider.gameObject.layer == LayerMask.NameToLayer("Player"))
        {
            m_Parrot.OnSightExecute(i_Collider.GetComponentInParent<Player>());
        }
    }
    public void OnTriggerExit2D(Collider2D i_Collider)
    {
        if (i_Collider.gameObject.layer == LayerMask.NameToLayer("Player"))
        {
            m_Parrot.OnSightLeave(i_Collider.GetComponentInParent<Player>());
        }
    }
}
