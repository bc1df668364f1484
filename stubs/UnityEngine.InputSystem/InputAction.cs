// Plain stand-in for the Input System's InputAction, written for this project.
using System;
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    public enum InputActionPhase
    {
        Disabled,
        Started,
        Canceled
    }

    // A button action bound to one key ("space" or "<Keyboard>/space").
    public class InputAction
    {
        static readonly List<InputAction> enabledActions = new List<InputAction>();
        readonly string key;

        static InputAction()
        {
            EngineHost.EarlyUpdate += () =>
            {
                foreach (InputAction a in enabledActions.ToArray())
                {
                    a.Poll();
                }
            };
            EngineHost.Cleared += enabledActions.Clear;
        }

        public InputAction(string name, string binding)
        {
            this.name = name;
            key = binding.Substring(binding.LastIndexOf('/') + 1).ToLowerInvariant();
        }

        public string name { get; }
        public bool enabled => enabledActions.Contains(this);
        /// <summary>
        /// There is no performed event in this stub. On a real button action, a press raises
        /// started and then performed, and a release raises canceled.
        /// </summary>
        public event Action<CallbackContext> started, canceled;

        public void Enable()
        {
            if (!enabled)
            {
                enabledActions.Add(this);
            }
        }

        public void Disable()
        {
            enabledActions.Remove(this);
        }

        void Poll()
        {
            if (enabled && EngineHost.Pressed(key))
            {
                started?.Invoke(new CallbackContext(this, InputActionPhase.Started));
            }
            if (enabled && EngineHost.Released(key))
            {
                canceled?.Invoke(new CallbackContext(this, InputActionPhase.Canceled));
            }
        }

        public struct CallbackContext
        {
            internal CallbackContext(InputAction action, InputActionPhase phase)
            {
                this.action = action;
                this.phase = phase;
            }

            public InputAction action { get; }
            public InputActionPhase phase { get; }
            public bool started => phase == InputActionPhase.Started;
            public bool canceled => phase == InputActionPhase.Canceled;
        }
    }
}
