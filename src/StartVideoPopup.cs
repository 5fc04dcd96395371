using DRAVATRO_LayerWindow;

/// <summary>
/// Plays one of the dream videos full screen through MovieManager, and closes when it ends, fails, or on
/// Back, which stops it.
/// </summary>
public class StartVideoPopup : Window
{
    public string m_Video1URL;
    public string m_Video2URL;

    public void InitVideo1()
    {
        Play(m_Video1URL);
    }

    public void InitVideo2()
    {
        Play(m_Video2URL);
    }

    private void Play(string i_URL)
    {
        MovieManager.Instance.PlayFullscreen(i_URL, OnPlayback);
    }

    private void OnPlayback(MovieManager.PLAYBACK i_Code, string i_Data)
    {
        if (i_Code == MovieManager.PLAYBACK.ENDED || i_Code == MovieManager.PLAYBACK.ERROR_LOADING)
        {
            Close();
        }
    }

    public override bool OnBackButton()
    {
        MovieManager.Instance.Stop();
        Close();
        return true;
    }
}
