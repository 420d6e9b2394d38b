/*
 * Holds the boss in the "Impulse" clip for a short wind-up, then tells the charge listener to
 * start the dash. The wait shrinks with RageLevel.
 */
using Game.Scripts.Components.ClipAnimators;
using ElreZo.StateMachine;
using UnityEngine;
using Game.Combat.Common;

namespace Game.Characters.RussianBoss.Combat.States
{
	public class PrepareCharge : State, IConfigurable<IChargeListener>, IConfigurable<IClipAnimator> {
		private IChargeListener  _chargeAlignmentListener;
		private Vector3 _destinationPos;
		private IClipAnimator _clipAnimator;
		private IClip _clip;
		private float _timeToWait;

		public void Configure(IChargeListener dependency) {
			_chargeAlignmentListener = dependency;
		}

		public void Configure(IClipAnimator dependency) {
			_clipAnimator = dependency;
			_clip = dependency.GetClipByName("Impulse");
		}

		public override void PerformEnter(DataBundle bundle) {
			base.PerformEnter(bundle);
			_clipAnimator.PlayAnimation(_clip, 0);

			// Rage 0 waits 0.9 s, rage 1 waits 0.7 s, and rage 2 waits 0.5 s.
			_timeToWait = 0.9f - (RussianBossCombatFSM.RageLevel * 0.2f);
		}

		public override void PerformUpdate() {
			base.PerformUpdate();
			if (TimeSinceStarted < _timeToWait) {
				return;
			}

			// Called on every update past the threshold until the listener changes state.
			_chargeAlignmentListener.ChargePrepared();
		}
	}
}
