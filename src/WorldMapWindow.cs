/*
 * Lets the player go on to gameplay or back to the level selector: each button stores a
 * destination and closes the window, and WindowClosed acts on it once closing finishes.
 */
using UnityEngine;

using DaltaZo;
using DRAVATRO_LayerWindow;

public class WorldMapWindow : Window 
{
	// Support members
	WindowID.ID oNextScreen;
	SceneID.ID oNextScene;

	// -----------------------------------------------
	public void OnClick_Next()
	{
		oNextScene = SceneID.ID.Gameplay;
		Close();
	}

	// -----------------------------------------------
	public void OnClick_Back()
	{
		oNextScreen = WindowID.ID.LevelSelectorWindow;
		Close();
	}

	// -----------------------------------------------
	protected override void WindowClosed()
	{
		// Open game scene
		if(oNextScene != SceneID.ID.None)
		{
			// A chosen scene wins over a chosen window; the scene is loaded asynchronously by its
			// enum name.
			UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(oNextScene.ToString());
		}
		// Or set screen
		else if(oNextScreen != WindowID.ID.None)
		{
			// Open the selector window
			Singleton<WindowManager>.Instance.AddWindow(oNextScreen);
		}
	}
}
