/*
 * Runs the player's fall into a cliff by handing each frame hook to a FallingInCliffBehaviour
 * built on entry, then applies 12 damage when that behaviour finishes. A positive damage result
 * raises a hit event and moves the combat state machine to RecoverAfterCliffFall with the fall's
 * start point and the cliff collider; otherwise it moves to Dead. The entry bundle must carry the
 * cliff collider as its object, and the update and exit hooks use the behaviour created in
 * PerformEnter.
 */
using Game.Combat.Common;
using Game.Combat.Common.Scripts.Behaviours;
using Outriders;
using Outriders.Events;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.Combat.Player.Scripts.States
{
    public class FallingInCliff : State, IConfigurable<Selector>
    {
        public void Configure(Selector dependency)
        {
            _selector = dependency;
        }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            // Captured before the fall moves the player; RecoverAfterCliffFall uses it to place
            // the player back.
            _startingPoint = _selector.Position;
            _cliffCollider = bundle.GetObject() as Collider2D;
            // CliffOverlapChecker decides from the collider whether the falling player is drawn
            // behind the cliff.
            var sendToBack = CliffOverlapChecker.NeedsToSendToBack(_cliffCollider);
            // A fresh behaviour per entry keeps no state between falls; OnFinished is its
            // completion callback.
            _fallingInCliff = new FallingInCliffBehaviour(_selector, sendToBack, OnFinished);
            _fallingInCliff.PerformEnter();
        }

        public override void PerformUpdate()
        {
            base.PerformUpdate();
            _fallingInCliff.PerformUpdate();
        }

        public override void PerformFixedUpdate()
        {
            base.PerformFixedUpdate();
            _fallingInCliff.PerformFixedUpdate();
        }

        public override void PerformExit()
        {
            base.PerformExit();
            _fallingInCliff.PerformExit();
        }

        /// <summary>
        /// One payload reused and refilled on every fall instead of a new one per hit.
        /// </summary>
        private readonly Events.PlayerHit _playerHit = new Events.PlayerHit(); 
        private Selector _selector;
        private FallingInCliffBehaviour _fallingInCliff;
        private Vector3 _startingPoint;
        private Collider2D _cliffCollider;

        private void OnFinished()
        {
            // The code reads a positive return as the player still being alive, and zero or less
            // as death.
            var receivedDamage = _selector.Character.Damage(12);

            if (receivedDamage > 0)
            {
                var attackId = AttackRegistry.GenerateAttackId("CLIFF");
                _playerHit.SetProperties(_selector, HitDescriptor.CliffDamage(
                    attackId, _selector.Transform, 12));
                EventQueue.instance.NotifyEvent("Player_Received_Hit", _playerHit);
                
                // Put order matches RecoverAfterCliffFall.PerformEnter, which reads the Vector3
                // first and then the object.
                var bundle = DataBundle.Create().PutVector3(_startingPoint).PutObject(_cliffCollider);
                _selector.CombatStateMachine.SetCurrentState(nameof(RecoverAfterCliffFall), bundle);
            }
            else
            {
                _selector.CombatStateMachine.SetCurrentState(nameof(Dead));
            }
        }
    }
}
