/*
 * Detects a quick double tap of one direction on a single movement axis. Each frame
 * AutoHandleForCombat reads the button edges from the input wrapper and times how long the
 * direction is held. It feeds those presses and releases into OnStickPressed and OnStickReleased.
 * A press counts as a double tap only when the previous release came less than 0.25 s earlier,
 * that earlier press was held under 0.2 s, and both presses carry the same direction value.
 */
using Game.Combat.Player;

using UnityEngine;

namespace Game.Common
{
    public class DoubleStickHandler
    {
        /// <summary>
        /// Whether the last press was released after being held less than 0.2 s; only
        /// OnStickReleased sets it.
        /// </summary>
        private bool _quickEnterAndExit;
        
        private float TimeSinceExit => Time.time - _releasedStickAt;

        private int _lastValue;
        private float _releasedStickAt = 0;
        /// <summary>
        /// Longest gap in seconds between a release and the next press for the two to count as one
        /// double tap.
        /// </summary>
        private const float STICK_VALID_WINDOW = 0.25f;
        private float _timeSincePressedHorizontal = 0;
        private float _timeSincePressedVertical = 0;

        public Axi axi { get; }

        public DoubleStickHandler(Axi axi = Axi.HORIZONTAL)
        {
            this.axi = axi;
        }

        /// <summary>
        /// Returns true only for a second tap in the same direction. Example: a 0.15 s tap released
        /// at t = 10.0, then the same value pressed at t = 10.2, gives 0.2 &lt; 0.25 and true;
        /// pressed at t = 10.3 it gives false. Every call stores value for the next comparison.
        /// </summary>
        public bool OnStickPressed(int value = 1)
        {
            if(TimeSinceExit < STICK_VALID_WINDOW && _quickEnterAndExit)
            {
                var result = _lastValue == value;
                _lastValue = value;
                return result;
            }
                
            _lastValue = value;
            return false;
        }

        /// <summary>
        /// stickHeldTime is compared with 0.2 s to decide whether this press was short enough to
        /// start a double tap.
        /// </summary>
        public void OnStickReleased(float stickHeldTime)
        {
            _releasedStickAt = Time.time;
            _quickEnterAndExit = stickHeldTime < 0.2f;
        }

        public bool AutoHandleForCombat(InputWrapper input)
        {
            return axi switch
            {
                Axi.HORIZONTAL => HandleForHorizontal(input),
                _ => HandleForVertical(input),
            };
        }

        /// <summary>
        /// Press edges are checked before release edges. Each press zeroes the hold timer, so the
        /// time passed to OnStickReleased covers only the current hold.
        /// </summary>
        private bool HandleForHorizontal(InputWrapper input)
        {
            if (input.handler.isMoveRightButtonDown)
            {
                _timeSincePressedHorizontal = 0;
                if(OnStickPressed(input.HorizontalMovementDirection))
                    return true;
            }
            if (input.handler.isMoveRightButtonUp)
            {
                OnStickReleased(_timeSincePressedHorizontal);
                _timeSincePressedHorizontal = 0;
            }

            if (input.handler.isMoveLeftButtonDown)
            {
                _timeSincePressedHorizontal = 0;
                if(OnStickPressed(input.HorizontalMovementDirection))
                    return true;
            }
            if (input.handler.isMoveLeftButtonUp)
            {
                OnStickReleased(_timeSincePressedHorizontal);
                _timeSincePressedHorizontal = 0;
            }
            
            // Accumulates hold time only while horizontal movement is reported, so the timer
            // measures how long the direction stayed held.
            if (input.IsMovingX)
            {
                _timeSincePressedHorizontal += Time.deltaTime;
            }
            
            return false;
        }

        private bool HandleForVertical(InputWrapper input)
        {
            if (input.handler.isMoveUpButtonPressedDown)
            {
                _timeSincePressedVertical = 0;
                if(OnStickPressed(input.VerticalMovementDirection))
                    return true;
            }
            if (input.handler.isMoveUpButtonPressedUp)
            {
                OnStickReleased(_timeSincePressedVertical);
                _timeSincePressedVertical = 0;
            }

            if (input.handler.isMoveDownButtonPressedDown)
            {
                _timeSincePressedVertical = 0;
                if(OnStickPressed(input.VerticalMovementDirection))
                    return true;
            }
            if (input.handler.isMoveDownButtonPressedUp)
            {
                OnStickReleased(_timeSincePressedVertical);
                _timeSincePressedVertical = 0;
            }
            
            if(input.IsMovingY)
            {
                _timeSincePressedVertical += Time.deltaTime;
            }

            return false;
        }

        public enum Axi
        {
            HORIZONTAL,
            VERTICAL
        }
        
    }
    
    
    
}
