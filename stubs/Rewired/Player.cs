// Stand-in for Rewired's Player: the actions' button and axis values, worked out once a frame (and
// once a fixed step for FixedUpdate) from the enabled maps of the player's controllers, with the
// configuration's digital axis behaviour.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Rewired
{
    /// <summary>A player of the configuration: its controllers, maps and action values.</summary>
    public class Player
    {
        static readonly HashSet<string> _reportedUnknown = new HashSet<string>();
        readonly Dictionary<int, ActionValue> _frameValues = new Dictionary<int, ActionValue>();
        readonly Dictionary<int, ActionValue> _fixedValues = new Dictionary<int, ActionValue>();
        Dictionary<int, ActionValue> _values { get { return Time.inFixedTimeStep ? _fixedValues : _frameValues; } }
        internal readonly bool acceptsJoysticks;

        public int id { get; }
        public string name { get; }
        public ControllerHelper controllers { get; }

        internal Player(int id, string name, bool acceptsJoysticks)
        {
            this.id = id;
            this.name = name;
            this.acceptsJoysticks = acceptsJoysticks;
            controllers = new ControllerHelper(this);
        }

        public bool GetButton(string actionName) { return Value(actionName).raw > 0f; }
        public bool GetButton(int actionId) { return Value(actionId).raw > 0f; }
        public bool GetButtonDown(string actionName) { var v = Value(actionName); return v.raw > 0f && v.previous <= 0f; }
        public bool GetButtonDown(int actionId) { var v = Value(actionId); return v.raw > 0f && v.previous <= 0f; }
        public bool GetButtonUp(string actionName) { var v = Value(actionName); return v.raw <= 0f && v.previous > 0f; }
        public bool GetButtonUp(int actionId) { var v = Value(actionId); return v.raw <= 0f && v.previous > 0f; }
        public bool GetNegativeButton(string actionName) { return Value(actionName).raw < 0f; }
        public bool GetNegativeButtonDown(string actionName) { var v = Value(actionName); return v.raw < 0f && v.previous >= 0f; }
        public float GetAxis(string actionName) { return Value(actionName).axis; }
        public float GetAxisRaw(string actionName) { return Value(actionName).raw; }

        ActionValue Value(string actionName)
        {
            var action = ReInput.userData.actions.Find(a => a.name == actionName);
            if (action != null) return Value(action.id);
            if (_reportedUnknown.Add(actionName)) Debug.LogError("Rewired: no action is named \"" + actionName + "\".");
            return new ActionValue();
        }

        ActionValue Value(int actionId)
        {
            ReInput.Update();
            return _values.TryGetValue(actionId, out var v) ? v : new ActionValue();
        }

        /// <summary>Reads the enabled maps: each held key adds its pole (+1 or -1) to its action.</summary>
        internal void Sample(float deltaTime, bool fixedLoop)
        {
            var values = fixedLoop ? _fixedValues : _frameValues;
            var sums = new Dictionary<int, float>();
            foreach (var map in controllers.maps.all)
            {
                if (!map.enabled) continue;
                foreach (var element in map.AllMaps)
                {
                    if (!map.controller.IsPressed(element.elementIdentifierId)) continue;
                    sums.TryGetValue(element.actionId, out var sum);
                    sums[element.actionId] = sum + (element.axisContribution == Pole.Positive ? 1f : -1f);
                }
            }
            var data = ReInput.userData;
            foreach (var action in data.actions)
            {
                if (!values.TryGetValue(action.id, out var v)) values[action.id] = v = new ActionValue();
                sums.TryGetValue(action.id, out var raw);
                v.previous = v.raw;
                v.raw = Mathf.Clamp(raw, -1f, 1f);
                if (action.type == InputActionType.Button) v.axis = v.raw;
                else if (v.raw == 0f) v.axis = Mathf.MoveTowards(v.axis, 0f, data.digitalAxisGravity * deltaTime);
                else
                {
                    if (data.digitalAxisSnap && v.axis != 0f && Mathf.Sign(v.axis) != Mathf.Sign(v.raw)) v.axis = 0f;
                    v.axis = Mathf.MoveTowards(v.axis, v.raw, data.digitalAxisSensitivity * deltaTime);
                }
            }
            if (fixedLoop) return;
            // Only a controller with a key or button down becomes last active, and the last such
            // one in assigned order wins; Rewired also counts axis movement.
            var active = controllers.assigned.LastOrDefault(c => c.AnyDown());
            if (active != null) controllers.SetLastActive(active);
        }

        class ActionValue
        {
            public float raw, previous, axis;
        }

        /// <summary>The controllers assigned to the player and its maps.</summary>
        public sealed class ControllerHelper
        {
            readonly Player _player;
            internal readonly List<Controller> assigned = new List<Controller>();
            Controller _lastActive;
            Action<Player, Controller> _lastActiveChanged;

            internal ControllerHelper(Player player)
            {
                _player = player;
                maps = new MapHelper();
            }

            public MapHelper maps { get; }
            public bool hasKeyboard { get { return Keyboard != null; } }
            public Keyboard Keyboard { get { return assigned.OfType<Keyboard>().FirstOrDefault(); } }
            public IList<Joystick> Joysticks { get { return assigned.OfType<Joystick>().ToList().AsReadOnly(); } }
            public int joystickCount { get { return assigned.OfType<Joystick>().Count(); } }

            /// <summary>The controller that had input last, or null when none has been used yet.</summary>
            public Controller GetLastActiveController()
            {
                ReInput.Update();
                return _lastActive;
            }

            public void AddLastActiveControllerChangedDelegate(Action<Player, Controller> callback) { _lastActiveChanged += callback; }
            public void RemoveLastActiveControllerChangedDelegate(Action<Player, Controller> callback) { _lastActiveChanged -= callback; }

            internal void Assign(Controller controller)
            {
                assigned.Add(controller);
                maps.Load(controller);
            }

            internal void Unassign(Controller controller)
            {
                if (!assigned.Remove(controller)) return;
                maps.Unload(controller);
                if (_lastActive == controller) SetLastActive(null);
            }

            internal void SetLastActive(Controller controller)
            {
                if (controller == _lastActive) return;
                _lastActive = controller;
                _lastActiveChanged?.Invoke(_player, controller);
            }

            /// <summary>The player's controller maps: one per category and controller.</summary>
            public sealed class MapHelper
            {
                readonly List<ControllerMap> _maps = new List<ControllerMap>();

                internal MapHelper() { mapEnabler = new ControllerMapEnabler(_maps); }

                public ControllerMapEnabler mapEnabler { get; }
                internal IEnumerable<ControllerMap> all { get { return _maps; } }

                public IList<ControllerMap> GetMaps(Controller controller) { return _maps.Where(m => m.controller == controller).ToList(); }

                /// <summary>Enables or disables the player's maps of the named category.</summary>
                public void SetMapsEnabled(bool state, string categoryName)
                {
                    var category = ReInput.userData.categories.Find(c => c.name == categoryName);
                    if (category == null) return;
                    foreach (var map in _maps) if (map.categoryId == category.id) map.enabled = state;
                }

                public ActionElementMap GetFirstElementMapWithAction(Controller controller, int actionId, bool skipDisabledMaps)
                {
                    return _maps.Where(m => m.controller == controller && (m.enabled || !skipDisabledMaps))
                        .SelectMany(m => m.AllMaps).FirstOrDefault(e => e.actionId == actionId);
                }

                /// <summary>Loads the keyboard map of each category of the configuration, then applies the map enabler.</summary>
                internal void Load(Controller controller)
                {
                    // Only keyboards get maps here, so an assigned joystick drives no action;
                    // Rewired loads the player's joystick maps as well.
                    if (!(controller is Keyboard)) return;
                    var data = ReInput.userData;
                    // Every category with keyboard bindings gets one map, with a single layout;
                    // Rewired loads only the maps set for the player in its configuration.
                    foreach (var category in data.categories)
                    {
                        var elements = new List<ActionElementMap>();
                        foreach (var binding in data.keyboardMap)
                        {
                            var action = data.actions.Find(a => a.id == binding.actionId);
                            if (action == null || action.categoryId != category.id) continue;
                            elements.AddRange(binding.positive.Select(k => new ActionElementMap(action.id, Keyboard.Parse(k), Pole.Positive)));
                            elements.AddRange(binding.negative.Select(k => new ActionElementMap(action.id, Keyboard.Parse(k), Pole.Negative)));
                        }
                        if (elements.Count > 0) _maps.Add(new ControllerMap(category.id, controller, elements));
                    }
                    mapEnabler.Apply();
                }

                internal void Unload(Controller controller) { _maps.RemoveAll(m => m.controller == controller); }
            }
        }
    }
}
