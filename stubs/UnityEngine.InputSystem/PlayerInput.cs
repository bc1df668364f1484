// Plain stand-in for the Input System's PlayerInput and PlayerInputManager, written for this project.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.InputSystem
{
    // Each action is a key whose started/canceled phases invoke its UnityEvent ("Invoke Unity Events").
    public class PlayerInput : MonoBehaviour
    {
        internal static readonly List<PlayerInput> joined = new List<PlayerInput>();
        [SerializeField] List<Binding> bindings = new List<Binding>();
        Dictionary<string, InputAction> map;

        static PlayerInput()
        {
            EngineHost.Cleared += joined.Clear;
        }

        /// <summary>
        /// This stub lists only players added by JoinPlayer and keeps them after they are disabled
        /// or destroyed. The Input System's PlayerInput.all tracks the PlayerInputs that are
        /// enabled.
        /// </summary>
        public static IReadOnlyList<PlayerInput> all => joined;
        public int playerIndex { get; internal set; } = -1;

        public IReadOnlyDictionary<string, InputAction> actions
        {
            get
            {
                if (map == null)
                {
                    map = new Dictionary<string, InputAction>();
                    bindings.ForEach(Make);
                }
                return map;
            }
        }

        // For the scene: adds an action bound to key; wire the returned event to the handlers.
        public UnityEvent<InputAction.CallbackContext> AddAction(string name, string key)
        {
            var b = new Binding { name = name, key = key };
            bindings.Add(b);
            if (map != null)
            {
                Make(b);
            }
            return b.onAction;
        }

        void Make(Binding b)
        {
            var a = new InputAction(b.name, b.key);
            // Only started and canceled reach the event here. The Input System's Invoke Unity
            // Events behaviour also passes the performed phase.
            a.started += b.onAction.Invoke;
            a.canceled += b.onAction.Invoke;
            map[b.name] = a;
            if (isActiveAndEnabled)
            {
                a.Enable();
            }
        }

        void OnEnable()
        {
            foreach (InputAction a in actions.Values)
            {
                a.Enable();
            }
        }

        void OnDisable()
        {
            foreach (InputAction a in actions.Values)
            {
                a.Disable();
            }
        }

        [Serializable]
        class Binding
        {
            public string name, key;
            public UnityEvent<InputAction.CallbackContext> onAction = new UnityEvent<InputAction.CallbackContext>();
        }
    }

    public class PlayerInputManager : MonoBehaviour
    {
        public static PlayerInputManager instance { get; private set; }
        public GameObject playerPrefab;

        void OnEnable()
        {
            instance = this;
        }

        void OnDisable()
        {
            if (instance == this)
            {
                instance = null;
            }
        }

        // Spawns playerPrefab as the next player and tells this object's scripts (OnPlayerJoined).
        public PlayerInput JoinPlayer()
        {
            var player = Instantiate(playerPrefab).GetComponent<PlayerInput>();
            player.playerIndex = PlayerInput.joined.Count;
            PlayerInput.joined.Add(player);
            foreach (Component c in GetComponents<Component>())
            {
                EngineHost.Send(c, "OnPlayerJoined", player);
            }
            return player;
        }
    }
}
