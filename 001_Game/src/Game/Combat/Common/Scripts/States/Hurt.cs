/*
 * NPC hurt state that hands its work to a HurtBehaviour. When that behaviour finishes, it picks
 * the next state: HurtInTheAir if airborne, the inspector's targetState when hurt inside a grab,
 * and the brain's OnBeHurt otherwise.
 */
using System;
using Game.Combat.Common.Scripts.Behaviours;
using Game.NonPlayableCharacters.Scripts.Combat;
using Game.Scripts.Components.ClipAnimators;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.Combat.Common.Scripts.States
{
    public class Hurt : State, IConfigurable<INpcCombatBrain>, IConfigurable<Selector>, IConfigurable<IClipAnimator>
    {
        public StateMachineMB stateMachine;
        public State targetState;
        private Selector _selector;
        private IClipAnimator _clipAnimator;
        private INpcCombatBrain _mind;
        private HurtBehaviour _hurtBehaviour;
        private int _consecutiveReceivedHitCount = 0;

        public void Configure(Selector configuredSelector)
        {
            _selector = configuredSelector;
            ConfigureHurtBehaviour();
        }

        public void Configure(IClipAnimator clipAnimator)
        {
            _clipAnimator = clipAnimator;
            ConfigureHurtBehaviour();
        }

        public void Configure(INpcCombatBrain mind)
        {
            _mind = mind;
        }

        private void ConfigureHurtBehaviour()
        {
            // Built by whichever of the selector or animator Configure calls comes second, so the
            // order of those two calls does not matter.
            if (_selector == null || _clipAnimator == null) return;
            _hurtBehaviour = new HurtBehaviour(
                name,
                _selector,
                _clipAnimator,
                ParentStateMachineMb,
                GoToTargetState,
                IsGrabbedHurt);
        }

        /// <summary>
        /// True when the parent state machine object is named Grabbed, meaning this is the grab's
        /// nested Hurt state.
        /// </summary>
        private bool IsGrabbedHurt => _parent.Name().Equals("Grabbed");

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            // The direction from the bundle is negated and truncated to int. The vector is the
            // displacement put in HitHandler's hurt bundle.
            _hurtBehaviour.PerformStart((int)-bundle.GetFloat(), bundle.GetVector3());
        }

        public override void PerformUpdate()
        {
            base.PerformUpdate();
            _hurtBehaviour.PerformStep();
        }

        public override void PerformFixedUpdate()
        {
            base.PerformFixedUpdate();
            _hurtBehaviour.PerformFixedStep();
        }

        public override void PerformExit()
        {
            base.PerformExit();
            _hurtBehaviour.PerformStop();
        }

        private void GoToTargetState()
        {
            // Ignores a finish callback that arrives after the state was left.
            if (!Active) return;
            if (_selector.IsInAir)
            {
                // Fresh airborne payload: zero damage, a zero vector, the direction opposite the
                // current facing, and the selector.
                var bundle = new DataBundle().PutInt(0).PutVector3(Vector3.zero)
                    .PutFloat(-_selector.FacingDir)
                    .PutObject(_selector);
                stateMachine.SetCurrentState("HurtInTheAir", bundle);
                return;
            }
            if (IsGrabbedHurt)
            {
                stateMachine.SetCurrentState(targetState.name);
                return;
            }
            _mind.OnBeHurt();
        }
    }
}
