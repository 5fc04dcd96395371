using DRAVATRO_LayerWindow;

/// <summary>
/// Plays one of the dream videos.
/// </summary>
public class StartVideoPopup : Window
{
    public void InitVideo1()
    {
        throw new System.NotImplementedException();
    }

    public void InitVideo2()
    {
        throw new System.NotImplementedException();
    }
}
