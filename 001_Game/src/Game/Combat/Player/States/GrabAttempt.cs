/*
 * Grab attempt state. On enter it hides the melee weapon and plays the GrabAttempt clip with a
 * whoosh. After the clip's trigger, each update checks the first child's box collider for
 * overlapping hurt boxes. If the first hit is a grounded enemy HitReceiver that accepts the grab,
 * that receiver is handed to the Grabbing state and the machine switches to it. If the clip
 * finishes first, the machine returns to Idle; listener subscriptions are released on destroy.
 */
using Game.Combat.Common;
using Game.Combat.Common.Extensions.State;
using Game.Scripts.Components.ClipAnimators;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.Combat.Player.States
{
    public class GrabAttempt : State, IConfigurable<Selector>, IConfigurable<IClipAnimator>
    {
        /// <summary>
        /// Preallocated buffer for overlap results, so checks do not allocate per frame.
        /// </summary>
        private readonly RaycastHit2D[] _hits = new RaycastHit2D[5];
        private BoxCollider2D _grabCollider;
        
        private Selector _selector;
        private IClipAnimator _clipAnimator;
        private IClip _clip;
        private bool _grabTriggered;
        private System.Action _unsubscribeFromFinish;
        private System.Action _unsubscribeFromTrigger;

        public override void Initialize(IState parent, Transform objectTr)
        {
            base.Initialize(parent, objectTr);
            // The grab hitbox is expected as a BoxCollider2D on the first child.
            _grabCollider = transform.GetChild(0).GetComponent<BoxCollider2D>();
        }

        public void Configure(Selector selector)
        {
            _selector = selector;
        }

        public void Configure(IClipAnimator clipAnimator)
        {
            _clipAnimator = clipAnimator;
            _unsubscribeFromTrigger = _clipAnimator.AddTriggerListener(OnAnimationEventTriggered);
            _unsubscribeFromFinish = _clipAnimator.AddOnFinishListener(OnAnimationFinish);
            _clip = _clipAnimator.GetClipByName("GrabAttempt");
        }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            // Resetting here makes each attempt wait for this run's trigger before checking
            // overlaps.
            _grabTriggered = false;
            _selector.MeleeWeapon.Hide();
            _clipAnimator.PlayAnimation(_clip);
            Services.Audio.AudioService.PlaySound("SFX_Whoosh");
        }

        public override void PerformUpdate()
        {
            base.PerformUpdate();
            if (!_grabTriggered)
                return;

            CheckGrab();
        }

        private void CheckGrab()
        {
            if (HitBox.OverlappingHurtBoxesFor(_grabCollider, _selector, _hits, CollisionOptions.Default) == 0)
                return;

            // Only the first result is examined; if it is rejected, other overlapping targets in
            // the buffer are not tried.
            var hit = _hits[0];
            var target = hit.collider.GetComponent<HitReceiver>();
            if (!target)
                return;
            
            if(!HitBox.TeamRelations.AreEnemies(_selector.combatTeam, target.team)) 
                return;

            if (target.Selector.IsInAir) 
                return;

            // The receiver is assigned before Grab is called, so Grabbing already holds it when
            // the target accepts. If Grab returns false, the field keeps that receiver but the
            // state is not entered.
            var state = (Grabbing) StateMachine().GetState("Grabbing");
            state.currentHitReceiver = target;
            if (target.Grab(state))
            {
                StateMachine().SetCurrentState(state.Name());
            }
        }

        private void OnAnimationEventTriggered(ref TriggerCallback triggerCallback)
        {
            if (!AnimationCallbacks.ShouldAnimationCallbackBeProcessed(this, _clip.Name, triggerCallback.animationName))
                return;
            
            _grabTriggered = true;
        }

        private void OnAnimationFinish(string animationFinishedName)
        {
            if (!AnimationCallbacks.ShouldAnimationCallbackBeProcessed(this, _clip.Name, animationFinishedName))
                return;
            
            StateMachine().SetCurrentState(nameof(Idle));
        }

        void OnDestroy()
        {
            _unsubscribeFromFinish?.Invoke();
            _unsubscribeFromTrigger?.Invoke();
            _unsubscribeFromFinish = null;
            _unsubscribeFromTrigger = null;
        }
    }
}
