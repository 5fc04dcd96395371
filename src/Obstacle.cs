using UnityEngine;

/// <summary>
/// Something the player bumps into: a rock, a log, a cabin.
/// </summary>
public class Obstacle : InteractiveElement
{
    public bool bDestroyOnBump = false;

    public virtual void OnTriggerEnter2D(Collider2D i_Collider)
    {
        throw new System.NotImplementedException();
    }

    public void OnPlayerBump()
    {
        throw new System.NotImplementedException();
    }
}
