/*
 * Boss smoke teleport. Entry plays "TriggerSmoke". When that clip fires a trigger with the same
 * name, the boss is hidden and made unhittable, and one of three reappearances is picked at
 * random. Each reappearance waits one second, shows the boss again near the target and switches
 * the combat machine to an attack state. The smoke event is sent on vanishing and again on
 * reappearing. PerformExit stops a running reappearance and restores visibility, so leaving the
 * state early never leaves her hidden.
 */
using System.Collections;
using Game.Combat;
using Game.Combat.Common;
using Game.Combat.Common.Extensions.StateMachineMB;
using Game.NonPlayableCharacters.Scripts.Combat;
using Game.Scripts.Components.ClipAnimators;
using Outriders.Events;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.NonPlayableCharacters.IP_Boss.States
{
    public class Teleport: State, IConfigurable<Selector>, IConfigurable<IClipAnimator>, IConfigurable<INpcCombatBrain>
    {
        private Selector _selector;
        private IClipAnimator _clipAnimator;
        private INpcCombatBrain _brain;

        private const string ANIMATION_NAME = "TriggerSmoke";
        /// <summary>
        /// Holds the reappearance coroutine so that PerformExit can stop it.
        /// </summary>
        private Coroutine _coroutine;
        public void Configure(Selector dependency)
        {
            _selector = dependency;
        }

        public void Configure(IClipAnimator dependency)
        {
            _clipAnimator = dependency;
            _clipAnimator.AddTriggerListener(OnAnimationTrigger);
        }

        public void Configure(INpcCombatBrain dependency)
        {
            _brain = dependency;
        }
        
        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            _clipAnimator.PlayAnimation(ANIMATION_NAME, 0, -1f, true);

        }

        public override void PerformExit()
        {
            base.PerformExit();
            if (_coroutine != null)
            {
                StopCoroutine(_coroutine);
                ToggleComponents(true);
            }
            _coroutine = null;
        }

        private void OnAnimationTrigger(ref TriggerCallback trigger)
        {
            // The listener stays registered for the animator's lifetime, so the Active check keeps
            // it from firing outside this state.
            if (!Active || !trigger.strValue.Equals(ANIMATION_NAME)) return;
            EventQueue.instance.NotifyEvent(ANIMATION_NAME);
            ToggleComponents(false);
            var random = Random.Range(0f, 1f);

            IEnumerator coroutine;
            // Uses float ranges: below 0.33 slide, below 0.66 air hit, otherwise run hit, so each
            // has about a third.
            switch (random)
            {
                case < .33f :
                    coroutine = MoveCharacterToSlide();
                    break;
                case < .66f:
                    coroutine = MoveCharacterToAirHit();
                    break;
                default:
                    coroutine = MoveCharacterToRunHit();
                    break;
            }

            _coroutine = StartCoroutine(coroutine);
        }

        private IEnumerator MoveCharacterToSlide()
        {
            var targetTr = _brain.GetTarget().transform;
            // The side is taken before the wait, but the destination uses where the target is
            // after it, 5 units away on that side.
            var relativeDir = Facing.GetRelativeFacingDir(_selector.Transform, targetTr);
            yield return new WaitForSeconds(1f);
            var destination = targetTr.position + new Vector3(5 * relativeDir, 0f);
            ToggleComponents(true);
            _selector.Transform.position = destination;
            _selector.FaceTo(targetTr);
            _selector.CombatStateMachine.SetCurrentState("SlideAttack");
            EventQueue.instance.NotifyEvent(ANIMATION_NAME);
        }

        private IEnumerator MoveCharacterToAirHit()
        {
            var targetTr = _brain.GetTarget().transform;
            yield return new WaitForSeconds(1f);
            var destination = targetTr.position;
            ToggleComponents(true);
            _selector.Transform.position = destination;
            var height = 10;
            // Puts the sprite 10 units above the root, so the air attack starts high over the
            // target's position.
            _selector.spriteTr.localPosition = new Vector3(0, height);
            _selector.FaceTo(targetTr);
            _selector.CombatStateMachine.SetCurrentState("AirAreaAttack");
            EventQueue.instance.NotifyEvent(ANIMATION_NAME);
        }
        
        private IEnumerator MoveCharacterToRunHit()
        {
            var targetTr = _brain.GetTarget().transform;
            yield return new WaitForSeconds(1f);
            
            var destination = targetTr.position;
            // The boss spawns on the camera side opposite the target. Example: target x=4, camera
            // x=10, so side is 1 and she spawns at x=19.
            var side = destination.x < SelectorsManager.CameraGroup.Position.x ? 1 : -1;
            var deltaPos = new Vector3(15 * side, 0f);
            var spawnPos = destination + deltaPos;
            ToggleComponents(true);
            _selector.Transform.position = spawnPos;
            _selector.FaceTo(targetTr);
            _selector.CombatStateMachine.SetCurrentState("RunAttack");
            EventQueue.instance.NotifyEvent(ANIMATION_NAME);
        }

        private void ToggleComponents(bool status)
        {
            if (status)
            {
                _selector.HitReceiver.Enable();
            }
            else
            {
                // Hidden and unhittable together, so she cannot be hit while invisible.
                _selector.HitReceiver.Disable(false);
            }
            _selector.SpriteRenderer.enabled = status;
            _selector.Shadow.spriteRenderer.enabled = status;
            
        }
    }

}
