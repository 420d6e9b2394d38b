/*
 * NPC state that moves the character toward vertical alignment with the target chosen by the
 * brain. Movement is delegated to the Behaviours.AligningTargetVertically helper, which is rebuilt
 * on each entry. Each update faces the target, lets subclasses take over the frame through
 * OnUpdate, optionally attacks when near, and sends the brain onAlignedDecisionSubject once the
 * helper reports alignment. All three Configure calls must run before entry.
 */
using Game.Combat.Common.Scripts.Behaviours;
using Game.NonPlayableCharacters.Scripts.Combat;
using Game.Scripts.Components.ClipAnimators;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.Combat.Common.Scripts.States
{
    public class AligningTargetVertically : State,
        IConfigurable<Selector>,
        IConfigurable<INpcCombatBrain>,
        IConfigurable<IClipAnimator>
    {
        protected Transform target;
        protected INpcCombatBrain brain;
        protected Selector selector;
        protected IClipAnimator clipAnimator;
        protected Vector3 destinationPos => _alignTarget.destinationPos;

        public string onAlignedDecisionSubject = "DecisionTopic_Aligned-With-Target";
        public int distanceToApproach = 16;
        public float movementSpeed = 3;
        /// <summary>
        /// The near-attack check is created and run only when both attackIfNear and attackCollider
        /// are non-empty.
        /// </summary>
        public string attackIfNear = string.Empty;
        public string attackCollider = string.Empty;
        public int animationFps = -1;

        private Behaviours.AligningTargetVertically _alignTarget;
        private AttackIfNear _attackIfNear;

        public void Configure(Selector selector)
        {
            this.selector = selector;
        }

        public void Configure(INpcCombatBrain brain)
        {
            this.brain = brain;
        }

        public void Configure(IClipAnimator clipAnimator)
        {
            this.clipAnimator = clipAnimator;
        }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);

            var targetGo = brain.GetTarget();
            // With no target the helpers are not rebuilt and target stays null, so every update
            // reports DecisionTopic_PathNotAvailable to the brain.
            if (!targetGo) return;
            target = targetGo.transform;
            _alignTarget = new Behaviours.AligningTargetVertically(selector, clipAnimator, target, distanceToApproach, movementSpeed, animationFps);
            _alignTarget.Start();
            if (!AttackIfNearEnabled()) return;
            _attackIfNear = new AttackIfNear(StateMachine(), selector, selector.FindColliderComponent(attackCollider), attackIfNear, false);
        }

        public override void PerformUpdate()
        {
            base.PerformUpdate();
            if (!target)
            {
                brain.OnDecisionNeeded("DecisionTopic_PathNotAvailable");
                return;
            }
            Facing.To(selector.Transform, target.transform.position);
            // Order matters: when the subclass hook or a near attack takes the frame, the update
            // returns early and alignment movement is skipped.
            if (OnUpdate()) return;
            if (AttackIfNearEnabled() && _attackIfNear.Perform()) return;
            if (!_alignTarget.Update()) return;
            brain.OnDecisionNeeded(onAlignedDecisionSubject);
        }

        public override void PerformExit()
        {
            base.PerformExit();
            target = null;
        }

        /// <summary>
        /// Valid only after an entry that found a target, because the helper is created in
        /// PerformEnter.
        /// </summary>
        protected void UpdateMovementSpeed(float speed)
        {
            _alignTarget.UpdateMovementSpeed(speed);
        }

        protected virtual bool OnUpdate()
        {
            return false;
        }

        private void OnDrawGizmos()
        {
            if (!Active) return;
            Gizmos.color = Color.yellow;
            Gizmos.DrawLine(selector.Transform.position, _alignTarget.destinationPos);
        }

        private bool AttackIfNearEnabled()
        {
            return attackIfNear != string.Empty && attackCollider != string.Empty;
        }
    }
}
