/*
 * Death state for NPCs: entry disables the hit receiver, resets physics, starts the chosen
 * after-death effect and plays the on-ground clip. When the effect completes, or at once for KEEP,
 * Notify removes the NPC's combat machine from the in-combat list, posts the NPC_DEAD_COMPLETED
 * event and sends OnDeadCompleted to the root machine. Exit kills any running effect sequence and
 * asks the root machine to revert its death animations.
 */
using System;
using DG.Tweening;
using Game.Combat.Common.Extensions.State;
using Game.Events;
using Game.NonPlayableCharacters.Scripts.Extensions;
using Game.Scripts.Components.ClipAnimators;
using NonPlayableCharacters;
using NonPlayableCharacters.Combat;
using Outriders.Events;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.Combat.Common.States
{
    public class Death : State, IConfigurable<Selector>, IConfigurable<IClipAnimator>
    {
        public enum BehaviourAfterDeath
        {
            KEEP,
            BLINK_AND_DISAPPEAR,
            DARKEN
        }
        
        public float horizontalSpeed = 20f;
        public string normalAnimation = "Death";
        public string goreAnimation = "DeathGore";
        public string inTheGroundAnimation = "InTheGround";
        public BehaviourAfterDeath behaviourAfterDeath = BehaviourAfterDeath.BLINK_AND_DISAPPEAR;
        
        private Action _unsubscribeFromAnimation;
        private readonly NpcDeath _event = new NpcDeath();
        protected Selector _selector;
        private Sequence _blinkAndDisappearAnimation;
        private bool _applySpeed;

        private IClipAnimator _clipAnimator;
        private IClip _normalAnimation;
        private IClip _goreAnimation;
        private IClip _inTheGroundAnimation;

        private IClip _selectedAnimation;

        public void Configure(Selector configuredSelector)
        {
            _selector = configuredSelector;
            // The event is filled from the root machine seen as an NpcFSM; the as cast yields null
            // when the root is another kind of machine.
            _event.SetProperties(_selector.RootStateMachine as NpcFSM);
        }
        
        public void Configure(IClipAnimator clipAnimator)
        {
            _clipAnimator = clipAnimator;
            _normalAnimation = _clipAnimator.GetClipByName(normalAnimation);
            _goreAnimation = _clipAnimator.GetClipByName(goreAnimation);
            _inTheGroundAnimation = _clipAnimator.GetClipByName(inTheGroundAnimation);
            // Dropping the previous trigger listener before adding a new one keeps repeated
            // Configure calls from stacking listeners.
            _unsubscribeFromAnimation?.Invoke();
            // For any animation trigger, the selected clip's name is compared with the animator's
            // current clip, and a match clears _applySpeed.
            _unsubscribeFromAnimation = _clipAnimator.AddTriggerListener((_, __, ___, ____) =>
            {
                var finishedAnimationName = _selectedAnimation?.Name;
                if (!this.ShouldAnimationCallbackBeProcessed(finishedAnimationName, _clipAnimator.CurrentClipName))
                {
                    return;
                }

                _applySpeed = false;
            });
        }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            _selector.HitReceiver.Disable(true);
            _selector.PhysicBody.Reset();

            // BLINK_AND_DISAPPEAR and DARKEN hand Notify to the root machine's effect and keep the
            // returned sequence; KEEP notifies immediately, before the on-ground clip starts
            // below.
            if (behaviourAfterDeath == BehaviourAfterDeath.BLINK_AND_DISAPPEAR)
            {
                BlinkAndDisappear();
            }
            else if (behaviourAfterDeath == BehaviourAfterDeath.DARKEN)
            {
                Darken();
            }
            else
            {
                Notify();
            }

            // The on-ground clip plays while the blink or darken runs; it loops only if its own
            // loop settings say so.
            _clipAnimator.PlayAnimation(_inTheGroundAnimation);
            // Recorded after playing so the trigger listener compares against the on-ground clip.
            _selectedAnimation = _inTheGroundAnimation;
        }

        public override void PerformExit()
        {
            base.PerformExit();
            // The null-conditional call covers KEEP, where no sequence was ever created.
            _blinkAndDisappearAnimation?.Kill();
            _blinkAndDisappearAnimation = null;
            
            // Unity's bool conversion on the root machine guards against it being missing or not
            // an NpcFSM.
            if (NpcFsm)
            {
                NpcFsm.RevertDeathAnimations();
            }
        }

        private void BlinkAndDisappear()
        {
            _blinkAndDisappearAnimation = NpcFsm.BlinkAndDisappear(4, 0.2f, Notify);
        }

        private void Darken()
        {
            _blinkAndDisappearAnimation = NpcFsm.Darken(0.2f, Notify);
        }

        protected virtual void Notify()
        {
            NpcCombatFSM.NpcInCombat.Remove((NpcCombatFSM)_selector.CombatStateMachine);
            EventQueue.instance.NotifyEvent("NPC_DEAD_COMPLETED", _event);
            NpcFsm.TriggerMessage("OnDeadCompleted");
        }

        /// <summary>
        /// Re-evaluated on every access, so it follows the selector's current root machine.
        /// </summary>
        private NpcFSM NpcFsm => _selector.RootStateMachine as NpcFSM;
    }
}
