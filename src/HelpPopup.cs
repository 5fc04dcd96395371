using DRAVATRO_LayerWindow;

/// <summary>
/// The help page, opened from the main menu; its button or Back closes it.
/// </summary>
public class HelpPopup : Window
{
    public void OnClick_Close()
    {
        Close();
    }

    public override bool OnBackButton()
    {
        OnClick_Close();
        return true;
    }
}
