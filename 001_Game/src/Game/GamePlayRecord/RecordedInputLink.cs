/*
 * Replays a recorded session through the IInputLink interface. The owner sets the current frame
 * each step. Button and axis queries then look for a recorded input of the requested type at that
 * frame and resolve its raw controller element to an action through player 0's current Rewired
 * maps. Queries by numeric id, connection events, vibration and glyphs return fixed defaults or do
 * nothing.
 */
using System;
using System.Collections.Generic;
using Rewired;
using Services.Input;
using Services.Input.Glyphs;

namespace Game.GamePlayRecord
{
    public class RecordedInputLink : IInputLink
    {
        private readonly RecordedGameplaySession _recordedGameplaySession;
        /// <summary>
        /// Frame that queries answer for; it stays 0 until UpdateCurrentFrame is called.
        /// </summary>
        private int _currentFrame = 0;
        /// <summary>
        /// When false, every query behaves as if nothing was recorded.
        /// </summary>
        private bool _active = true;
        public RecordedInputLink(RecordedGameplaySession recordedGameplaySession)
        {
            _recordedGameplaySession = recordedGameplaySession;
        }
        
        public void Initialize(string actorId)
        {
            
        }

        public void UpdateCurrentFrame(int frame) => _currentFrame = frame;
        
        public bool GetButton(string buttonId)
        {
            return ActionIsPerformedAtFrame(buttonId, RecordedFrame.InputType.PRESSED);
        }

        /// <summary>
        /// Numeric-id lookups are not matched against the recording and always report false.
        /// </summary>
        public bool GetButton(int buttonId)
        {
            return false;
        }

        public bool GetButtonDown(string buttonId)
        {
            return ActionIsPerformedAtFrame(buttonId, RecordedFrame.InputType.PRESSED_DOWN);
        }

        public bool GetButtonDown(int buttonId)
        {
            return false;
        }

        public bool GetNegativeButtonDown(string buttonId)
        {
            return ActionIsPerformedAtFrame(buttonId, RecordedFrame.InputType.PRESSED_DOWN);
        }

        public bool GetNegativeButton(string buttonId)
        {
            return ActionIsPerformedAtFrame(buttonId, RecordedFrame.InputType.PRESSED);
        }

        public bool GetButtonUp(string buttonId)
        {
            return ActionIsPerformedAtFrame(buttonId, RecordedFrame.InputType.PRESSED_UP);
        }
        public bool GetButtonUp(int buttonId)
        {
            return false;
        }

        public bool GetAnyButtonDown()
        {
            return false;
        }

        /// <summary>
        /// The category is ignored; the state switches every lookup of this link on or off.
        /// </summary>
        public void SetActiveState(bool state, string inputCategory)
        {
            _active = state;
        }

        /// <summary>
        /// Returns the value of the first AXIS_MOVED input at this frame whose element maps to the
        /// action, or 0 when none does.
        /// </summary>
        public float GetAxi(string axiId)
        {
            var inputFrame = GetActionPerformedAtFrame(axiId, RecordedFrame.InputType.AXIS_MOVED);
            return inputFrame == null ? 0.0f : inputFrame.axiValue;
        }
        
        public float GetRawAxi(string axiId)
        {
            var inputFrame = GetActionPerformedAtFrame(axiId, RecordedFrame.InputType.AXIS_MOVED);
            return inputFrame == null ? 0.0f : inputFrame.axiRawValue;
        }

        public void ChangeInputCategory(string category)
        {
           
        }

        /// <summary>
        /// A recording always reports itself connected.
        /// </summary>
        public bool IsConnected()
        {
            return true;
        }

        public ControllerStatusChangeParams GetActiveController() => ControllerStatusChangeParams.None();

        /// <summary>
        /// Connection and controller-change callbacks are not stored, so none of them is ever
        /// invoked.
        /// </summary>
        public void AddControllerConnectedListener(Action<ControllerStatusChangeParams> connectionCallback)
        {
           
        }

        public void RemoveControllerConnectedListener(Action<ControllerStatusChangeParams> connectionCallback)
        {
            
        }

        public void AddControllerPreDisConnectedListener(Action<ControllerStatusChangeParams> disconnectionCallback)
        {
            
        }

        public void RemoveControllerPreDisConnectedListener(Action<ControllerStatusChangeParams> disconnectionCallback)
        {
            
        }

        public void AddControllerDisConnectedListener(Action<ControllerStatusChangeParams> disconnectionCallback)
        {
            
        }

        public void RemoveControllerDisConnectedListener(Action<ControllerStatusChangeParams> disconnectionCallback)
        {
            
        }

        public void AddLastActiveControllerChangedDelegate(Action<ControllerStatusChangeParams> callback)
        {
            
        }

        public void RemoveLastActiveControllerChangedDelegate(Action<ControllerStatusChangeParams> callback)
        {
            
        }

        public void SetVibration(float leftMotorLevel, float rightMotorLevel, float leftMotorDuration, float rightMotorDuration)
        {
            
        }

        public GlyphResponse GetGlyph(ControllerGlyphs controllerGlyphs, int actionId)
        {
            return GlyphResponse.Invalid();
        }

        private bool ActionIsPerformedAtFrame(string actionName, RecordedFrame.InputType inputType)
        {
            return GetActionPerformedAtFrame(actionName, inputType) != null;
        }

        private RecordedFrame GetActionPerformedAtFrame(string actionName, RecordedFrame.InputType inputType)
        {
            // Inactive links, frames with no recorded entry and empty frames all report no input.
            if (!_active)
            {
                return null;
            }
            
            var fromFrame = _currentFrame;

            if (!_recordedGameplaySession.ContainsFrame(fromFrame))
            {
                return null;
            }

            var frameInputs = _recordedGameplaySession.GetFrameInputs(fromFrame);

            if (frameInputs.IsEmpty)
            {
                return null;
            }
                
            // The action is resolved by name at replay time. The recording stores controller
            // elements, so the result depends on the bindings in effect now.
            var action = ReInput.mapping.GetAction(actionName);
            var player = ReInput.players.GetPlayer(0);
            foreach (var input in frameInputs.inputs)
            {
                // Example: a PRESSED_DOWN entry for keyboard element 42 at frame 10 makes
                // GetButtonDown("Jump") true at frame 10 only if player 0's keyboard maps bind
                // element 42 to Jump. A PRESSED entry for that element does not count.
                if (input.inputType == inputType)
                {
                    var controller = ReInput.controllers.GetController(input.controllerType, input.controllerId);
                    var maps = player.controllers.maps.GetMaps(controller);
                    foreach (var map in maps)
                    {
                        // Collects this map's button entries bound to the recorded element. Any
                        // entry pointing at the requested action is enough, and the first such
                        // input in recording order is returned.
                        var matches = new List<ActionElementMap>();
                        map.GetButtonMapMatches((ActionElementMap elementMap) => elementMap.elementIdentifierId == input.buttonId, matches);
                        foreach (var match in matches)
                        {
                            if (match.actionId == action.id)
                            {
                                return input;
                            }
                        }
                    }
                }
            }

            return null;
        }
    }
}
