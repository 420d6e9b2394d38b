/*
 * Boss attack state: entering it plays SmashGround. The animation's "SmashGround" trigger pauses
 * the boss for 0.1 seconds, then fires a RockShot from 7 units in front of it toward the player's
 * position. One second after entering, the brain is asked for the next decision.
 */
using System;
using Game.Combat;
using Game.Combat.Common;
using Game.NonPlayableCharacters.VikingBoss.Scripts.Rocks;
using Game.Scripts.Components.ClipAnimators;
using ElreZo.StateMachine;
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Plugins.Options;
using DG.Tweening.Core;

namespace Game.NonPlayableCharacters.VikingBoss.Scripts.States
{
    public class SpawnRocks : State, IConfigurable<Selector>, IConfigurable<RockShot>, IConfigurable<Brain>, IConfigurable<IClipAnimator>
    {
        public const string ROCK_SPAWNED_TOPIC = "ROCKS_SPAWNED";

        private RockShot _rockShot;
        private Selector _selector;
        private Brain _brain;
        private IClipAnimator _clipAnimator;
        private Action _unsubscribeFromAnimationTrigger;

        public void Configure(RockShot dependency)
        {
            _rockShot = dependency;
        }

        public void Configure(Selector dependency)
        {
            _selector = dependency;
        }

        public void Configure(Brain dependency)
        {
            _brain = dependency;
        }

        /// <summary>
        /// Any listener from an earlier Configure is removed first, so reconfiguring does not leave
        /// two subscriptions firing.
        /// </summary>
        public void Configure(IClipAnimator dependency)
        {
            _clipAnimator = dependency;
            _unsubscribeFromAnimationTrigger?.Invoke();
            _unsubscribeFromAnimationTrigger = _clipAnimator.AddTriggerListener(OnAnimationTrigger);
        }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            _clipAnimator.PlayAnimation("SmashGround", 0);
        }

        public override void PerformLateUpdate()
        {
            base.PerformLateUpdate();
            // After one second the brain is called on every late update for as long as this state
            // stays current.
            if (TimeSinceStarted < 1f)
            {
                return;
            }
            _brain.OnDecisionNeeded(ROCK_SPAWNED_TOPIC);
        }

        public override void PerformExit()
        {
            base.PerformExit();
            // Invulnerability is cleared whenever the state ends.
            _selector.SetInvulnerable(false);
        }

        private void OnAnimationTrigger(ref TriggerCallback triggerCallback)
        {
            if (triggerCallback.strValue != "SmashGround")
            {
                return;
            }
            _selector.PerformPause(0.1f, () =>
            {
                // The target is read inside the pause callback, so it is the player's position
                // when the shot fires, not when the trigger arrived.
                Vector3 shootingPoint = _selector.Position + new Vector3(7 * _selector.FacingDir, 0f);
                Vector3 target = SelectorsManager.Player.CombatFSM._selector.Position;
                Feedback.ShakeCamera(50, 6, 0.1f);
                _rockShot.Spawn(shootingPoint, target);
            });
        }
    }
}
