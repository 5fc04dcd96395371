using UnityEngine;

/// <summary>
/// Reads the touch screen and the mouse and drives the player.
/// </summary>
public class GameController : MonoBehaviour
{
}
