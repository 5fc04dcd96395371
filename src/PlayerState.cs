/// <summary>
/// The player's states as the camera tells them apart.
/// </summary>
public class PlayerState
{
    public enum ePlayerState
    {
        eSpringing = -2,
    }
}
