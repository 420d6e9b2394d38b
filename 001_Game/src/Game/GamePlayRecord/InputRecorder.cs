using UnityEngine;
using System;
using System.Collections.Generic;
using Rewired;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace Game.GamePlayRecord
{
    /// <summary>
    /// Records the first player's controllers on each fixed step, counted from 0 as the
    /// RecorderPlayer counts them on replay: each button going down, held and going up, and, for a
    /// button mapped to an axis action, that axis' values; each selection of the inventory's event
    /// system; the game status and the scene it started in. The session is written to its JSON file
    /// when the scene ends or the game quits, unless nothing was pressed.
    /// </summary>
    public class InputRecorder : MonoBehaviour
    {
        /// <summary>
        /// A constant seed kept for recordings.
        /// </summary>
        public const int FIXED_SEED = 123;

        private readonly RecordedGameplaySession _session = new RecordedGameplaySession();
        private readonly HashSet<(ControllerType, int, int)> _held = new HashSet<(ControllerType, int, int)>();
        private int _frameCount;
        private GameObject _selected;
        private bool _saved;

        private void Awake()
        {
            // The replay seeds the same way, so random-driven gameplay repeats.
            UnityEngine.Random.InitState(FIXED_SEED);
            _session.currentScene = SceneManager.GetActiveScene().name;
            _session.gameStatus = JsonUtility.FromJson<CurrentGameStatus>(JsonUtility.ToJson(GeneralSettings.currentGameStatus));
            GeneralSettings.playingPlatform.AddApplicationQuitListener(Save);
        }

        private void OnDestroy()
        {
            GeneralSettings.playingPlatform.RemoveApplicationQuitListener(Save);
            Save();
        }

        private void FixedUpdate()
        {
            var player = ReInput.players.GetPlayer(0);
            var controllers = new List<Controller>(player.controllers.Joysticks);
            if (player.controllers.hasKeyboard) controllers.Insert(0, player.controllers.Keyboard);
            foreach (var controller in controllers)
            {
                foreach (var button in controller.Buttons)
                {
                    var key = (controller.type, controller.id, button.id);
                    bool wasHeld = _held.Contains(key);
                    if (!button.value)
                    {
                        if (wasHeld) Add(controller, button, RecordedFrame.InputType.PRESSED_UP);
                        _held.Remove(key);
                        continue;
                    }

                    if (!wasHeld) Add(controller, button, RecordedFrame.InputType.PRESSED_DOWN);
                    Add(controller, button, RecordedFrame.InputType.PRESSED);
                    _held.Add(key);
                    foreach (var map in player.controllers.maps.GetMaps(controller))
                    {
                        foreach (var element in map.AllMaps)
                        {
                            var action = ReInput.mapping.GetAction(element.actionId);
                            if (element.elementIdentifierId != button.id || action.type != InputActionType.Axis) continue;
                            var axis = Add(controller, button, RecordedFrame.InputType.AXIS_MOVED);
                            axis.axiValue = player.GetAxis(action.name);
                            axis.axiRawValue = player.GetAxisRaw(action.name);
                        }
                    }
                }
            }

            RecordSelection();
            _frameCount++;
        }

        /// <summary>The inventory's selection, when it changes, as the replay sets it again.</summary>
        private void RecordSelection()
        {
            var inventory = SelectorsManager.InventoryElementsUi;
            var eventSystem = inventory ? inventory.GetComponentInChildren<EventSystem>(true) : null;
            var selected = eventSystem ? eventSystem.currentSelectedGameObject : null;
            if (selected == _selected) return;
            _selected = selected;
            if (!selected) return;
            _session.inputModuleEvents.Add(new RecordedInputModuleEvent
                { frameNumber = _frameCount, eventSystem = eventSystem, elementName = selected.name });
        }

        private RecordedFrame Add(Controller controller, Controller.Button button, RecordedFrame.InputType inputType)
        {
            var frame = new RecordedFrame
            {
                controllerId = controller.id, controllerType = controller.type, buttonId = button.id,
                buttonIdentifier = button.elementIdentifier.name, inputType = inputType, time = Time.time,
                frameNumber = _frameCount,
            };
            _session.AddFrame(frame);
            return frame;
        }

        private void Save()
        {
            if (_saved || _session.lastFrame < 0) return;
            _saved = true;
            _session.SaveToDisk();
        }
    }

    /// <summary>
    /// One input event from a Rewired controller.
    /// </summary>
    [Serializable]
    public class RecordedFrame
    {
        public enum InputType { PRESSED, PRESSED_DOWN, PRESSED_UP, AXIS_MOVED }
        
        public int controllerId;
        public ControllerType controllerType;
        public int buttonId;
        public string buttonIdentifier;
        public InputType inputType;
        public float time;
        public int frameNumber;
        public float axiValue;
        public float axiRawValue;
    }
}
