/*
 * Brings a detached hand home. On entry the hand is reparented to the boss. Each frame, its local
 * position and its sprite's local position move at 20 units per second toward the next positions
 * given by the referenced Idle state. Once both match, it calls OnBackToTvParentDone so the hand
 * enters Idle.
 */
using Game.Combat;
using Game.Combat.Common;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.NonPlayableCharacters.AIRS_Boss.Hand.States
{
    public class ReturnToTv : State, IConfigurable<AirsBossHand>
    {
        /// <summary>
        /// Must reference the hand's own Idle state, whose sine movements give the pose to reach.
        /// </summary>
        public Idle idleStatus;

        AirsBossHand _hand;

        public void Configure(AirsBossHand dependency)
        {
            _hand = dependency;
        }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            _hand.AttachAgain();
        }

        public override void PerformUpdate()
        {
            base.PerformUpdate();

            var moveSpeed = 20f * Time.deltaTime;

            var objectPositionToGo = idleStatus.GetNextObjectPosition();
            Transform objectTr = _hand.transform;
            Vector3 objectLocalPos = objectTr.localPosition;
            Vector3 nextPos = Vector3.MoveTowards(objectLocalPos, objectPositionToGo, moveSpeed);
            objectTr.localPosition = nextPos;

            var spritePositionToGo = idleStatus.GetNextSpritePosition();
            var spriteTr = _hand.SpriteTr;
            var spriteCurrentPosition = spriteTr.localPosition;
            var spriteNextPosition = Vector3.MoveTowards(spriteCurrentPosition, spritePositionToGo, moveSpeed);
            spriteTr.localPosition = spriteNextPosition;

            // MoveTowards returns the target exactly once it is within one step, so this
            // zero-distance test can be met.
            if (Vector3.Distance(nextPos, objectPositionToGo) == 0 && Vector3.Distance(spriteNextPosition, spritePositionToGo) == 0)
            {
                _hand.OnBackToTvParentDone();
            }
        }
    }
}
