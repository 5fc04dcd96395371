using UnityEngine;

/// <summary>
/// Unity calls the two Collision2D callbacks only when this object has a 2D collider and at least
/// one side of the contact has a Rigidbody2D.
/// </summary>
public class PlayerCollisionController : MonoBehaviour
{
    // ------------------------------------------------------------ 
    // START - called before the first frame update

    void Start()
    {
    
    }
    
    // ------------------------------------------------------------ 
    // UPDATE - called every frame

    void Update()
    {
    
    }

    // --------------------------------------------------- 
    // OnCollisionEnter2D - called automatically when something collides with this object

    void OnCollisionEnter2D(Collision2D coll)
    {

    }
    
    // --------------------------------------------------- 
    // OnCollisionExit2D - called automatically when something stops colliding with this object

    void OnCollisionExit2D(Collision2D coll)
    {

    }
}
