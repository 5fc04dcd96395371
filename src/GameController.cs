using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Reads the touch screen and the mouse and drives the player while the run goes on: a press on the
/// ground jumps, holding in the air flips backwards, pressing and tapping while recovering tries to get
/// up, and holding while flying steers up.
/// </summary>
public class GameController : MonoBehaviour
{
    private bool m_WasPressed = false;

    private void Update()
    {
        bool pressed = Input.GetMouseButton(0) || Input.touchCount > 0;
        GameManager game = GameManager.Instance;

        if (game.GameStart && !game.GamePaused && !game.GameEnded)
        {
            Player player = game.m_Player;
            int state = player.m_SM.CurrentState;
            bool pressedNow = pressed && !m_WasPressed;
            bool releasedNow = !pressed && m_WasPressed;

            if (state == (int)Player.States.SLIDE && pressedNow)
            {
                player.StartJump();
            }
            else if (state == (int)Player.States.JUMP)
            {
                if (pressed)
                {
                    player.BackFlip();
                }
                else if (releasedNow)
                {
                    player.StopBackFlip();
                }
            }
            else if (state == (int)Player.States.RECOVER)
            {
                if (pressedNow)
                {
                    player.OnTryRecoverDown();
                }
                else if (releasedNow)
                {
                    PointerEventData data = new PointerEventData();
                    data.position = Input.mousePosition;
                    player.TryRecover(data);
                }
            }
            else if (state == (int)Player.States.FLY && (pressedNow || releasedNow))
            {
                player.SetFlyerGoal(pressed ? 1 : -1);
            }
        }

        m_WasPressed = pressed;
    }
}
