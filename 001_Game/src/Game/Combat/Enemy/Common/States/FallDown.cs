/*
 * Plays a knocked-down enemy's FallDown clip while sliding it along the ground, then hands over to
 * GetUp. On enter it disables the hit receiver, reads a damage value and a facing vector from the
 * bundle, and restarts the clip from frame 0. Updates slide the body until the clip's animation
 * event stops the slide, and completion of the clip changes state.
 */
using Game.Combat.Common;
using Game.Combat.Common.Extensions.State;
using Game.Components;
using Services.Audio;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.Combat.Enemy.Common.States
{
	public class FallDown : State, IConfigurable<Selector>, IConfigurable<ClipAnimator>
	{
		private const string stateToGoAfterFinish = "GetUp";
		public float horizontalSpeed = 20f;
		
		private tk2dSpriteAnimationClip _clip;
		private bool _applySpeed;
		private int _lastDamage;

		private Selector _selector;
		private ClipAnimator _clipAnimator;

		public void Configure(Selector configuredSelector)
		{
			_selector = configuredSelector;
		}
		
		public void Configure(ClipAnimator clipAnimator)
		{
			_clipAnimator = clipAnimator;
			// The clip is looked up here, so this Configure must run before the state is entered.
			_clip = _clipAnimator.GetClipByName("FallDown");
			_clipAnimator.Animator.AnimationEventTriggered += OnAnimationTrigger;
			_clipAnimator.Animator.AnimationCompleted += OnAnimationCompleted;
		}

		public override void PerformEnter(DataBundle bundle)
		{
			base.PerformEnter(bundle);
			_selector.HitReceiver.Disable(true);
			_applySpeed = true;
			_lastDamage = bundle.GetInt();
			Facing.To(_selector.Transform, bundle.GetVector3());
			PlayAnimation();
		}

		public override void PerformUpdate()
		{
			base.PerformUpdate();
			if (!_applySpeed) return;
			// Slides against the facing, with the damage as the horizontal component: FacingDir 1
			// and damage 3 give the vector (-3, 0).
			Movement.MoveToDirection(_selector.Transform, new Vector2(-_selector.FacingDir * _lastDamage, 0), horizontalSpeed, Movement.Restriction.KeepInsideSceneBounds);
		}
		
		private void OnAnimationTrigger(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip, int frame)
		{
			// Only callbacks that pass the check against the FallDown clip are handled; all others
			// are ignored.
			if (!this.ShouldAnimationCallbackBeProcessed(_clip, clip)) return;
			AudioService.PlaySound("SFX_KO");
			_applySpeed = false;
		}

		private void OnAnimationCompleted(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip)
		{
			if (!this.ShouldAnimationCallbackBeProcessed(_clip, clip)) return;
			this.StateMachine().SetCurrentState(stateToGoAfterFinish);
		}

		private void PlayAnimation()
		{
			_clipAnimator.PlayAnimationFromFrame(_clip, 0);
		}
	}
}
