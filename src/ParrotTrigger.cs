/*
 * Hands any Player-layer collider that touches this trigger to the parrot as a contact, which may
 * start a carry.
 */
using UnityEngine;

public class ParrotTrigger : MonoBehaviour
{
    public Parrot m_Parrot;

    public void OnTriggerEnter2D(Collider2D i_Collider)
    {
        if (i_Collider.gameObject.layer == LayerMask.NameToLayer("Player"))
        {
            m_Parrot.OnPlayerCollisionEnter(i_Collider.GetComponentInParent<Player>());
        }
    }
}
