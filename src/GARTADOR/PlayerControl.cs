using UnityEngine.InputSystem;

// Generated from the PlayerControl input actions asset (plainest form): the GamePlay map with
// Happy (space) and Pause (escape).
public class PlayerControl
{
    public GamePlayActions GamePlay { get; } = new GamePlayActions();

    public class GamePlayActions
    {
        public InputAction Happy { get; } = new InputAction("Happy", "space");
        public InputAction Pause { get; } = new InputAction("Pause", "escape");

        public void Enable()
        {
            Happy.Enable();
            Pause.Enable();
        }

        public void Disable()
        {
            Happy.Disable();
            Pause.Disable();
        }
    }
}
