/*
 * State that runs an NPC toward a point two units beside its brain's target, re-rolling a random
 * vertical offset every frame. Each update first asks the brain for a decision when that point is
 * reached, then hands over to the sibling Walking state once the target is within 10 units
 * horizontally, and otherwise moves and faces the target. All three Configure calls must run
 * before PerformEnter, which caches the target's transform.
 */
using Game.NonPlayableCharacters.Scripts.Combat;
using Game.Scripts.Components.ClipAnimators;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.Combat.Common.Scripts.States.FollowingSubStates
{
    public class Running : State, IConfigurable<INpcCombatBrain>, IConfigurable<IClipAnimator>, IConfigurable<Selector>
    {
        Selector _selector;
        
        public float speed = 10;
        public string RunAnimation = "Run";
        
        private INpcCombatBrain _mind;
        private IClipAnimator _clipAnimator;

        private Transform _player;
        private Vector3 _destinationPos;
        
        private IClip _runClip;

        public void Configure(INpcCombatBrain dependency)
        {
            _mind = dependency;
        }

        public void Configure(IClipAnimator dependency)
        {
            _clipAnimator = dependency;
            // RunAnimation is read only here, so changing it after Configure does not change
            // _runClip.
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
            // Seeded with the target position so the first distance check has a value.
            _destinationPos = _player.position;
            
            _clipAnimator.PlayAnimation(_runClip);
        }

        public override void PerformUpdate()
        {
            base.PerformUpdate();
            
            if(IsTargetInAttackRange())
            {
                _mind.OnDecisionNeeded("DecisionTopic_Enemy-Within-Reach");
                return;
            }

            // Walking takes over within 10 units and hands back beyond 15 plus its
            // horizontalDeltaPosition (17 by default), so the gap keeps the two states from
            // swapping every frame.
            if(IsTargetHorizontallyClose() && ParentStateMachineMb.currentStateName != "Walking")
            {
                ParentStateMachineMb.SetCurrentState("Walking");
                return;
            }

            // Example: this object at x=3 and the target at x=8 give side -1, so the destination
            // is x=6 with a y offset in [-5, 5] around the target.
            _destinationPos = DestinationPosition(-5f, 5f, RelativeToTargetSide());

            _selector.MoveTo(_selector.Transform, _destinationPos, speed, Movement.Restriction.KeepInsideClosestLimits);
            _selector.FaceTo(_player);
        }

        private bool IsTargetInAttackRange()
        {
            // Measures distance to _destinationPos, the point beside the target, not to the target
            // itself.
            return GetDistanceFromTarget() <= 0.2f;
        }

        private int RelativeToTargetSide()
        {
            // -1 when this object is left of the target, so the destination stays on this object's
            // side.
            return _objectTr.position.x < _player.position.x ? -1 : 1;
        }

        private bool IsTargetHorizontallyClose()
        {
            return GetHorizontalDistanceFromTarget() <= 10f;
        }

        private Vector3 DestinationPosition(float minY = 0f, float maxY = 0f, int side = 1)
        {
            var randomY = Random.Range(minY, maxY);
            return _player.position + new Vector3(2f, randomY, 0) * side;
        }

        private float GetHorizontalDistanceFromTarget()
        {
            return Mathf.Abs(_objectTr.position.x - _player.position.x);
        }
        
        private float GetDistanceFromTarget()
        {
            return Vector2.Distance(_objectTr.position, _destinationPos);
        }

        private void OnDrawGizmos()
        {
            if (!Active) return;
                
            Gizmos.color = Color.yellow;
            Gizmos.DrawSphere(_destinationPos, 1f);
        }
    }
}
