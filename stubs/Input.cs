// A stand-in for Unity's Input System package and SceneManager, not the engine: players join
// through PlayerInputManager, and the host's Host.Press and Host.Move raise their actions.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.InputSystem
{
    public enum InputActionPhase
    {
        Started,
        Performed,
        Canceled,
    }

    public class InputAction
    {
        internal InputAction() { }

        public struct CallbackContext
        {
            internal InputActionPhase phase;
            internal object value;

            public InputAction action { get; internal set; }
            public bool started => phase == InputActionPhase.Started;
            public bool canceled => phase == InputActionPhase.Canceled;

            public T ReadValue<T>() where T : struct => (T)value;
        }
    }

    /// <summary>Looking up a name gives the same action each time.</summary>
    public class InputActionAsset
    {
        private readonly Dictionary<string, InputAction> actions = new Dictionary<string, InputAction>();

        /// <summary>
        /// An unknown name creates a new action here, unlike Unity, whose indexer throws
        /// KeyNotFoundException.
        /// </summary>
        public InputAction this[string actionName] =>
            actions.TryGetValue(actionName, out var action) ? action : actions[actionName] = new InputAction();
    }

    public class PlayerInput : MonoBehaviour
    {
        private static readonly List<PlayerInput> players = new List<PlayerInput>();

        public int playerIndex { get; internal set; } = -1;
        public InputActionAsset actions { get; } = new InputActionAsset();

        public event Action<InputAction.CallbackContext> onActionTriggered;

        public static PlayerInput GetPlayerByIndex(int playerIndex)
        {
            players.RemoveAll(p => !p);
            return players.FirstOrDefault(p => p.playerIndex == playerIndex);
        }

        internal void Join(int index)
        {
            playerIndex = index;
            players.Add(this);
        }

        /// <summary>As with "Send Messages", a performed action X also sends OnX to this object.</summary>
        internal void Trigger(string actionName, InputActionPhase phase, object value)
        {
            var context = new InputAction.CallbackContext { action = actions[actionName], phase = phase, value = value };
            onActionTriggered?.Invoke(context);
            if (phase == InputActionPhase.Performed)
            {
                // Unity's PlayerInput uses either C# events or messages according to its
                // notification setting, not both, and passes an InputValue with the message; here
                // both fire and the message has no argument.
                gameObject.SendMessage("On" + actionName);
            }
        }
    }

    public class PlayerInputManager : MonoBehaviour
    {
        public static PlayerInputManager instance { get; private set; }

        public GameObject playerPrefab { get; set; }

        public event Action<PlayerInput> onPlayerJoined;

        private void Awake()
        {
            instance = this;
        }

        /// <summary>Copies playerPrefab; its PlayerInput gets the lowest free playerIndex.</summary>
        public PlayerInput JoinPlayer()
        {
            var index = 0;
            while (PlayerInput.GetPlayerByIndex(index) != null)
            {
                index++;
            }

            var player = Instantiate(playerPrefab).GetComponent<PlayerInput>();
            player.Join(index);
            onPlayerJoined?.Invoke(player);
            return player;
        }
    }
}

namespace UnityEngine.InputSystem.Controls
{
    public class ButtonControl { }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static Scene active;

        /// <summary>Host: registers the code that builds a scene.</summary>
        public static void Register(string sceneName, Action build)
        {
            scenes[sceneName] = build;
        }

        /// <summary>Loads at the next frame.</summary>
        public static void LoadScene(string sceneName)
        {
            Host.pendingScene = sceneName;
        }

        public static Scene GetActiveScene() => active;
    }
}
