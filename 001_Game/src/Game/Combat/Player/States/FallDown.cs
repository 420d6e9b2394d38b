/*
 * Knockdown state. On enter it disables hits, reads a damage int and an attacker position from the
 * bundle, faces the attacker and plays the FallDown clip. Until the clip's trigger fires, each
 * update slides the body along the damage-scaled direction opposite its facing. The trigger plays
 * the knockout sound and stops the slide, and the clip's finish moves the machine to GetUp. Both
 * listeners are registered once in Configure and filter callbacks by this state and clip.
 */
using Game.Combat.Common;
using Game.Combat.Common.Extensions.State;
using Game.Scripts.Components.ClipAnimators;
using Services.Audio;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.Combat.Player.States
{
    public class FallDown : State, IConfigurable<Selector>, IConfigurable<IClipAnimator>
    {
        public float horizontalSpeed = 20;
        private bool _applySpeed;
        private int _lastDamage;
        private Selector _selector;

        private IClipAnimator _clipAnimator;
        private IClip _clip;

        public void Configure(Selector configuredSelector)
        {
            _selector = configuredSelector;
        }
        
        public void Configure(IClipAnimator clipAnimator)
        {
            _clipAnimator = clipAnimator;
            _clip = _clipAnimator.GetClipByName("FallDown");
            _clipAnimator.AddTriggerListener(OnAnimationTrigger);
            _clipAnimator.AddOnFinishListener(OnAnimationCompleted);
        }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            _selector.HitReceiver.Disable(true);
            _applySpeed = true;
            // The int is read first and the vector second, so the writer must put them in that
            // order.
            _lastDamage = bundle.GetInt();
            Facing.To(_selector.Transform, bundle.GetVector3());
            PlayAnimation();
        }
        
        public override void PerformUpdate()
        {
            base.PerformUpdate();
            if (!_applySpeed)
            {
                return;
            }
            // The direction x is -FacingDir times damage: facing 1 with damage 2 gives (-2, 0),
            // and damage 0 gives a zero direction.
            Movement.MoveToDirection(_selector.Transform, new Vector2(-_selector.FacingDir * _lastDamage, 0), horizontalSpeed,
                Movement.Restriction.KeepInsideClosestLimits);
        }

        private void OnAnimationTrigger(int frame, string strValue, int intValue, float floatValue)
        {
            // Any trigger from this clip stops the slide; the trigger's values are not inspected.
            if (!AnimationCallbacks.ShouldAnimationCallbackBeProcessed(this, _clip.Name, _clipAnimator.CurrentClipName))
                return;
            
            AudioService.PlaySound("SFX_KO");
            _applySpeed = false;
        }
        

        private void OnAnimationCompleted(string finishedAnimationName)
        {
           if (!AnimationCallbacks.ShouldAnimationCallbackBeProcessed(this, _clip.Name, finishedAnimationName))
               return;
            
            StateMachine().SetCurrentState("GetUp");
        }
        
        void PlayAnimation()
        {
            _clipAnimator.PlayAnimation(_clip);
        }
    }
}
