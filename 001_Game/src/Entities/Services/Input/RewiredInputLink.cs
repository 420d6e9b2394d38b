/*
 * Wraps one Rewired player behind the game's IInputLink interface so gameplay code reads buttons
 * and axes, watches controllers and fetches prompt glyphs without touching Rewired directly.
 * Initialize must run first: it resolves the player, creates the four listener lists, subscribes
 * to Rewired's controller events and builds a pair of map-enabler rule sets per action category.
 * Rewired events arrive in the private Trigger methods, which turn Rewired's arguments into
 * ControllerStatusChangeParams and fan them out to the registered listeners. SetActiveState later
 * flips those rule-set pairs to switch whole categories on or off.
 */
using System;
using System.Collections.Generic;
using Rewired;
using Services.Input.Glyphs;
using UnityEngine;
using GlyphResponse = Services.Input.GlyphResponse;

namespace Entities.Services.Input
{
    public class RewiredInputLink : global::Services.Input.IInputLink
    {
        // Fields
        private Player _player;
        /// <summary>
        /// One list per controller event kind. Adding the same delegate twice makes it run twice,
        /// and a single Remove takes away only one copy.
        /// </summary>
        private List<Action<global::Services.Input.ControllerStatusChangeParams>> _connectionCallbacks;
        private List<Action<global::Services.Input.ControllerStatusChangeParams>> _disconnectionCallbacks;
        private List<Action<global::Services.Input.ControllerStatusChangeParams>> _preDisconnectionCallbacks;
        private List<Action<global::Services.Input.ControllerStatusChangeParams>> _activeControllerChangedCallbacks;
        /// <summary>
        /// Joined to a category name with '_' these give the tags "&lt;category&gt;_Enable" and
        /// "&lt;category&gt;_Disable", which SetActiveState looks up by the same literal text.
        /// </summary>
        private const string InputEnablerEnableSuffix = "Enable";
        private const string InputEnablerDisableSuffix = "Disable";

        /// <summary>
        /// The lists are created before SetupCallbacks subscribes, so a Rewired event that fires
        /// straight away finds them non-null. The rule sets come last because they need the
        /// resolved player's map enabler.
        /// </summary>
        public void Initialize(string actorId)
        {
            // The string overload finds the player by name, so actorId must match a player name
            // defined in Rewired.
            _player = ReInput.players.GetPlayer(actorId);
            _connectionCallbacks = new List<Action<global::Services.Input.ControllerStatusChangeParams>>();
            _disconnectionCallbacks = new List<Action<global::Services.Input.ControllerStatusChangeParams>>();
            _preDisconnectionCallbacks = new List<Action<global::Services.Input.ControllerStatusChangeParams>>();
            _activeControllerChangedCallbacks = new List<Action<global::Services.Input.ControllerStatusChangeParams>>();
            SetupCallbacks();
            CreateMapEnablerRuleSet();
        }

        ~RewiredInputLink()
        {
            ReInput.ControllerConnectedEvent -= TriggerConnectionCallbacks;
            ReInput.ControllerDisconnectedEvent -= TriggerConnectionCallbacks;
        }

        public bool GetButton(string buttonId)
        {
            return _player.GetButton(buttonId);
        }

        public bool GetButton(int buttonId)
        {
            return _player.GetButton(buttonId);
        }

        public bool GetButtonDown(string buttonId)
        {
            return _player.GetButtonDown(buttonId);
        }

        public bool GetButtonDown(int buttonId)
        {
            return _player.GetButtonDown(buttonId);
        }

        /// <summary>
        /// Returns true on the first hit: the keyboard first, then each joystick. The mouse is
        /// never consulted.
        /// </summary>
        public bool GetAnyButtonDown()
        {
            if (_player.controllers.hasKeyboard && _player.controllers.Keyboard.GetAnyButtonDown())
                return true;

            // Joysticks are checked by each button's current value rather than a press-this-frame
            // query, so a button that is being held also counts here.
            foreach (Joystick joystick in _player.controllers.Joysticks)
            {
                for (int i = joystick.buttonCount - 1; i >= 0; i--)
                    if (joystick.Buttons[i].value)
                        return true;
            }

            return false;
        }

