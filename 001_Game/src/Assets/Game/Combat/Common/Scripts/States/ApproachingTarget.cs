/*
 * Moves an NPC toward a point scattered around its brain's target while facing that target every
 * frame. All three Configure calls must run before entry, because entry reads the target from the
 * brain and plays the walk clip, and updates use the selector. Each update runs when farther than
 * 15 units from the point and walks otherwise, moving within the closest limits. About every half
 * second it asks the brain for a new decision.
 */
using Entities.Services.Time;
using Game.Combat;
using Game.Combat.Common;
using static Game.Combat.Movement;
using Game.NonPlayableCharacters.Scripts.Combat;
using Game.Scripts.Components.ClipAnimators;
using ElreZo.StateMachine;
using UnityEngine;

namespace Assets.Game.Combat.Common.Scripts.States
{
    /// <summary>
    /// Approaching a target to melee
    /// </summary>
    public class ApproachingTarget : State,
        IConfigurable<INpcCombatBrain>, IConfigurable<IClipAnimator>, IConfigurable<Selector>
    {
        public float speed = 5;
        public string WalkAnimation = "Walk";
        public string RunAnimation = "Run";

        private IClip _walkClip;
        private IClip _runClip;
        private INpcCombatBrain _mind;
        private Selector _selector;
        private IClipAnimator _clipAnimator;

        private Transform _player;
        private Vector3 _destinationPos;
        private float _movementSpeed;
        private float _timeSinceLastDestinationPosSet;

        public void Configure(INpcCombatBrain dependency)
        {
            _mind = dependency;
        }
        public void Configure(IClipAnimator dependency)
        {
            _clipAnimator = dependency;
            // Clips are resolved here, so WalkAnimation and RunAnimation must be set before
            // configuration; updates later play these animations by name instead.
            _walkClip = _clipAnimator.GetClipByName(WalkAnimation);
            _runClip = _clipAnimator.GetClipByName(RunAnimation);
        }
        public void Configure(Selector dependency)
        {
            _selector = dependency;
        }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            _player = _mind.GetTarget().transform;
            // The offset reaches up to 10 units on each axis and is chosen once on entry, so the
            // destination does not follow a target that moves later.
            var offset = new Vector3(Random.Range(-10f, 10f), Random.Range(-10f, 10f));
            _destinationPos = _player.position + offset;
            _clipAnimator.PlayAnimation(_walkClip, 0, -1, false);
        }

        public override void PerformUpdate()
        {
            _timeSinceLastDestinationPosSet += TimeService.DeltaTime;

            _selector.FaceTo(_player);

            float newMovementSpeed;
            // Beyond 15 units the NPC runs at 10, otherwise it walks at 5, and the matching
            // animation is requested every frame.
            if (Vector3.Distance(_selector.Transform.position, _destinationPos) > 15f)
            {
                newMovementSpeed = 10f;
                _clipAnimator.PlayAnimation(RunAnimation, 0, -1, false);
            }
            else
            {
                newMovementSpeed = 5f;
                _clipAnimator.PlayAnimation(WalkAnimation, 0, -1, false);
            }
            _selector.MoveTo(_selector.Transform, _destinationPos, newMovementSpeed, Restriction.KeepInsideClosestLimits);

            // The timer keeps growing until the brain is asked; with 0.2-second frames, the third
            // update (0.6) triggers the decision and resets it.
            if (_timeSinceLastDestinationPosSet <= .5f)
            {
                return;
            }
            _mind.OnDecisionNeeded("DecisionTopic-Approachingtarget-Time-Passed");
            _timeSinceLastDestinationPosSet = 0f;
        }

        private void OnDrawGizmos()
        {
            // Gizmos are drawn only while the state is active, when the destination belongs to the
            // current approach.
            if (!Active)
            {
                return;
            }

            Gizmos.color = Color.magenta;
            Gizmos.DrawLine(_selector.Transform.position, _destinationPos);
            Gizmos.DrawSphere(_destinationPos, 0.2f);
        }
    }
}
