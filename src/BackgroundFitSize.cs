/*
 * Rescales the object every frame so that one world unit of its height covers a fixed share of the
 * screen height, as seen by mBackgroundCam.
 */
using UnityEngine;
using UnityEngine.UI;

public class BackgroundFitSize : MonoBehaviour {
    public Camera mBackgroundCam;
    private float mSizeOnScreen = 200.0f;
    void Start()
    {
        // This is 20% of the screen height; for example, a 1000-pixel-tall screen gives 200
        // pixels.
        mSizeOnScreen = 0.2f * Screen.height;
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 screenStart = mBackgroundCam.WorldToScreenPoint(transform.position);
        Vector3 screenEnd = new Vector3(screenStart.x, screenStart.y + mSizeOnScreen, screenStart.z);
        Vector3 worldStart = mBackgroundCam.ScreenToWorldPoint(screenStart);
        Vector3 worldEnd = mBackgroundCam.ScreenToWorldPoint(screenEnd);
        // Measures the world distance of that vertical screen offset at the object's own depth,
        // and applies it as a uniform scale.
        transform.localScale = Vector3.one * (worldStart - worldEnd).magnitude;
    }
}