        /// <summary>
        /// The category name must match an action category known when Initialize ran. Otherwise
        /// Find returns null and setting enabled throws. No category sets every category.
        /// </summary>
        public void SetActiveState(bool state, string inputCategory = null)
        {
            // A null category applies the state to every Rewired action category by calling this
            // method once per category name.
            if (inputCategory == null)
            {
                foreach (var category in ReInput.mapping.ActionCategories) SetActiveState(state, category.name);
                return;
            }
            Debug.Log($"<color=green>[REWIRED MAP ENABLER]</color> Setting category {inputCategory} to state: {state}");
            ControllerMapEnabler mapEnabler = _player.controllers.maps.mapEnabler;
            // The pair always gets opposite flags, so only one set of the pair is active. For
            // example, state false on "Inventory" turns off Inventory_Enable and turns on
            // Inventory_Disable, whose rule disables that category's maps.
            mapEnabler.ruleSets.Find(ruleSet => ruleSet.tag == inputCategory + "_Enable").enabled = state;
            mapEnabler.ruleSets.Find(ruleSet => ruleSet.tag == inputCategory + "_Disable").enabled = !state;
            // Changes to the rule sets have no effect on the maps until Apply re-evaluates them.
            mapEnabler.Apply();
        }

        public bool GetNegativeButtonDown(string buttonId)
        {
            return _player.GetNegativeButtonDown(buttonId);
        }

        public bool GetNegativeButton(string buttonId)
        {
            return _player.GetNegativeButton(buttonId);
        }

        public bool GetButtonUp(string buttonId)
        {
            return _player.GetButtonUp(buttonId);
        }

        public bool GetButtonUp(int buttonId)
        {
            return _player.GetButtonUp(buttonId);
        }

        /// <summary>
        /// GetAxis returns the value after Rewired's axis processing, while GetRawAxi below returns
        /// the unprocessed value for the same action.
        /// </summary>
        public float GetAxi(string axiId)
        {
            return _player.GetAxis(axiId);
        }

        public float GetRawAxi(string axiId)
        {
            return _player.GetAxisRaw(axiId);
        }

        /// <summary>
        /// This only enables the category's maps and disables nothing else. It also bypasses the
        /// rule sets, so the next mapEnabler.Apply can override it.
        /// </summary>
        public void ChangeInputCategory(string category)
        {
            _player.controllers.maps.SetMapsEnabled(true, category);
        }

        /// <summary>
        /// Counts only joysticks assigned to the player, so a keyboard-only setup reports false.
        /// </summary>
        public bool IsConnected()
        {
            return _player.controllers.joystickCount > 0;
        }

        public global::Services.Input.ControllerStatusChangeParams GetActiveController()
        {
            // Null until the player has used any controller. In that case the neutral None() value
            // is returned instead.
            Controller controller = _player.controllers.GetLastActiveController();
            if (controller == null)
                return global::Services.Input.ControllerStatusChangeParams.None();
            else
                return new global::Services.Input.ControllerStatusChangeParams
                    {id = controller.id.ToString(), name = controller.name, type = controller.type.ToString()};
        }

        /// <summary>
        /// This and the other Add/Remove pairs only edit the lists. The Trigger methods read them
        /// when Rewired raises an event.
        /// </summary>
        public void AddControllerConnectedListener(
            Action<global::Services.Input.ControllerStatusChangeParams> connectionCallback)
        {
            _connectionCallbacks.Add(connectionCallback);
        }

        public void RemoveControllerConnectedListener(
            Action<global::Services.Input.ControllerStatusChangeParams> connectionCallback)
        {
            _connectionCallbacks.Remove(connectionCallback);
        }

        public void AddControllerDisConnectedListener(
            Action<global::Services.Input.ControllerStatusChangeParams> disconnectionCallback)
        {
            _disconnectionCallbacks.Add(disconnectionCallback);
        }

        public void RemoveControllerDisConnectedListener(
            Action<global::Services.Input.ControllerStatusChangeParams> disconnectionCallback)
        {
            _disconnectionCallbacks.Remove(disconnectionCallback);
        }

        public void AddControllerPreDisConnectedListener(
            Action<global::Services.Input.ControllerStatusChangeParams> disconnectionCallback)
        {
            _preDisconnectionCallbacks.Add(disconnectionCallback);
        }

        public void RemoveControllerPreDisConnectedListener(
            Action<global::Services.Input.ControllerStatusChangeParams> disconnectionCallback)
        {
            _preDisconnectionCallbacks.Remove(disconnectionCallback);
        }

        public void AddLastActiveControllerChangedDelegate(
            Action<global::Services.Input.ControllerStatusChangeParams> callback)
        {
            _activeControllerChangedCallbacks.Add(callback);
        }

        public void RemoveLastActiveControllerChangedDelegate(
            Action<global::Services.Input.ControllerStatusChangeParams> callback)
        {
            _activeControllerChangedCallbacks.Remove(callback);
        }

        public void SetVibration(
            float leftMotorLevel,
            float rightMotorLevel,
            float leftMotorDuration,
            float rightMotorDuration)
        {
            // Returns silently when no joystick is assigned, or when the last-used controller is a
            // keyboard, a mouse or unknown. Vibration goes only to the last active joystick, never
            // to all of them.
            if (_player.controllers.joystickCount == 0)
                return;

            Controller controller = _player.controllers.GetLastActiveController();

            if (controller == null || controller.type != ControllerType.Joystick)
                return;

            Joystick joystick = (Joystick) controller;
            joystick.SetVibration(leftMotorLevel, rightMotorLevel, leftMotorDuration, rightMotorDuration);
        }

