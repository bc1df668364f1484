// Plain stand-in for the Input System's devices (Keyboard, Mouse, Gamepad), written for this project.
using System.Linq;

namespace UnityEngine.InputSystem
{
    public class ButtonControl
    {
        readonly string[] keys;

        internal ButtonControl(params string[] keys)
        {
            this.keys = keys;
        }

        public bool wasPressedThisFrame => keys.Any(EngineHost.Pressed);
    }

    public class Keyboard
    {
        public static Keyboard current { get; } = new Keyboard();

        // Any key of the keyboard: letters, digits, space, escape, enter.
        public ButtonControl anyKey { get; } = new ButtonControl("abcdefghijklmnopqrstuvwxyz0123456789"
            .Select(c => c.ToString()).Concat(new[] { "space", "escape", "enter" }).ToArray());
    }

    public class Mouse
    {
        public static Mouse current { get; } = new Mouse();
        public ButtonControl leftButton { get; } = new ButtonControl("mouse0");
    }

    public class Gamepad
    {
        public static Gamepad[] all { get; } = { new Gamepad() };
        public ButtonControl xButton { get; } = new ButtonControl("pad_x");
        public ButtonControl yButton { get; } = new ButtonControl("pad_y");
        public ButtonControl aButton { get; } = new ButtonControl("pad_a");
    }
}
