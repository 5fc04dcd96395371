using UnityEngine;

/// <summary>
/// Empty component. Start has no body.
/// </summary>
public class LoadedJump : MonoBehaviour
{


	// Use this for initialization
	void Start () {
		
	}

}