        public GlyphResponse GetGlyph(ControllerGlyphs controllerGlyphsCollection, int actionId)
        {
            // Uses the collection's implicit bool conversion, so a missing collection logs an
            // error and yields Invalid().
            if (!controllerGlyphsCollection)
            {
                Debug.LogError("[GetGlyph] To get a glyph, it's necessary a glyph collection set");
                return GlyphResponse.Invalid();
            }

            Controller controller = _player.controllers.GetLastActiveController();

            // Fallback order: the last active controller, then the first assigned joystick, then
            // the keyboard. A player who has not touched any input still gets a glyph for a
            // connected pad.
            if (controller == null)
            {
                Debug.Log("[GetGlyph] No active controller");
                if (_player.controllers.joystickCount > 0)
                {
                    controller = _player.controllers.Joysticks[0];
                    Debug.Log($"[GetGlyph] Using first connected joystick as active controller {controller?.name}");
                }
                else
                {
                    Debug.Log("[GetGlyph] Using keyboard as active controller");
                    controller = _player.controllers.Keyboard;
                }
            }
            else
                Debug.Log($"[GetGlyph] Using last active controller {controller.name}");

            // The action is looked up globally by id. An unknown id, or an unresolved controller,
            // gives Invalid().
            InputAction action = ReInput.mapping.GetAction(actionId);

            if (controller == null || action == null)
                return GlyphResponse.Invalid();

            // Only the first mapping of the action on the chosen controller is used, so an action
            // bound to two keys shows a glyph for one of them.
            ActionElementMap actionMapInt =
                _player.controllers.maps.GetFirstElementMapWithAction(controller, action.id, false);

            if (actionMapInt == null)
                return GlyphResponse.Invalid();

            GlyphEntry glyphEntry =
                controllerGlyphsCollection.GetGlyph(controller, actionMapInt.elementIdentifierId);

            // When the collection has no sprite for the element, keyboards fall back to the blank
            // key sprite labelled with the key code name. Other controller types get Invalid().
            if (glyphEntry == null)
            {
                if (controller.type != ControllerType.Keyboard)
                    return GlyphResponse.Invalid();

                return GlyphResponse.WithLabelNeeded(
                    controllerGlyphsCollection.EmptyKeySprite,
                    actionMapInt.keyboardKeyCode.ToString());
            }

            // The mapping's axis range is passed on, so one entry can serve different halves of
            // the same axis.
            return GlyphResponse.WithoutLabelNeeded(glyphEntry.GetGlyph(actionMapInt.axisRange));
        }

        /// <summary>
        /// Rewired's connect, pre-disconnect and disconnect events are static and global, so every
        /// controller change reaches these lists, not only changes for _player.
        /// </summary>
        private void SetupCallbacks()
        {
            ReInput.ControllerConnectedEvent += TriggerConnectionCallbacks;
            ReInput.ControllerPreDisconnectEvent += TriggerPreDisConnectionCallbacks;
            ReInput.ControllerDisconnectedEvent += TriggerDisConnectionCallbacks;
            // The last-active-controller delegate is registered on the player with index 0, not on
            // _player.
            ReInput.players.GetPlayer(0).controllers
                .AddLastActiveControllerChangedDelegate(TriggerActiveControllerChangedCallbacks);
        }

        /// <summary>
        /// Builds an Enable and a Disable rule set for every action category, set up so that each
        /// category starts in its enabled state.
        /// </summary>
        private void CreateMapEnablerRuleSet()
        {
            IList<InputCategory> actionCategories = ReInput.mapping.ActionCategories;
            ControllerMapEnabler mapEnabler = _player.controllers.maps.mapEnabler;
            // Removes whatever rule sets the player's map enabler already had, so only the
            // generated pairs remain afterwards.
            mapEnabler.ruleSets.Clear();
            foreach (var category in actionCategories)
            {
                Debug.Log($"<color=green>[REWIRED MAP ENABLER]</color> Configuring category: {category.name}");
                mapEnabler.ruleSets.Add(GetRuleSetForCategoryAndStatus(category, true));
                mapEnabler.ruleSets.Add(GetRuleSetForCategoryAndStatus(category, false));
            }

            // A single Apply after all pairs are added makes the initial enabled states take
            // effect.
            mapEnabler.Apply();
        }

