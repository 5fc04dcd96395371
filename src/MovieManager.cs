/*
 * Tracks one movie at a time through the plugin bridge below. A play request stores the URL and
 * marks it loading. A PLAY state clears loading, so IsPlaying becomes true. ERROR or ENDED clears
 * the URL, the pause flag and the half-way tracking, and drops the caller's callback. A DURATION
 * state supplies the length that Update needs to raise HALF_REACHED. Overlay bounds are kept as
 * top, left, bottom and right screen fractions and converted to pixels before each plugin call.
 * Init must run first, because every other bridge method calls the Java object it creates.
 */
using System;
using UnityEngine;

/// <summary>
/// Wraps the Android movie plugin. The plugin's state strings come back through
/// ValnorexMovieMgr_Callback.
/// </summary>
public class MovieManager : Singleton<MovieManager>
{
    /// <summary>
    /// ERROR_LOADING passes the plugin's error field as the string. The other codes pass an empty
    /// string.
    /// </summary>
    public enum PLAYBACK { ERROR_LOADING, PLAYING, HALF_REACHED, ENDED }
    public delegate void PlaybackCallback(PLAYBACK ai_PlaybackCode, string ao_Data);

    public string m_MovieLayerName = string.Empty;

    private string m_CurrentMovieURL = string.Empty;
    /// <summary>
    /// Becomes true as soon as a play request is accepted, including while the movie is loading,
    /// and stays true until ERROR or ENDED clears the URL, or the plugin refuses to start it.
    /// </summary>
    public bool IsVideoPlaying { get { return !string.IsNullOrEmpty(m_CurrentMovieURL); } }

    private bool m_MovieLoading;
    private bool m_Paused;
    private PlaybackCallback m_Callback;

    /// <summary>
    /// Screen fractions in top, left, bottom, right order. The defaults cover the whole screen.
    /// </summary>
    private float[] m_OverlayOffsets = new float[] { 0f, 0f, 1f, 1f };
    private float m_Volume = 1f;

    private float m_PlaybackTime;
    /// <summary>
    /// -1 means no DURATION state has arrived for the current movie, which keeps Update from
    /// tracking progress.
    /// </summary>
    private double m_MovieDuration = -1;
    private bool m_HalfMoviePlayed = false;

    public override void Awake()
    {
        // Set before base.Awake so the flag is in place when the base class runs.
        m_DontDestroyOnLoad = true;

        base.Awake();
    }

    // Use this for initialization
    protected void Start()
    {
        ValnorexMovieMgr_Init(name);
    }

    // Update is called once per frame
    protected void Update()
    {
        // The half-way point is estimated by summing frame times, not by asking the plugin. For
        // example, with a duration of 10, HALF_REACHED fires once the summed time reaches 5. Time
        // paused does not count.
        if (!m_HalfMoviePlayed && m_MovieDuration != -1 && IsPlaying() && !m_Paused)
        {
            m_PlaybackTime += Time.deltaTime;
            double currentProgress = m_PlaybackTime / m_MovieDuration;
            if (currentProgress >= 0.5)
            {
                if (m_Callback != null)
                {
                    m_Callback(PLAYBACK.HALF_REACHED, string.Empty);
                }

                m_HalfMoviePlayed = true;
            }
        }
    }

    //
    // PlayFullscreen
    //
    public bool PlayFullscreen(string ao_MovieURL, PlaybackCallback ao_Callback = null)
    {
        // Offsets of exactly 0, 0, 1, 1 send PlayOverlay down the plugin's fullscreen path.
        return PlayOverlay(ao_MovieURL, 0.0f, 0.0f, 1.0f, 1.0f, ao_Callback);
    }

