/*
 * Room behaviour that shows either a platform or a cliff depending on story progress, refreshed
 * when the room is entered and when returning from a terminal. It registers itself as the delegate
 * of three trigger emitters, though its delegated trigger handlers are empty. It answers the room
 * system's combat and completion queries with true.
 */
using Game.Combat;
using Game.Combat.Common.Scripts;
using Game.Combat.Common.Scripts.TriggerDelegation;
using Game.Scenario.UberCity.Airs.Combat.Labyrinth.System;
using Game.Scenario.UberCity.Airs.Combat.Labyrinth.System.CustomBehaviours;
using UnityEngine;

namespace Game.Scenario.UberCity.AIRS.Combat.Labyrinth.System.CustomBehaviours.Room33
{
    public class Room33CustomBehaviour : MonoBehaviour, IRoomCustomBehaviour, ITriggerDelegate
    {
        public GameObject platform;
        public GameObject cliffInThePlatform;
        public TriggerEmitter row1Trigger;
        public TriggerEmitter row2Trigger;
        public TriggerEmitter lastRowTrigger;

        /// <summary>
        /// All three trigger emitters must be assigned in the inspector, or Awake throws.
        /// </summary>
        private void Awake()
        {
            lastRowTrigger.triggerDelegate = this;
            row1Trigger.triggerDelegate = this;
            row2Trigger.triggerDelegate = this;
        }

        public void OnEnteredInRoom(Door usingDoor)
        {
            SetPlatformStatus();
        }
        
        public void OnLeftRoom(Door usingDoor)
        {
            
        }

        public void OnBackFromTerminal()
        {
            SetPlatformStatus();
        }
        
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
        
        private void SetPlatformStatus()
        {
            // Reads the step of story entry terminal_labyrinth_04. At step 2 or above the platform
            // replaces the cliff; at step 1, for example, the cliff is shown and the platform
            // hidden. Exactly one of the two ends up active.
            var platformStep = StoryStepManager.GetStoryStep("terminal_labyrinth_04").step;
            const int stepToEnable = 2;
            if (platformStep >= stepToEnable)
            {
                platform.SetActive(true);
                cliffInThePlatform.SetActive(false);
                return;
            }
            cliffInThePlatform.SetActive(true);
            platform.SetActive(false);
        }

        public void OnDelegatedTriggerEnter2D(Collider2D other, Transform emitter)
        {
            
        }
        
        public void OnDelegatedTriggerStay2D(Collider2D other, Transform emitter)
        {
            
        }

        public void OnDelegatedTriggerExit2D(Collider2D other, Transform emitter)
        {
            
        }
    }
}
