/*
 * Runs the boss's top-level combat state machine. Initialize builds a sprite clip animator and a
 * Selector from the character object two levels above this one, and routes received hits to the
 * Vulnerable state under HitGround. It then lets the base class add the child states, and
 * OnStateAdded hands the selector and animator to each child that accepts them. Entering turns the
 * boss toward the screen centre and starts in WaitBeforeStartCombat. The static RageLevel is reset
 * on Initialize and read by child states to scale difficulty.
 */
using Game.Characters.RussianBoss.Combat.States;
using Game.Combat;
using Game.Combat.Common;
using Game.Combat.Common.Extensions.StateMachineMB;
using Game.Player;
using Game.Scripts.Components;
using Game.Scripts.Components.ClipAnimators;
using Game.Scripts.Components.SpriteAnimations;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.Characters.RussianBoss.Combat {
	public class RussianBossCombatFSM : StateMachineMB, IConfigurable<IRussianBossEvents> {
		/// <summary>
		/// Static, so it is shared by every instance and read directly by states such as
		/// PrepareCharge and FightAndBullet; 0 means normal, and each value above 0 adds harder
		/// behaviour in those states.
		/// </summary>
		public static int RageLevel;
		
		public static class Animations {
			public const string JUMP_DOWN = "JumpDown";
			public const string HIT_GROUND = "HitGround";
		}

		public static class States
		{
			public const string WAIT_BEFORE_COMBAT = "WaitBeforeStartCombat";
			public const string GO_TO_SCREEN_SIDE = "GoToScreenSide";
			public const string WAIT_BEFORE_CHARGE = "WaitBeforeCharge";
			public const string BULLET_RAIN = "BulletRain";
			public const string HIT_GROUND = "HitGround";
			public const string HIT_WAVE = "HitWave";
			public const string MELEE_ATTACK = "MeleeAttack";
			public const string DEATH = "Death";
			public const string LAUGHING = "Laughing";
			public const string LAUGHING_WHEN_PLAYER_IS_DEAD = "LaughtWhenPlayerIsDead";
		}

		public override void Initialize(IState parent, Transform objectTr) {
			RageLevel = 0;
			// Expects this component to sit two levels below the character root, which holds the
			// "Sprite" and "Shadow" children; a different hierarchy makes these lookups return
			// null.
			Transform characterTr = transform.parent.parent;
			Transform spriteTr = characterTr.Find("Sprite");
			_spriteClipAnimator = new SpriteClipAnimator(spriteTr.GetComponent<SpriteAnimator>(), _animationsCollection);
			_selector = new Selector(characterTr, spriteTr, characterTr.Find("Shadow"));
			_selector.Shadow.Configure(_selector);
			
			// Hits on the boss are handled by the Vulnerable substate of HitGround, found by path,
			// so renaming those objects breaks damage handling.
			IReceivedHitHandler hurtAction = transform.Find("States/HitGround/States/Vulnerable").GetComponent<IReceivedHitHandler>();
			_selector.HitReceiver.Configure(hurtAction, _selector);
		
			// The selector and animator are created before this call so they already exist when
			// OnStateAdded configures each child state.
			base.Initialize(parent, objectTr);

			AddCallbackForStateStarted(RussianBossCombatFSM.States.LAUGHING_WHEN_PLAYER_IS_DEAD, OnLaughingBecauseThePlayerIsDead);
		}

		private void OnLaughingBecauseThePlayerIsDead() {
			_selector.FaceTo(ScreenBounds.Get().center);
		}

		protected override void OnStateAdded(IState state) {
			base.OnStateAdded(state);

			var selectable = state as IConfigurable<Selector>;
			if (selectable != null) {
				selectable.Configure(_selector);	
			}
			
			var clipPlayable = state as IConfigurable<IClipAnimator>;
			if (clipPlayable != null) {
				clipPlayable.Configure(_spriteClipAnimator);	
			}
		}

		public static bool IsInRageMode() {
			return RageLevel > 0;
		}

		public override void PerformEnter(DataBundle bundle) {
			base.PerformEnter(bundle);
			_selector.FaceTo(ScreenBounds.Get().center);
			SetCurrentState(States.WAIT_BEFORE_COMBAT);
		}

		public void Configure(IRussianBossEvents dependency) {
			ComponentInjector.ConfigureHierarchy<IRussianBossEvents>(this, dependency);
		}

		public void SetNextStateAfterHitThePlayer() {
			// Called by attack states after a successful hit; a dead player gets the laugh variant
			// that faces the screen centre.
			SetCurrentState(SelectorsManager.Player.Character.IsDead ? States.LAUGHING_WHEN_PLAYER_IS_DEAD : States.LAUGHING);
		}

		private SpriteClipAnimator _spriteClipAnimator;
		public AnimationsCollection _animationsCollection;
		private Selector _selector;
	}
}