    //
    // PlayOverlay
    //
    public bool PlayOverlay(string ao_MovieURL, float af_TopOffset = 0.1f, float af_LeftOffset = 0.1f, float af_BottomOffset = 0.9f, float af_RightOffset = 0.9f, PlaybackCallback ao_Callback = null)
    {
        // A request made while another movie is loading or playing is refused without changing any
        // state.
        if (IsPlaying() || IsLoading())
        {
            return false;
        }

        m_HalfMoviePlayed = false;
        m_MovieDuration = -1;
        m_PlaybackTime = 0.0f;

        // Values are clamped before the order check. A top of 1.2 becomes 1 and is then refused
        // against a bottom of 0.9.
        af_TopOffset = Mathf.Clamp(af_TopOffset, 0.0f, 1.0f);
        af_LeftOffset = Mathf.Clamp(af_LeftOffset, 0.0f, 1.0f);
        af_BottomOffset = Mathf.Clamp(af_BottomOffset, 0.0f, 1.0f);
        af_RightOffset = Mathf.Clamp(af_RightOffset, 0.0f, 1.0f);

        if (af_TopOffset >= af_BottomOffset || af_LeftOffset >= af_RightOffset)
        {
            return false;
        }

        m_OverlayOffsets[0] = af_TopOffset;
        m_OverlayOffsets[1] = af_LeftOffset;
        m_OverlayOffsets[2] = af_BottomOffset;
        m_OverlayOffsets[3] = af_RightOffset;

        m_CurrentMovieURL = ao_MovieURL;
        // Stays true until the plugin reports PLAY or ERROR, or refuses the movie below. Until then
        // IsPlaying returns false.
        m_MovieLoading = true;
        m_Callback = ao_Callback;

        bool started;
        // Fullscreen
        if (af_TopOffset == 0.0f && af_LeftOffset == 0.0f && af_BottomOffset == 1.0f && af_RightOffset == 1.0f)
        {
            started = ValnorexMovieMgr_PlayFullscreen(ao_MovieURL, m_Volume);
        }
        // Using offsets
        else
        {
            // Fractions become whole pixels by truncation. On a 1080-pixel-high screen, a top of
            // 0.25 gives 270 and a bottom of 0.75 gives 810.
            int ai_Top = (int)(Screen.height * m_OverlayOffsets[0]);
            int ai_Left = (int)(Screen.width * m_OverlayOffsets[1]);
            int ai_Bottom = (int)(Screen.height * m_OverlayOffsets[2]);
            int ai_Right = (int)(Screen.width * m_OverlayOffsets[3]);

            started = ValnorexMovieMgr_PlayMovie(ao_MovieURL, ai_Top, ai_Left, ai_Bottom, ai_Right, m_Volume);
        }

        // A movie the plugin could not start leaves nothing loading, so the next request is taken.
        if (!started)
        {
            m_CurrentMovieURL = string.Empty;
            m_MovieLoading = false;
        }
        return started;
    }

    //
    // GetOverlayOffsets
    //
    public void GetOverlayOffsets(out float rf_Top, out float rf_Left, out float rf_Bottom, out float rf_Right)
    {
        rf_Top = m_OverlayOffsets[0];
        rf_Left = m_OverlayOffsets[1];
        rf_Bottom = m_OverlayOffsets[2];
        rf_Right = m_OverlayOffsets[3];
    }

    //
    // ChangeOverlayOffsets
    //
    public bool ChangeOverlayOffsets(float af_TopOffset = 0.1f, float af_LeftOffset = 0.1f, float af_BottomOffset = 0.9f, float af_RightOffset = 0.9f)
    {
        // A movie that is still loading cannot be moved.
        if (!IsPlaying())
        {
            return false;
        }

        af_TopOffset = Mathf.Clamp(af_TopOffset, 0.0f, 1.0f);
        af_LeftOffset = Mathf.Clamp(af_LeftOffset, 0.0f, 1.0f);
        af_BottomOffset = Mathf.Clamp(af_BottomOffset, 0.0f, 1.0f);
        af_RightOffset = Mathf.Clamp(af_RightOffset, 0.0f, 1.0f);

        if (af_TopOffset >= af_BottomOffset || af_LeftOffset >= af_RightOffset)
        {
            return false;
        }

        m_OverlayOffsets[0] = af_TopOffset;
        m_OverlayOffsets[1] = af_LeftOffset;
        m_OverlayOffsets[2] = af_BottomOffset;
        m_OverlayOffsets[3] = af_RightOffset;

        int ai_Top = (int)(Screen.height * m_OverlayOffsets[0]);
        int ai_Left = (int)(Screen.width * m_OverlayOffsets[1]);
        int ai_Bottom = (int)(Screen.height * m_OverlayOffsets[2]);
        int ai_Right = (int)(Screen.width * m_OverlayOffsets[3]);

        // The stored fractions are already updated even if the plugin refuses the change.
        return ValnorexMovieMgr_SetOffsets(ai_Top, ai_Left, ai_Bottom, ai_Right);
    }

    //
    // IsPlaying
    //
    public bool IsPlaying()
    {
        return !string.IsNullOrEmpty(m_CurrentMovieURL) && !m_MovieLoading;
    }

    //
    // Pause
    //
    public void Pause()
    {
        if (IsPlaying())
        {
            ValnorexMovieMgr_Pause();
            m_Paused = true;
        }
    }

    //
    // IsPaused
    //
    public bool IsPaused()
    {
        return m_Paused;
    }

    //
    // Resume
    //
    public void Resume()
    {
        // Checks only the paused flag, not whether a movie is still loaded.
        if (m_Paused)
        {
            m_Paused = false;
            ValnorexMovieMgr_Resume();
        }
    }

    //
    // GetMovieLength
    //
    // NOTE: Returned a cached value on Android. It is updated after a callback triggered with code PLAYING
    public float GetMovieLength()
    {
        return ValnorexMovieMgr_GetLength();
    }

    //
    // Stop
    //
    public void Stop()
    {
        // Only asks the plugin to stop. The URL and flags stay set until the plugin reports ENDED
        // or ERROR.
        if (IsPlaying())
        {
            ValnorexMovieMgr_Stop();
        }
    }

    //
    // IsLoading
    //
    public bool IsLoading()
    {
        return m_MovieLoading;
    }

