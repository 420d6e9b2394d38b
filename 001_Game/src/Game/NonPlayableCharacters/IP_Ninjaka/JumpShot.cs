/*
 * Nested state machine that runs the jump-shot attack as three child states in order: Jump,
 * Attack, Fall. The children report progress through the IDirector callbacks on this class, and
 * each callback moves to the next child. The end of the fall hands control back to the brain for a
 * new decision. Dependencies given to this machine are forwarded to its children through
 * ComponentInjector.
 */
using System;
using System.Collections;
using Game.Combat;
using Game.Combat.Common;
using Game.Combat.Common.Extensions.StateMachineMB;
using Game.Combat.Player.Scripts.ComboSystem;
using Game.NonPlayableCharacters.Scripts.Combat;
using Game.Scripts.Components.ClipAnimators;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.NonPlayableCharacters.IP_Ninjaka
{
    public class JumpShot : StateMachineMB , JumpShot.IDirector, IConfigurable<Selector>, IConfigurable<IClipAnimator>, IConfigurable<INpcCombatBrain>
    {
        public interface IDirector
        {
            void OnJumpReachedHeight();
            void OnAttackDone();
            void OnFallDone();
        }
        
        private INpcCombatBrain _brain;
        private Action unsubscribeFromTriggerEvent;

        public override void Initialize(IState parent, Transform objectTr)
        {
            // Set before base.Initialize runs, so initialization already sees this machine as
            // non-root.
            isRootMachine = false;
            base.Initialize(parent, objectTr);
            // Registers this machine as the IDirector of its children.
            ComponentInjector.ConfigureHierarchy<IDirector>(this, this);
        }

        public void Configure(Selector dependency)
        {
            ComponentInjector.ConfigureHierarchy(this, dependency);
        }

        public void Configure(IClipAnimator dependency)
        {
            // Drops the listener from a previous animator first, so reconfiguring leaves a single
            // subscription.
            unsubscribeFromTriggerEvent?.Invoke();
            unsubscribeFromTriggerEvent = dependency.AddTriggerListener(OnAnimationTrigger);
            ComponentInjector.ConfigureHierarchy(this, dependency);
        }

        public void Configure(INpcCombatBrain dependency)
        {
            _brain = dependency;
            ComponentInjector.ConfigureHierarchy(this, dependency);
        }
        
        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            // Every entry restarts the sequence at Jump.
            SetCurrentState("Jump");
        }

        public override void PerformExit()
        {
            base.PerformExit();
            // Stops a pending WaitAndFall, so leaving in the middle of the attack can't switch to
            // Fall afterwards.
            StopAllCoroutines();
        }

        // Director methods
        public void OnJumpReachedHeight()
        {
            // The jump state is exited before the attack starts.
            UnsetCurrentState();
            StartAttack();
        }

        public void OnFallDone()
        {
            _brain.OnDecisionNeeded("JumpShotAttackDone");
        }

        public void OnAttackDone()
        {
            StartCoroutine(WaitAndFall());
        }

        private static void OnAnimationTrigger(ref TriggerCallback triggerCallback)
        {
            new AttackTriggers().ProcessTriggerEvent(triggerCallback.frameIndex, ref triggerCallback);
        }

        private void StartAttack()
        {
            SetCurrentState("Attack");
        }

        private IEnumerator WaitAndFall()
        {
            // Holds for 0.1 seconds in the air after the throw before falling.
            yield return new WaitForSeconds(0.1f);
            SetCurrentState("Fall");
        }
    }
}
