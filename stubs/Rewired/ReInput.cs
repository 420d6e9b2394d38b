// Stand-in for Rewired's ReInput: the input system's entry point. It is ready once an InputManager
// has loaded the game's input configuration (Resources/Input/RewiredInput.json) and stays ready
// while that InputManager lives. The devices are read once a frame, on the first query of the
// frame, as Rewired reads them before the scripts run.
//
// The device: the keyboard reads its keys from the engine's Input (pressed with the stand-in-only
// UnityEngine.Input.Press(KeyCode)); a press is seen from the next frame's query on, so hold a key
// for at least one frame. Joysticks (stand-in only): Joystick.Connect(name)
// plugs one in (raising the connection events), joystick.PressButton(i)/ReleaseButton(i) press its
// buttons and joystick.Disconnect() unplugs it.
using System;
using System.Collections.Generic;
using System.Linq;
using Rewired.Data;
using UnityEngine;

namespace Rewired
{
    /// <summary>The input system: players, controllers, the action mapping and connection events.</summary>
    public static class ReInput
    {
        static InputManager _manager;
        static int _sampledFrame;
        static float _sampledTime;
        static float _sampledFixedTime;

        internal static UserData userData;
        internal static readonly List<Player> allPlayers = new List<Player>();
        internal static readonly List<Joystick> joysticks = new List<Joystick>();
        internal static Keyboard keyboard;

        public static event Action<ControllerStatusChangedEventArgs> ControllerConnectedEvent;
        public static event Action<ControllerStatusChangedEventArgs> ControllerPreDisconnectEvent;
        public static event Action<ControllerStatusChangedEventArgs> ControllerDisconnectedEvent;

        /// <summary>True while the InputManager that initialized the system lives.</summary>
        public static bool isReady { get { return _manager != null; } }

        public static PlayerHelper players { get { return Ready() ? PlayerHelper.instance : null; } }
        public static ControllerHelper controllers { get { return Ready() ? ControllerHelper.instance : null; } }
        public static MappingHelper mapping { get { return Ready() ? MappingHelper.instance : null; } }

        static bool Ready()
        {
            if (isReady) return true;
            Debug.LogError("Rewired: ReInput is not ready: no Rewired Input Manager is in the scene.");
            return false;
        }

        /// <summary>Builds the players, the keyboard and the keyboard maps from the configuration.</summary>
        internal static void Initialize(InputManager manager, UserData data)
        {
            _manager = manager;
            userData = data;
            keyboard = new Keyboard();
            joysticks.Clear();
            allPlayers.Clear();
            foreach (var p in data.players)
            {
                var player = new Player(p.id, p.name, p.assignJoysticks);
                if (p.assignKeyboard) player.controllers.Assign(keyboard);
                allPlayers.Add(player);
            }
            _sampledFrame = -1;
            _sampledTime = Time.unscaledTime;
            _sampledFixedTime = -1f;
        }

        internal static void Shutdown(InputManager manager)
        {
            if (ReferenceEquals(_manager, manager)) _manager = null;
        }

        /// <summary>
        /// Reads every device once a frame and updates each player's action values; inside
        /// FixedUpdate, the players' values of the fixed loop once a fixed step, as Rewired's
        /// update loop does with FixedUpdate on, so a press is "down" in the first fixed step
        /// that sees it.
        /// </summary>
        internal static void Update()
        {
            if (!isReady) return;
            if (_sampledFrame != Time.frameCount)
            {
                float dt = Time.unscaledTime - _sampledTime;
                _sampledFrame = Time.frameCount;
                _sampledTime = Time.unscaledTime;
                keyboard.Sample();
                foreach (var j in joysticks) j.Sample();
                foreach (var p in allPlayers) p.Sample(dt, false);
            }
            if (Time.inFixedTimeStep && _sampledFixedTime != Time.fixedTime)
            {
                _sampledFixedTime = Time.fixedTime;
                foreach (var p in allPlayers) p.Sample(Time.fixedDeltaTime, true);
            }
        }

        internal static void Connect(Joystick joystick)
        {
            joysticks.Add(joystick);
            var player = allPlayers.FirstOrDefault(p => p.acceptsJoysticks && p.controllers.joystickCount == 0);
            if (player != null) player.controllers.Assign(joystick);
            ControllerConnectedEvent?.Invoke(new ControllerStatusChangedEventArgs(joystick));
        }

        internal static void Disconnect(Joystick joystick)
        {
            if (!joysticks.Contains(joystick)) return;
            var args = new ControllerStatusChangedEventArgs(joystick);
            ControllerPreDisconnectEvent?.Invoke(args);
            joysticks.Remove(joystick);
            foreach (var p in allPlayers) p.controllers.Unassign(joystick);
            ControllerDisconnectedEvent?.Invoke(args);
        }

        /// <summary>The players defined in the configuration.</summary>
        public sealed class PlayerHelper
        {
            internal static readonly PlayerHelper instance = new PlayerHelper();

            public Player GetPlayer(int playerId) { return allPlayers.FirstOrDefault(p => p.id == playerId); }
            public Player GetPlayer(string name) { return allPlayers.FirstOrDefault(p => p.name == name); }
        }

        /// <summary>The connected controllers.</summary>
        public sealed class ControllerHelper
        {
            internal static readonly ControllerHelper instance = new ControllerHelper();

            public Keyboard Keyboard { get { return keyboard; } }
            public IList<Joystick> Joysticks { get { return joysticks.AsReadOnly(); } }

            public Controller GetController(ControllerType controllerType, int controllerId)
            {
                if (controllerType == ControllerType.Keyboard) return controllerId == 0 ? keyboard : null;
                if (controllerType == ControllerType.Joystick) return joysticks.FirstOrDefault(j => j.id == controllerId);
                return null;
            }
        }

        /// <summary>The actions and action categories of the configuration.</summary>
        public sealed class MappingHelper
        {
            internal static readonly MappingHelper instance = new MappingHelper();

            public IList<InputCategory> ActionCategories { get { return userData.categories.AsReadOnly(); } }

            public InputAction GetAction(int actionId) { return userData.actions.FirstOrDefault(a => a.id == actionId); }
            public InputAction GetAction(string actionName) { return userData.actions.FirstOrDefault(a => a.name == actionName); }
        }
    }
}
