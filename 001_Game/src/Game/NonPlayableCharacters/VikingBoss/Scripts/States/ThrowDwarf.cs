/*
 * Boss attack state that turns the boss toward the brain's target and plays ThrowDwarf. On the
 * animation's "ThrowDwarf" trigger, it launches the injected Dwarf from shootingPoint in the
 * boss's current facing direction. The dwarf then runs on its own state machine.
 */
using System;
using Game.Combat;
using Game.NonPlayableCharacters.VikingBoss.Dwarf.Scripts;
using Game.Scripts.Components.ClipAnimators;
using ElreZo.StateMachine;
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Plugins.Options;
using DG.Tweening.Core;
using Game.Combat.Common;

namespace Game.NonPlayableCharacters.VikingBoss.Scripts.States
{
    public class ThrowDwarf : State, IConfigurable<Selector>, IConfigurable<Brain>, IConfigurable<IClipAnimator>, IConfigurable<Dwarf.Scripts.Dwarf>
    {
        /// <summary>
        /// Transform whose world position becomes the dwarf's starting point.
        /// </summary>
        public Transform shootingPoint;
        
        private Selector _selector;
        private Brain _brain;
        private IClipAnimator _clipAnimator;
        private Dwarf.Scripts.Dwarf _dwarf;
        private Action _unsubscribeFromAnimationTrigger;

        public void Configure(Selector dependency)
        {
            _selector = dependency;
        }

        public void Configure(Brain dependency)
        {
            _brain = dependency;
        }

        public void Configure(Dwarf.Scripts.Dwarf dependency)
        {
            _dwarf = dependency;
        }

        public void Configure(IClipAnimator dependency)
        {
            _clipAnimator = dependency;
            // An earlier subscription is dropped before adding the new one, so a single trigger
            // cannot spawn the dwarf twice.
            _unsubscribeFromAnimationTrigger?.Invoke();
            _unsubscribeFromAnimationTrigger = _clipAnimator.AddTriggerListener(OnAnimationTrigger);
        }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            _selector.FaceTo(_brain.GetTarget().transform);
            _clipAnimator.PlayAnimation("ThrowDwarf", 0);
        }

        private void OnAnimationTrigger(ref TriggerCallback triggerCallback)
        {
            if (triggerCallback.strValue != "ThrowDwarf")
            {
                return;
            }
            // Facing is read when the trigger fires, after the FaceTo done on enter.
            int facingDir = _selector.FacingDir;
            _dwarf.Spawn(facingDir, shootingPoint.position);
        }
    }
}
