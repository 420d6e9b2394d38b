/*
 * Drives the bullet-rain phase as a nested state machine. On entry it turns the boss to the screen
 * centre and starts at Impulse. The children advance it through BulletRainConnector: Impulse to
 * JumpUp, then JumpUp to FightAndBullet. Selector, animator and event dependencies received from
 * the parent are pushed down to the whole child hierarchy.
 */
using Game.Combat;
using Game.Scripts.Components.ClipAnimators;
using ElreZo.StateMachine;
using UnityEngine;
using Game.Combat.Common;
using Game.Combat.Common.Extensions.StateMachineMB;

namespace Game.Characters.RussianBoss.Combat.States {
	public class BulletRain : StateMachineMB, IConfigurable<IClipAnimator>, IConfigurable<Selector>, IConfigurable<IRussianBossEvents> {
		public static class States {
			public const string IMPULSE = "Impulse";
			public const string JUMP_UP = "JumpUp";
			public const string FIRE_BULLETS = "FireBullets";
			public const string FIGHT_AND_BULLET = "FightAndBullet";
		}

		private BulletRainConnector _bulletRainConnector;
		private Selector _selector;

		public override void Initialize(IState parent, Transform objectTr) {
			// The connector is built before the base initialization so that OnStateAdded can pass
			// it to the child states as they are added.
			_bulletRainConnector = new BulletRainConnector(this);
			base.Initialize(parent, objectTr);
		}

		public void Configure(IClipAnimator dependency) {
			ComponentInjector.ConfigureHierarchy<IClipAnimator>(this, dependency);
		}

		public void Configure(Selector dependency) {
			_selector = dependency;
			ComponentInjector.ConfigureHierarchy<Selector>(this, dependency);
		}

		public void Configure(IRussianBossEvents dependency) {
			ComponentInjector.ConfigureHierarchy<IRussianBossEvents>(this, dependency);	
		}

		public override void PerformEnter(DataBundle bundle) {
			base.PerformEnter(bundle);
			_selector.FaceTo(ScreenBounds.Get().center);
			SetCurrentState(States.IMPULSE, DataBundle.Create());
		}

		public override void PerformExit() {
			base.PerformExit();
			// Clears the nested current state on exit, so the next entry starts fresh from
			// Impulse.
			stateMachine.UnsetCurrentState();
		}

		protected override void OnStateAdded(IState state) {
			base.OnStateAdded(state);
			var selectable = state as IConfigurable<BulletRainConnector>;
			if (selectable != null) {
				selectable.Configure(_bulletRainConnector);	
			}
		}
	}

	/// <summary>
	/// Holds only a reference to the owning machine, so every copy given to the children drives the
	/// same BulletRain.
	/// </summary>
	public struct BulletRainConnector {
		private readonly BulletRain _fsm;

		public BulletRainConnector(BulletRain fsm) {
			_fsm = fsm;
		}

		public void OnImpulseDone() {
			_fsm.SetCurrentState(BulletRain.States.JUMP_UP);
		}

		public void JumpUpDone() {
			_fsm.SetCurrentState(BulletRain.States.FIGHT_AND_BULLET);
		}
	}
}
