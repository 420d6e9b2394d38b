/*
 * Plays the pick animation for an item passed in the bundle and announces the pick through an
 * asynchronous event. When the Pick clip's trigger fires, the item is applied to the player, and
 * when a clip finishes while this state is active, the state returns to Idle. Animation listeners
 * are attached at configure time, and any earlier ones are removed first.
 */
using System;
using Game.Combat.Common;
using Game.Combat.Common.Extensions.State;
using Game.Combat.Common.Scripts;
using Game.Scripts.Components.ClipAnimators;
using Outriders.Events;
using ElreZo.StateMachine;

namespace Game.Combat.Player.Scripts.States
{
    public class Picking : State, IConfigurable<IClipAnimator>, IConfigurable<Selector>
    {
        private const string AnimationName = "Pick";

        private IClipAnimator _clipAnimator;
        private Action _removeAnimationListener;
        private Action _removeAnimationFinished;

        private IPickableObject _lifeRecover;
        private Selector _selector;

        public void Configure(IClipAnimator dependency)
        {
            _clipAnimator = dependency;
            // The stored delegates undo the previous registrations, so reconfiguring does not
            // stack callbacks.
            _removeAnimationListener?.Invoke();
            _removeAnimationListener = _clipAnimator.AddTriggerListener(OnAnimationTrigger);
            _removeAnimationFinished?.Invoke();
            _removeAnimationFinished = _clipAnimator.AddOnFinishListener(OnAnimationFinished);
        }

        public void Configure(Selector dependency)
        {
            _selector = dependency;
        }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            // Hides the melee weapon while the pick animation plays.
            _selector.MeleeWeapon.Hide();
            _lifeRecover = bundle.GetObject() as IPickableObject;
            _clipAnimator.PlayAnimation(AnimationName);
            EventQueue.instance.NotifyEventAsync("Player_Pick_An_Item", _lifeRecover);
        }

        private void OnAnimationTrigger(ref TriggerCallback triggerCallback)
        {
            // Only the trigger of this state's Pick clip goes on to apply the item.
            if (!this.ShouldAnimationCallbackBeProcessed(AnimationName, triggerCallback.animationName))
            {
                return;
            }
            _lifeRecover.PickBy(_selector);
        }

        private void OnAnimationFinished(string animationFinishedName)
        {
            // The finish listener fires for any clip, so the Active check stops it from changing
            // state while another state runs.
            if (!Active)
            {
                return;
            }
            StateMachine().SetCurrentState("Idle");
        }
    }
}
