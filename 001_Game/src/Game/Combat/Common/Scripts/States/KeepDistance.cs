/*
 * State that keeps an NPC hovering at a random horizontal offset from its brain's target while an
 * AttackIfNear helper may start an attack. Each update lets AttackIfNear act first, then returns
 * control to the brain when the target is lost, a random decision time runs out, or the NPC comes
 * within 0.2 units of the target. Otherwise it refreshes the destination on a short random timer,
 * faces the target, moves, and picks idle, walk or walk-backwards animation from the movement
 * direction. Configure must run before PerformEnter.
 */
using Entities.Services.Time;
using Game.Combat.Common.Scripts.Behaviours;
using Game.NonPlayableCharacters.Scripts.Combat;
using Game.Scripts.Components.ClipAnimators;
using NonPlayableCharacters;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.Combat.Common.Scripts.States
{
    public class KeepDistance : State, IConfigurable<Selector>, IConfigurable<INpcCombatBrain>, IConfigurable<IClipAnimator>
    {
        protected Selector _selector;
        protected IClipAnimator _clipAnimator;
        protected INpcCombatBrain _brain;
        protected Vector3 _destinationPos;
        
        public string colliderToCheckReach = "Punch";
        public string attackStateName = "PrepareAttack";
        public float movementSpeed = 3f;
        
        public string IdleAnimation = "Idle";
        public string WalkAnimation = "Walk";
        public string WalkBackWardsAnimation = "WalkBackwards";

        protected IClip _idleClip;
        protected IClip _walkClip;
        protected IClip _walkBackwardsClip;
        protected AttackIfNear _attackIfNear;

        protected float _timeSinceSelectedPosition;
        protected float _timeToUpdatePosition;
        
        protected const float MIN_TIME_TO_UPDATE_POSITION = .5f;
        protected const float MAX_TIME_TO_UPDATE_POSITION = 1f;

        protected float _nextTimeTakeDecision;
        /// <summary>
        /// PerformEnter rolls the decision deadline between this and maxTimeToTakeDecision.
        /// </summary>
        public float minTimeToTakeDecision = 3f;
        public float maxTimeToTakeDecision = 5f;
        
        protected const float MIN_TIME_TO_TAKE_DECISION = 3f;
        protected const float MAX_TIME_TO_TAKE_DECISION = 5f;

        public bool attackOnlyNearCharacters;

        public void Configure(Selector selector)
        {
            _selector = selector;
        }

        public void Configure(IClipAnimator clipAnimator)
        {
            _clipAnimator = clipAnimator;
            _idleClip = clipAnimator.GetClipByName(IdleAnimation);
            _walkClip = clipAnimator.GetClipByName(WalkAnimation);
            _walkBackwardsClip = clipAnimator.GetClipByName(WalkBackWardsAnimation);
        }

        public void Configure(INpcCombatBrain mind)
        {
            _brain = mind;
        }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);

            // With no target nothing is set up, and the first update reports completion.
            if (!_brain.GetTarget()) return;

            // On the first enter both timers are 0, so a destination is computed at once; on later
            // enters the leftover timer from the previous visit decides, and the old destination
            // may be kept.
            CalculateNextPosition();

            // Compared with the base state's TimeSinceStarted; a roll of 4 ends the state after 4
            // seconds unless an attack or reach comes first.
            _nextTimeTakeDecision = Random.Range(minTimeToTakeDecision, maxTimeToTakeDecision);

            _attackIfNear = new AttackIfNear(StateMachine(), _selector, _selector.FindColliderComponent(colliderToCheckReach),
                attackStateName, attackOnlyNearCharacters);
            _timeSinceSelectedPosition = 0;
        }

        public override void PerformUpdate()
        {
            base.PerformUpdate();

            if (!_brain.GetTarget())
            {
                _brain.OnDecisionNeeded("DecisionTopic_Keep-Distance-Completed");
                return;
            }
            
            OnUpdate();
        }
        
        private void CalculateNextPosition()
        {
            // Accumulates TimeService.DeltaTime until a random 0.5 to 1 s interval has passed,
            // then rolls a new point and a new interval.
            if(_timeSinceSelectedPosition < _timeToUpdatePosition)
            {
                _timeSinceSelectedPosition += TimeService.DeltaTime;
                return;
            }
            
            _timeSinceSelectedPosition = 0;
            
            _timeToUpdatePosition = Random.Range(MIN_TIME_TO_UPDATE_POSITION, MAX_TIME_TO_UPDATE_POSITION);
            
            var bounds = ScreenBounds.Get(true);

            var target = _brain.GetTarget();
            int facingMultiplier = Facing.GetRelativeFacingDir(_selector.Transform, target.transform);

            // Example: a screen width of 40 and a roll of 0.4 give offsetX 16; with
            // facingMultiplier -1 and r=(1,-3) the offset is (-15,-3), passed with the target
            // position to RestrictPositionInsideSceneLimits.
            var r = new Vector3(Random.Range(-2f, 2f), Random.Range(-4f, 4f));
            float offsetX = bounds.Width() * Random.Range(0.3f, 0.5f);

            _destinationPos = 
                Movement.RestrictPositionInsideSceneLimits(_brain.GetTarget().transform.position,
                    r + new Vector3(offsetX * facingMultiplier, 0));
        }

        private void PlayAnimation()
        {
            // Unity's Vector3 equality allows a tiny tolerance, so idle plays only when the
            // destination is effectively reached.
            if(_selector.Transform.position == _destinationPos)
            {
                _clipAnimator.PlayAnimation(_idleClip);
                return;
            }

            // Walk-backwards plays when the sign of own x minus destination x equals the sign of
            // FacingDir. Example: x=5 and destination x=2 give +1, so a FacingDir of +1 selects
            // walk-backwards.
            if((int)Mathf.Sign(_selector.Transform.position.x - _destinationPos.x) == (int)Mathf.Sign(_selector.FacingDir))
            {
                _clipAnimator.PlayAnimation(_walkBackwardsClip);
            }else{
                _clipAnimator.PlayAnimation(_walkClip);
            }
        }

        private void OnUpdate()
        {
            // An attack started here ends this update before any movement.
            if (AttackIfNear()) return;

            if(TimeSinceStarted >= _nextTimeTakeDecision)
            {
                _brain.OnDecisionNeeded("DecisionTopic_Keep-Distance-Completed");
                return;
            }

            CalculateNextPosition();

            var targetPosition = _brain.GetTarget().transform.position;
            Facing.To(_selector.Transform, targetPosition);

            Movement.MoveTo(_selector.Transform, _destinationPos, movementSpeed, Movement.Restriction.KeepInsideClosestLimits, false);
            
            PlayAnimation();

            // Nearness here is to the target itself; the brain is notified but movement for this
            // frame has already happened.
            if(Movement.IsNear(_selector.Transform, targetPosition, 0.2f))
            {
                _brain.OnDecisionNeeded("DecisionTopic_Enemy-Within-Reach");
            }
        }

        /// <summary>
        /// Virtual so subclasses can replace the attack check; true ends the current update.
        /// </summary>
        protected virtual bool AttackIfNear()
        {
            return _attackIfNear.Perform();
        }
    }
}
