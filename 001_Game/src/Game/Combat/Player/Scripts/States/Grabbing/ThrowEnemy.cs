/*
 * Plays the throw clip for a grabbed enemy and applies the throw hit from an animation trigger.
 * The HitReceiver arrives through the bundle on entry. The trigger listener builds a THROWN
 * HitDescriptor from this state's damage and a force mirrored by facing, then hands it to that
 * receiver. The finish listener tells the grab handler that the throw is over.
 */
using Game.Combat.Common;
using Game.Combat.Player.States;
using Game.Scripts.Components.ClipAnimators;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.Combat.Player.Scripts.States.Grabbing
{
    public class ThrowEnemy : State,
        IConfigurable<Selector>,
        IConfigurable<IClipAnimator>,
        IConfigurable<IGrabHandler>
    {
        public int damage = 2;
        public Vector3 force = new Vector3(0.7f, 0.2f);
        
        private Selector _selector;
        private IClipAnimator _clipAnimator;
        private IClip _clip;
        private HitReceiver _currentHitReceived;

        private IGrabHandler _grabHandler;
        
        
        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            // The grabbed HitReceiver must be the bundle's object when this state is entered.
            _currentHitReceived = bundle.GetObject() as HitReceiver;
            _clipAnimator.PlayAnimation(_clip);
        }

        public void Configure(Selector dependency)
        {
            _selector = dependency;
        }

        public void Configure(IClipAnimator dependency)
        {
            _clipAnimator = dependency;
            _clip = _clipAnimator.GetClipByName("Grab_Throw");
            _clipAnimator.AddTriggerListener(OnGrabButtonHeldAnimationCompleted);
            // The finish callback ignores which animation finished, so any clip ending while this
            // state is active reports the throw as finished.
            _clipAnimator.AddOnFinishListener(animationCompletedName =>
            {
                if (!Active) return;
                _grabHandler.OnThrownFinished();
            });
        }

        public void Configure(IGrabHandler dependency)
        {
            _grabHandler = dependency;
        }

        private void OnGrabButtonHeldAnimationCompleted(ref TriggerCallback triggerCallback)
        {
            // Every trigger received while this state is active applies the throw, with no check
            // of animation name or trigger value. A force of (0.7, 0.2) while facing left (-1)
            // becomes (-0.7, 0.2).
            if (!Active) return;

            var computedForce = new Vector2(force.x * _selector.FacingDir, force.y);
            var hitDescriptor = new HitDescriptor(
                AttackRegistry.GenerateAttackId(""),
                damage, 
                _selector.FacingDir,
                false,
                false, 
                _selector.Transform, 
                computedForce, 
                HitDescriptor.Type.THROWN,
                _selector
            );
            
            _currentHitReceived.GrabThrow(hitDescriptor);
        }
    }
}
