/*
 * Hurt reaction. On enter it reads two positions from the bundle, faces the first and plays the
 * Hurt clip. It then shakes the sprite and adds horizontal speed of 3, with the sign taken from
 * the second position relative to the character. A "hurt_evade_allowed" trigger in the clip opens
 * a window where any movement input switches the combat machine to Melee with a "Walking" bundle.
 * Without that, the clip's finish returns to the previous state.
 */
using Game.Combat.Common.Extensions.State;
using Game.Combat.Common;
using Game.Scripts.Components.ClipAnimators;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.Combat.Player.States
{
    public class Hurt : State, IConfigurable<Selector>, IConfigurable<InputWrapper>, IConfigurable<IClipAnimator>
    {
        private Selector _selector;
        private InputWrapper _inputWrapper;
        
        private IClipAnimator _clipAnimator;
        private IClip _clip;
        private bool _evadeAllowed;

        public void Configure(Selector configuredSelector)
        {
            _selector = configuredSelector;
        }

        public void Configure(IClipAnimator dependency)
        {
            _clipAnimator = dependency;
            _clip = _clipAnimator.GetClipByName("Hurt");
            _clipAnimator.AddTriggerListener(OnAnimationEventTriggered);
            _clipAnimator.AddOnFinishListener(animationFinishedName =>
            {
                if (!AnimationCallbacks.ShouldAnimationCallbackBeProcessed(this, _clip.Name, animationFinishedName))
                    return;
                
                BackToPreviousState();
            });
        }

        public void Configure(InputWrapper dependency)
        {
            _inputWrapper = dependency;
        }
    
        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            // Resetting here means the evade window opens only after this run's trigger.
            _evadeAllowed = false;
            // The bundle holds two Vector3 values read in order: the first for facing, the second
            // for the push.
            FaceAttacker(bundle.GetVector3());
            PlayHurtAnimation();
            Shake();
            Move(bundle.GetVector3());
        }

        public override void PerformUpdate()
        {
            base.PerformUpdate();
            if (!_evadeAllowed || !_inputWrapper.IsMoving)
                return;
            
            var bundle = DataBundle.Create().PutString("Walking");
            _selector.CombatStateMachine.SetCurrentState("Melee", bundle);
        }
    
        void PlayHurtAnimation()
        {
            _clipAnimator.PlayAnimation(_clip);
        }

        void Shake()
        {
            var target = _selector.spriteTr;
            // The sprite offset is zeroed first, so the shake starts from the rest position.
            target.localPosition = Vector3.zero;
            Feedback.Shake(target, .3f, .5f, 0f, 25);
        }
    
        void Move(Vector3 attackerPosition)
        {
            var direction = Facing.GetRelativeFacingDir(_selector.Transform, attackerPosition);
            _selector.PhysicBody.AddSpeed(new Vector2(direction * 3f, 0));
        }

        void FaceAttacker(Vector3 attackerPosition)
        {
            Facing.To(_selector.Transform, attackerPosition);
        }

        void BackToPreviousState()
        {
            // Returns to whichever state was active before Hurt, looked up by its name.
            StateMachine().SetCurrentState(StateMachine().previousState.Name());
        }

        private void OnAnimationEventTriggered(ref TriggerCallback callback)
        {
            if (!AnimationCallbacks.ShouldAnimationCallbackBeProcessed(this, _clip.Name,callback.animationName))
                return;
            
            // Other triggers from the Hurt clip are ignored.
            if (callback.strValue != "hurt_evade_allowed")
                return;

            _evadeAllowed = true;
        }
    }
}
