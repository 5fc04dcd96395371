/// <summary>
/// The messages sent through MessageManager.
/// </summary>
public enum MessageIDs
{
    MSG_EnableSound,
    MSG_EnableMusic,
    MSG_Pause,
}
