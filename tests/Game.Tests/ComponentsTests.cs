/*
 * xUnit checks of smaller scene components, each built through the GameTest helpers and run by
 * stepping Engine frames: the AdNoozeCurve panel sliding along its curve, animation helpers
 * setting parameters, triggers and clips, pooled objects switching themselves off after a delay,
 * the progress bar's fill width, and the best-distance flag celebrating a single time.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ComponentsTests : GameTest
{
    [Fact]
    public void TheAdPanelSlidesInAndOutAlongItsCurveAndTellsTheAnalytics()
    {
        StartGame();
        AdNoozeCurve ad = Scene<AdNoozeCurve>(a =>
        {
            a.gameObject.AddComponent<RectTransform>();
            // The curve falls from 1 at time 0 to 0 at time 1; before any switch the panel sits at
            // x 600.
            a.m_Curve = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 0f));
        });
        RectTransform rect = ad.GetComponent<RectTransform>();
        Assert.Equal(600f, rect.anchoredPosition.x);

        ad.OnClick_SwitchDirection();
        // Each slide is given 70 frames, and the check accepts a difference within one decimal
        // place.
        Engine.Frames(70);
        Assert.Equal(0f, rect.anchoredPosition.x, 1);
        ad.OnClick_SwitchDirection();
        Engine.Frames(70);
        Assert.Equal(600f, rect.anchoredPosition.x, 1);
        Assert.Contains(ADMSManager.Instance.m_Tracked, e => e.EndsWith("adnooze:enter"));
        Assert.Contains(ADMSManager.Instance.m_Tracked, e => e.EndsWith("adnooze:exit"));
    }

    [Fact]
    public void AnimationHelpersPlayWhatTheyAreGiven()
    {
        StartGame();
        Animator animator = new GameObject("Animated").AddComponent<Animator>();
        Scene<EventAnimator>(e =>
        {
            e.m_Root = true;
            // The bool parameter must be set as soon as the component is in the scene, before any
            // frame runs.
            e.m_FirstAnimator = new EventAnimator.AnimatorData { m_Animator = animator, m_Parameter = "Show", m_ParameterType = AnimatorControllerParameterType.Bool, m_BoolValue = true };
        });
        Assert.True(animator.GetBool("Show"));

        PlayAnimator triggers = Scene<PlayAnimator>(p => p.m_Anims = new List<PlayAnimator.AnimInfo> { new PlayAnimator.AnimInfo { m_Anim = animator, m_AnimIn = "In", m_AnimOut = "Out" } });
        triggers.PlayIn();
        triggers.PlayOut();
        // Triggers lists them in the order fired, so PlayIn then PlayOut must give In then Out.
        Assert.Equal(new[] { "In", "Out" }, animator.Triggers);

        Animation legacy = new GameObject("Legacy").AddComponent<Animation>();
        AnimationClip clipIn = new AnimationClip { name = "in", length = 0.5f };
        PlayAnimation clips = Scene<PlayAnimation>(p => p.m_Anims = new List<PlayAnimation.AnimInfo> { new PlayAnimation.AnimInfo { m_Anim = legacy, m_AnimIn = clipIn, m_AnimIdle = new AnimationClip { name = "idle" }, m_AnimOut = new AnimationClip { name = "out" } } });
        clips.PlayIn();
        Assert.Equal("in", legacy.Playing);
        // The in clip is 0.5 long; after 40 frames idle is expected to be playing.
        Engine.Frames(40);
        Assert.Equal("idle", legacy.Playing);
        clips.PlayOut();
        Assert.Equal("out", legacy.Playing);
        // PlayIn and PlayOut back to back must leave out playing after 40 frames, so the later
        // switch to idle from PlayIn must not override PlayOut.
        clips.PlayIn();
        clips.PlayOut();
        Engine.Frames(40);
        Assert.Equal("out", legacy.Playing);
    }

    [Fact]
    public void PooledEffectsAndScoreLinesGoBackToThePoolOnTime()
    {
        StartGame();
        // The Pool prefab is placed in the scene before PoolManager is asked for any object.
        Instantiate();
        GameObject fx = PoolManager.Instance.GetObjectForType("FxTimer", false);
        // FxTimer must still be active after 100 frames and off by 130, which brackets its
        // timeout.
        Engine.Frames(100);
        Assert.True(fx.activeSelf);
        Engine.Frames(30);
        Assert.False(fx.activeSelf);

        ScoreLogElement line = PoolManager.Instance.GetObjectForType("ScoreLogElement", false).GetComponent<ScoreLogElement>();
        bool finished = false;
        line.OnFinish += l => finished = true;
        line.PlayNOFX(ScoreManager.ScoreType.Coin, "Coin", 10f);
        // The label joins the name and the amount, here "Coin" and 10 as "Coin +10".
        Assert.Equal("Coin +10", line.m_Text.text);
        Engine.Frames(70);
        Assert.True(finished);
        Assert.False(line.gameObject.activeSelf);
    }

    /// <summary>
    /// Loads the Pool prefab from Resources and places a copy in the scene.
    /// </summary>
    private static void Instantiate()
    {
        Object.Instantiate(Resources.Load<GameObject>("Pool"));
    }

    [Fact]
    public void TheProgressBarFillsWhatIsLeftBetweenItsEndsAndTheBestDistanceFlagCelebratesOnce()
    {
        StartGame();
        ProgressBar bar = Scene<ProgressBar>();
        // Progress 0.8 must give a fill 40 wide, within two decimals, and 0.5 an empty fill, for
        // the bar as Scene<ProgressBar> builds it.
        bar.SetProgress(0.8f);
        Assert.Equal(40f, bar.m_FillImage.rectTransform.sizeDelta.x, 2);
        bar.SetProgress(0.5f);
        Assert.Equal(0f, bar.m_FillImage.rectTransform.sizeDelta.x);

        BestDistanceFlag flag = Scene<BestDistanceFlag>();
        GameObject player = new GameObject("Vehicle");
        // The collider's object is put on the Player layer so the flag treats it as the player.
        player.layer = LayerMask.NameToLayer("Player");
        Collider2D collider = player.AddComponent<BoxCollider2D>();
        flag.OnTriggerEnter2D(collider);
        // A second entry must not fire either animator's trigger again.
        flag.OnTriggerEnter2D(collider);
        Assert.Equal(new[] { "WIN" }, flag.m_Animator.Triggers);
        Assert.Equal(new[] { "Success" }, flag.m_FXAnimator.Triggers);
    }
}
