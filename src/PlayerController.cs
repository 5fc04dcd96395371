using UnityEngine;

/// <summary>
/// Unity still calls Start and Update each frame while this component is enabled.
/// </summary>
public class PlayerController : MonoBehaviour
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

}
