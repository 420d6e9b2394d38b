/*
 * State that walks an NPC toward a point horizontalDeltaPosition units beside its brain's target
 * and tells the brain when it arrives. Within 2 units of that point it closes in directly at 1.2
 * times speed, on a random side when the target faces this NPC and on its own side otherwise;
 * farther out it heads for a random offset re-rolled every half second. It switches to the sibling
 * Running state when the target is more than 15 plus horizontalDeltaPosition units away
 * horizontally. Configure must precede PerformEnter, which caches the target's transform.
 */
using Entities.Services.Time;
using Game.NonPlayableCharacters.Scripts.Combat;
using Game.Scripts.Components.ClipAnimators;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.Combat.Common.Scripts.States.FollowingSubStates
{
    public class Walking : State, IConfigurable<INpcCombatBrain>, IConfigurable<IClipAnimator>, IConfigurable<Selector>
    {
        public float speed = 5f;
        public string WalkAnimation = "Walk";
        public float horizontalDeltaPosition = 2f;
        
        private IClip _walkClip;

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
            // WalkAnimation is read only here, so later changes to it do not change _walkClip.
            _walkClip = _clipAnimator.GetClipByName(WalkAnimation);
        }

        public void Configure(Selector dependency)
        {
            _selector = dependency;
        }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            
            _player = _mind.GetTarget().transform;
            // Seeded with the target position so the first distance checks have a value.
            _destinationPos = _player.position;

            _clipAnimator.PlayAnimation(_walkClip);
        }

        public override void PerformUpdate()
        {
            base.PerformUpdate();
            
            // Both checks measure the same distance to _destinationPos; below 0.2 reports
            // completion, so the attack-range topic is raised only at exactly 0.2.
            if (IsDestinationReached())
            {
                _mind.OnDecisionNeeded("DecisionTopic-Following-Target-Completed");
                return;
            }

            if (IsTargetInAttackRange())
            {
                _mind.OnDecisionNeeded("DecisionTopic_Enemy-Within-Reach");
                return;
            }

            // Example with the default horizontalDeltaPosition of 2: hands over to Running beyond
            // 17 units, while Running hands back within 10.
            if (IsTargetHorizontallyFar() && ParentStateMachineMb.currentStateName != "Running")
            {
                ParentStateMachineMb.SetCurrentState("Running");
                return;
            }

            // Close means within 2 units of the current destination, not of the target.
            if (IsTargetClose())
            {
                int side = TargetIsLookingAtMyDirection() ? GetRandomSide() : RelativeToTargetSide();
                ApproachTargetDirectly(side);
            }
            else
            {
                ApproachTargetIndirectly();
            }

            _selector.MoveTo(_selector.Transform, _destinationPos, _movementSpeed, Movement.Restriction.KeepInsideClosestLimits);
            _selector.FaceTo(_player);
        }

        private bool IsDestinationReached()
        {
            return GetDistanceFromTarget() < 0.2f;
        }

        private bool IsTargetInAttackRange()
        {
            return GetDistanceFromTarget() <= 0.2f;
        }

        private void ApproachTargetDirectly(int side = 1)
        {
            _destinationPos = DestinationPosition(0,0, side);
            // At the default speed of 5 this moves at 6.
            _movementSpeed = speed * 1.2f;
        }

        private void ApproachTargetIndirectly()
        {
            // The wander point is re-rolled once accumulated TimeService.DeltaTime reaches 0.5 s;
            // in between the old point is kept. The timer is not reset on enter, so it carries
            // over between visits to this state.
            if (_timeSinceLastDestinationPosSet >= 0.5f)
            {
                _destinationPos = DestinationPosition(-5f, 5f, GetRandomSide());
                _timeSinceLastDestinationPosSet = 0;
            }
            else
            {
                _timeSinceLastDestinationPosSet += TimeService.DeltaTime;
            }

            _movementSpeed = speed;
        }

        private bool IsTargetClose()
        {
            return GetDistanceFromTarget() < 2f;
        }

        private float GetDistanceFromTarget()
        {
            return Vector2.Distance(_objectTr.position, _destinationPos);
        }

        private bool TargetIsLookingAtMyDirection()
        {
            var relativeToPlayerSide = RelativeToTargetSide();
            // Compares the sign of the target's facing direction from Facing.GetDirOf with this
            // object's side (+1 right of the target, -1 left).
            return Mathf.Abs(Mathf.Sign(Facing.GetDirOf(_player)) - Mathf.Sign(relativeToPlayerSide)) < 0.01f;
        }

        private Vector3 DestinationPosition(float minY = 0f, float maxY = 0f, int side = 1)
        {
            var randomY = Random.Range(minY, maxY);
            // The y offset is multiplied by side as well; with a symmetric range this only mirrors
            // the roll.
            return _player.position + new Vector3(horizontalDeltaPosition, randomY, 0) * side;
        }

        private int RelativeToTargetSide()
        {
            return _objectTr.position.x < _player.position.x ? -1 : 1;
        }

        private static int GetRandomSide()
        {
            // Random.Range can return exactly 0, and Mathf.Sign(0) is 1, so the result is always
            // -1 or 1.
            return (int)Mathf.Sign(Random.Range(-1f, 1f));
        }

        private bool IsTargetHorizontallyFar()
        {
            return GetHorizontalDistanceFromTarget() > 15f + horizontalDeltaPosition;
        }

        private float GetHorizontalDistanceFromTarget()
        {
            return Mathf.Abs(_objectTr.position.x - _player.position.x);
        }

        private void OnDrawGizmos()
        {
            if (!Active) return;
                
            Gizmos.color = Color.yellow;
            Gizmos.DrawSphere(_destinationPos, 1f);
        }
    }
}
