/*
 * While the game is not paused, advances a UV offset by the rate each frame and applies it to one
 * named texture on one of the renderer's materials.
 */
using UnityEngine;

public class ScrollingTexture : MonoBehaviour
{
    public int materialIndex = 0;
    public Vector2 uvAnimationRate = new Vector2(1.0f, 0.0f);
    public string textureName = "_MainTex";

    Vector2 uvOffset = Vector2.zero;

    void LateUpdate()
    {
        if (Singleton<GameManager>.Instance.GamePaused == false)
        {
            // The offset keeps growing while the renderer is disabled, so the texture resumes
            // further along once it is enabled again.
            uvOffset += (uvAnimationRate * Time.deltaTime);
            if (GetComponent<Renderer>().enabled)
            {
                GetComponent<Renderer>().materials[materialIndex].SetTextureOffset(textureName, uvOffset);
            }
        }
    }
}
