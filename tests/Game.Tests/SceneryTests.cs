/*
 * Checks four scenery scripts inside a riding run with the boulder removed. Each script is placed
 * with Scene<T>, which applies a setup callback. The test then runs frames where needed and checks
 * the transform or material that the script drives.
 */
using UnityEngine;
using Xunit;

public class SceneryTests : GameTest
{
    [Fact]
    public void SceneryScriptsDoWhatTheirCodeSaysOnTheirObjects()
    {
        RunScene run = RunScene.Riding(0);
        run.WithoutBoulder();

        ScrollingTexture scrolling = Scene<ScrollingTexture>(s => s.gameObject.AddComponent<MeshRenderer>());
        run.Frames(60);
        Assert.Equal(1f, scrolling.GetComponent<Renderer>().materials[0].GetTextureOffset("_MainTex").x, 1);

        RandomRotation rotation = Scene<RandomRotation>(r => { r.m_RotationRange = 30f; r.m_RandomRotZ = true; });
        float z = rotation.transform.localEulerAngles.z;
        // A range of 30 allows z between -30 and 30, but localEulerAngles reports negative angles
        // wrapped into 330 to 360, so both bands are accepted, with a small float tolerance.
        Assert.True(z <= 30.01f || z >= 329.99f);

        MeshRenderer queued = new GameObject("Queued").AddComponent<MeshRenderer>();
        Scene<RenderQueueModifier>(m => m.m_RenderersLists = new[] { new RenderQueueModifier.RenderersList { m_Value = 3100, m_Renderers = new Renderer[] { queued } } });
        Assert.Equal(3100, queued.material.renderQueue);

        BackgroundFitSize fit = Scene<BackgroundFitSize>(f => f.mBackgroundCam = run.Camera.m_Camera);
        run.Frames(2);
        // Screen.height cancels out, so the expected x scale is 0.4 times the orthographic size; a
        // size of 5 gives 2.
        Assert.Equal(0.2f * Screen.height * 2f * run.Camera.m_Camera.orthographicSize / Screen.height, fit.transform.localScale.x, 2);
    }
}