    //
    // Rewind
    //
    public void Rewind()
    {
        ValnorexMovieMgr_Rewind();
    }

    //
    // SetVolume
    //
    public void SetVolume(float af_Volume)
    {
        // The stored volume is also sent with the next play request.
        m_Volume = af_Volume;
        ValnorexMovieMgr_SetVolume(af_Volume);
    }

    //
    // GetVolume
    //
    public float GetVolume()
    {
        return m_Volume;
    }

    #region Android Native AND Interface
    private AndroidJavaObject m_AndroidMovieManager;

    private void ValnorexMovieMgr_Init(string ao_MovieMgrObjectName)
    {
        // Later calls reuse the Java object already fetched.
        if (m_AndroidMovieManager == null)
        {
            // Get Java class instance
            using (AndroidJavaClass ojc_PluginClass = new AndroidJavaClass("com.Galdavo.MovieManager"))
            {
                m_AndroidMovieManager = ojc_PluginClass.CallStatic<AndroidJavaObject>("GetInstance");
            }

            // Delegate ValnorexMovieMgr_InitNative
            m_AndroidMovieManager.Call("ValnorexMovieMgr_Init", ao_MovieMgrObjectName);
        }
    }

    private bool ValnorexMovieMgr_PlayMovie(string ao_MovieURL, int ai_Top, int ai_Left, int ai_Bottom, int ai_Right, float af_Volume)
    {
        return m_AndroidMovieManager.Call<bool>("ValnorexMovieMgr_PlayMovie", ao_MovieURL, ai_Top, ai_Left, ai_Bottom, ai_Right, af_Volume);
    }

    private bool ValnorexMovieMgr_PlayFullscreen(string ao_MovieURL, float af_Volume)
    {
        return m_AndroidMovieManager.Call<bool>("ValnorexMovieMgr_PlayFullscreen", ao_MovieURL, af_Volume);
    }

    private bool ValnorexMovieMgr_SetOffsets(int ai_Top, int ai_Left, int ai_Bottom, int ai_Right)
    {
        return m_AndroidMovieManager.Call<bool>("ValnorexMovieMgr_SetOffsets", ai_Top, ai_Left, ai_Bottom, ai_Right);
    }

    private void ValnorexMovieMgr_Pause()
    {
        m_AndroidMovieManager.Call("ValnorexMovieMgr_Pause");
    }

    private void ValnorexMovieMgr_Resume()
    {
        m_AndroidMovieManager.Call("ValnorexMovieMgr_Resume");
    }

    private void ValnorexMovieMgr_Stop()
    {
        m_AndroidMovieManager.Call("ValnorexMovieMgr_Stop");
    }

    private float ValnorexMovieMgr_GetLength()
    {
        return m_AndroidMovieManager.Call<float>("ValnorexMovieMgr_GetLength");
    }

    private void ValnorexMovieMgr_Rewind()
    {
        m_AndroidMovieManager.Call("ValnorexMovieMgr_Rewind");
    }

    private void ValnorexMovieMgr_SetVolume(float af_Volume)
    {
        m_AndroidMovieManager.Call("ValnorexMovieMgr_SetVolume", af_Volume);
    }

    private void ValnorexMovieMgr_Callback(string ao_State)
    {
        // A state is a keyword, optionally followed by '|' separated fields. For ERROR, the second
        // field goes to the callback, so "ERROR|timeout" passes "timeout".
        if (ao_State.StartsWith("ERROR"))
        {
            m_CurrentMovieURL = string.Empty;
            m_Paused = false;
            m_MovieLoading = false;

            m_HalfMoviePlayed = false;
            m_MovieDuration = -1;
            m_PlaybackTime = 0.0f;

            if (m_Callback != null)
            {
                m_Callback(PLAYBACK.ERROR_LOADING, ao_State.Split('|')[1]);
            }

            // Cleared so states from a later movie never reach this caller.
            m_Callback = null;
        }
        else if (ao_State.StartsWith("PLAY"))
        {
            m_MovieLoading = false;

            if (m_Callback != null)
            {
                m_Callback(PLAYBACK.PLAYING, string.Empty);
            }
        }
        else if (ao_State.StartsWith("DURATION"))
        {
            m_HalfMoviePlayed = false;
            // Double.Parse follows the current culture's number format. With "DURATION|12", Update
            // raises HALF_REACHED once 6 of summed frame time has passed.
            m_MovieDuration = Double.Parse(ao_State.Split('|')[1]);
            m_PlaybackTime = 0.0f;
        }
        else if (ao_State.StartsWith("ENDED"))
        {
            m_CurrentMovieURL = string.Empty;
            m_Paused = false;
            m_MovieLoading = false;

            m_HalfMoviePlayed = false;
            m_MovieDuration = -1;
            m_PlaybackTime = 0.0f;

            if (m_Callback != null)
            {
                m_Callback(PLAYBACK.ENDED, string.Empty);
            }

            m_Callback = null;
        }
    }

    #endregion // Android AND Interface
}
