using UnityEngine;

/// <summary>
/// Empty component. Start has no body.
/// </summary>
public class LoadedPlatform : MonoBehaviour
{

	// Use this for initialization
	void Start () {
		
	}
}
