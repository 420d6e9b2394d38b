/*
 * Room behaviour for the central room that answers the room system's hooks with fixed results
 * (combat starts, the room counts as completed) and empty callbacks. It also reads which of four
 * light objects are active into a CurrentLightStatus snapshot. Two snapshots can be diffed flag by
 * flag, and a diff can be mapped to the object of the first changed light.
 */
using AK.Wwise;
using Game.Scenario.UberCity.Airs.Combat.Labyrinth.System;
using Game.Scenario.UberCity.Airs.Combat.Labyrinth.System.CustomBehaviours;
using Game.Scripts.Components.SpriteAnimations;
using UnityEngine;

namespace Game.Scenario.UberCity.AIRS.Combat.Labyrinth.System.CustomBehaviours.CentralRoom
{
    public class CentralRoomCustomBehaviour : MonoBehaviour, IRoomCustomBehaviour
    {
        public AK.Wwise.Event openDoorPartSound;
        public AK.Wwise.Event openedAllPartsSound;
        public AK.Wwise.Event openCentralDoorSound;
        
        public GameObject purpleLight;
        public GameObject blueLight;
        public GameObject yellowLight;
        public GameObject redLight;
        
        public SpriteAnimator doorSpriteAnimator;
        
        public const string OpenDoorAnimationName = "Open";
        
        public void OnOpenedCentralDoorPart()
        {
            
        }




        private void Awake()
        {
            // Replaces any inspector-assigned animator with the one on Doors/Boss_Door/ClosedDoor;
            // if that path is missing, Awake throws.
            var doorTr = transform.Find("Doors/Boss_Door");
            doorSpriteAnimator = doorTr.Find("ClosedDoor").GetComponent<SpriteAnimator>();
        }

        public void OnEnteredInRoom(Door usingDoor)
        {

        }
        
        public void OnLeftRoom(Door usingDoor)
        {
            
        }

        public void OnBackFromTerminal()
        {
            
        }

        /// <summary>
        /// The door is ignored: combat is requested on every entry.
        /// </summary>
        public bool ShouldCombatBeStarted(Door usingDoor)
        {
            return true;
        }

        public bool ShouldMarkAsCompleted()
        {
            return true;
        }

        public void OnCombatStarted()
        {
            
        }

        public void OnCombatFinished()
        {
            
        }

        /// <summary>
        /// Immutable snapshot of the four lights. Equals compares all four flags and is a separate
        /// method, not an override of object.Equals.
        /// </summary>
        public readonly struct CurrentLightStatus
        {
            public readonly bool purple;
            public readonly bool blue;
            public readonly bool yellow;
            public readonly bool red;

            /// <summary>
            /// The first parameter fills purple, and ToString labels that same flag green.
            /// </summary>
            public CurrentLightStatus(bool green, bool blue, bool yellow, bool red)
            {
                purple = green;
                this.blue = blue;
                this.yellow = yellow;
                this.red = red;
            }

            public bool IsComplete()
            {
                return purple 
                       && yellow 
                       && blue 
                       && red;
            }

            public bool Equals(CurrentLightStatus other)
            {
                return purple == other.purple 
                       && blue == other.blue
                       && yellow == other.yellow 
                       && red == other.red;
            }
            
            /// <summary>
            /// Per-flag XOR: a flag is true where the two snapshots differ. For example, (T,F,T,F)
            /// against (T,T,F,F) gives (F,T,T,F), and IsAnyLightActive on the result tells whether
            /// anything changed.
            /// </summary>
            public CurrentLightStatus GetChangesFrom(CurrentLightStatus other)
            {
                var purpleDiff = purple != other.purple;
                var blueDiff = blue != other.blue;
                var yellowDiff = yellow != other.yellow;
                var redDiff = red != other.red;
                
                return new CurrentLightStatus(purpleDiff, blueDiff, yellowDiff, redDiff);
            }
            
            public override string ToString()
            {
                return $"green: {purple} blue: {blue} yellow: {yellow} red: {red}";
            }

            public bool IsAnyLightActive()
            {
                return purple || blue || yellow || red;
            }
        }

        /// <summary>
        /// Uses activeSelf, so a light counts as on even when one of its parents is inactive.
        /// </summary>
        public CurrentLightStatus GetCurrentLightStatus()
        {
            var purpleActive = purpleLight.activeSelf;
            var blueActive = blueLight.activeSelf;
            var yellowActive = yellowLight.activeSelf;
            var redActive = redLight.activeSelf;
            
            return new CurrentLightStatus(purpleActive, blueActive, yellowActive, redActive);
        }
        
        /// <summary>
        /// Checks in the order purple, blue, yellow, red and returns the first set light, so
        /// (F,T,T,F) yields blueLight. Returns null when no flag is set.
        /// </summary>
        public GameObject GetColorBasedOnDifference(CurrentLightStatus currentLightStatus)
        {
            if (currentLightStatus.purple) return purpleLight;
            if (currentLightStatus.blue) return blueLight;
            if (currentLightStatus.yellow) return yellowLight;
            if (currentLightStatus.red) return redLight;

            return null;
        }
    }
}
