using DRAVATRO_LayerWindow;

/// <summary>
/// Shows the current challenge before the run.
/// </summary>
public class ChallengePopup : Window
{
}