        /// <summary>
        /// Example: category "Inventory" with status false gives tag "Inventory_Disable", enabled
        /// false, and one rule that disables that category id on every controller (SelectAll). With
        /// status true it gives the mirror set, tagged "Inventory_Enable".
        /// </summary>
        private static ControllerMapEnabler.RuleSet GetRuleSetForCategoryAndStatus(
            InputCategory category,
            bool status)
        {
            string statusSuffix = status ? InputEnablerEnableSuffix : InputEnablerDisableSuffix;
            return new ControllerMapEnabler.RuleSet
            {
                enabled = status,
                tag = category.name + '_' + statusSuffix,
                rules = new List<ControllerMapEnabler.Rule>
                {
                    new ControllerMapEnabler.Rule
                        {enable = status, controllerSetSelector = ControllerSetSelector.SelectAll(), categoryId = category.id}
                }
            };
        }

        private void TriggerConnectionCallbacks(ControllerStatusChangedEventArgs statusChangeParams)
        {
            TriggerCallbacks(_connectionCallbacks, statusChangeParams);
        }

        private void TriggerDisConnectionCallbacks(ControllerStatusChangedEventArgs statusChangeParams)
        {
            TriggerCallbacks(_disconnectionCallbacks, statusChangeParams);
        }

        private void TriggerPreDisConnectionCallbacks(ControllerStatusChangedEventArgs statusChangeParams)
        {
            TriggerCallbacks(_preDisconnectionCallbacks, statusChangeParams);
        }

        /// <summary>
        /// Converts Rewired's event data once, then hands the same parameters object to every
        /// listener.
        /// </summary>
        private void TriggerCallbacks(
            List<Action<global::Services.Input.ControllerStatusChangeParams>> callbacks,
            ControllerStatusChangedEventArgs statusChangeParams)
        {
            // The numeric controller id and the controller type enum are both turned into strings,
            // for example type "Joystick".
            global::Services.Input.ControllerStatusChangeParams parameters = new global::Services.Input.ControllerStatusChangeParams
            {
                id = statusChangeParams.controllerId.ToString(),
                name = statusChangeParams.name,
                type = statusChangeParams.controllerType.ToString()
            };

            // Iterates backwards so that a listener removing itself during the call does not shift
            // an unvisited entry. Null entries are skipped.
            for (int i = callbacks.Count - 1; i >= 0; i--)
            {
                // Each listener has its own try block, so one throwing listener is logged and the
                // remaining ones still run.
                try
                {
                    callbacks[i]?.Invoke(parameters);
                }
                catch (Exception exception)
                {
                    Debug.LogError("Error triggering controller callback " + exception.Message);
                    Debug.LogError(exception.StackTrace);
                }
            }
        }

        /// <summary>
        /// Runs listeners in registration order. A fresh parameters object is built for each one,
        /// and failures are logged per listener.
        /// </summary>
        private void TriggerActiveControllerChangedCallbacks(Player player, Controller controller)
        {
            foreach (var controllerChangedCallback in _activeControllerChangedCallbacks)
            {
                try
                {
                    string controllerId = "";
                    string controllerName = "";
                    string controllerType = "";

                    // A null controller still notifies listeners, with empty id, name and type
                    // strings, after logging an error.
                    if (controller != null)
                    {
                        controllerId = controller.id.ToString();
                        controllerName = controller.name;
                        controllerType = controller.type.ToString();
                    }
                    else
                    {
                        Debug.LogError("CONTROLLER ACTIVE CHANGED BUT ACTIVE CONTROLLER IN THE EVENT IS NULL");
                    }

                    controllerChangedCallback.Invoke(new global::Services.Input.ControllerStatusChangeParams
                    {
                        id = controllerId,
                        name = controllerName,
                        type = controllerType
                    });
                }
                catch (Exception ex)
                {
                    Debug.LogError("ERROR LAST CONTROLLER CHANGED " + ex.Message);
                    Debug.LogError(ex.StackTrace ?? "");
                    Debug.LogError($"Controller {controller}");
                }
            }
        }

        /// <summary>
        /// Rewired's Custom type and any value not listed below both map to the generic Custom
        /// type.
        /// </summary>
        private global::Services.Input.IInputLink.ControllerType MapToGenericType(ControllerType rewiredControllerType)
        {
            switch (rewiredControllerType)
            {
                case ControllerType.Keyboard:
                    return global::Services.Input.IInputLink.ControllerType.Keyboard;
                case ControllerType.Mouse:
                    return global::Services.Input.IInputLink.ControllerType.Mouse;
                case ControllerType.Joystick:
                    return global::Services.Input.IInputLink.ControllerType.Joystick;
                case ControllerType.Custom:
                    return global::Services.Input.IInputLink.ControllerType.Custom;
                default:
                    return global::Services.Input.IInputLink.ControllerType.Custom;
            }
        }
    }
}
