using DRAVATRO_LayerWindow;

/// <summary>
/// The current profile: its name, icon and coins.
/// </summary>
public class ProfileWindow : Window
{
    public void initInfo()
    {
        throw new System.NotImplementedException();
    }
}
