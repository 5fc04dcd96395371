using UnityEngine;
using UnityEngine.SceneManagement;

public class Navigation : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		// Begins loading the Gameplay scene as soon as this object starts.
		SceneManager.LoadSceneAsync("Gameplay");
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
}
