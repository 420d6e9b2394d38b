/*
 * Runs the corridor wave that ends when the player walks into the exit pointer. Awake registers
 * this wave as the delegate of the pointer's trigger emitter and hides the pointer. StartWave
 * shows it. The enter callback then finishes the wave and changes the tavern door's sorting layer.
 */
using Game.Combat.Common.Scripts.CombatCorridorFlow;
using Game.Combat.Common.Scripts.TriggerDelegation;
using UnityEngine;

namespace Game.Scenario.UberCity.Vikings.Combat.Scripts
{
    public class RastEntersInTheTavern : CorridorWave, ITriggerDelegate
    {
        public GameObject exitLevelPointer;
        public SpriteRenderer tavernDoorFront;
        
        private bool _finished;

        private void Awake()
        {
            var triggerEmitter = exitLevelPointer.GetComponent<TriggerEmitter>();
            triggerEmitter.triggerDelegate = this;
            exitLevelPointer.SetActive(false);
        }
        public override void Prepare()
        {
        }

        public override void StartWave()
        {
            exitLevelPointer.SetActive(true);
        }

        public override void PerformUpdate()
        {
        }

        public override bool IsCompleted()
        {
            return _finished;
        }

        public override void OnFinished()
        {
        }

        public void OnDelegatedTriggerEnter2D(Collider2D other, Transform emitter)
        {
            // The callback is ignored while the component is disabled or the collider's name
            // differs from the player's. It also needs the emitter's name to match the pointer.
            if (!enabled || other.name != SelectorsManager.Player.name) return;
            if (emitter.name != exitLevelPointer.name) return;
            // The callback freezes the camera bounds, hides the pointer so it cannot fire again,
            // and moves the door's front sprite to the FrontScenario sorting layer.
            _parentBlock.NeedsToUpdateCameraBounds = false;
            exitLevelPointer.gameObject.SetActive(false);
            tavernDoorFront.sortingLayerName = "FrontScenario";
            _finished = true;
        }

        public void OnDelegatedTriggerStay2D(Collider2D other, Transform emitter)
        {
        }

        public void OnDelegatedTriggerExit2D(Collider2D other, Transform emitter)
        {
        }
    }
}
