/*
 * Runs the player's melee states as a nested state machine. Each Configure call passes its
 * dependency on through ComponentInjector.ConfigureHierarchy, and the selector, input and
 * double-stick handlers are also kept for its own use. States added later that take an
 * IComboCancelAction or a MeleeFSM receive this machine. On enter it switches the sprite animator
 * to the melee library and starts the state named in the bundle. Each update then watches
 * double-tap gestures to jump into Evading or Running, and cancelled combos return to AirCombo or
 * the initial state.
 */
using Game.Combat.Common;
using Game.Combat.Common.Extensions.StateMachineMB;
using Game.Combat.Player.States;
using Game.Combat.Player.Scripts.ComboSystem;
using Game.Combat.Player.Scripts.Systems;
using Game.Common;
using Game.Scripts.Components.GhostSprite;
using Game.Events;
using Game.Scripts.Components;
using Game.Scripts.Components.ClipAnimators;
using Game.Scripts.Components.SpriteAnimations;
using ElreZo.StateMachine;
using UnityEngine;
using Land = Game.Events.Land;

namespace Game.Combat.Player
{
    public class MeleeFSM : StateMachineMB, IConfigurable<Selector>, IConfigurable<IClipAnimator>, IConfigurable<InputWrapper>, IConfigurable<GhostTrail>, 
													IConfigurable<Step>, IConfigurable<Dodge>, IConfigurable<Land>, IConfigurable<DoubleStickHandler>, IConfigurable<SpecialAttackLevel>, IComboCancelAction
	{
		// Animations
		public AnimationsCollection animationsLibrary;

		// External
		private Selector _selector;
		private InputWrapper _input;
		private DoubleStickHandler _horizontalDoubleStick, _verticalDoubleStick;
		
		/// <summary>
		/// Running from a double tap is allowed only from these states; vertical evasion, below, is
		/// allowed from a wider set.
		/// </summary>
		private readonly string[] statesAllowedToEvadeHorizontally =
		{
			"Idle", "Walking"
		};

		private readonly string[] statesAllowedToEvadeVertically =
		{
			"Idle", "Walking", "SlideAfterRun", "FastCombo", "StrongCombo"
		};

		public void Configure(Selector selector)
		{
			_selector = selector;
			ComponentInjector.ConfigureHierarchy(this, selector);
		}

		public void Configure(InputWrapper inputHandler)
		{
			_input = inputHandler;
			ComponentInjector.ConfigureHierarchy(this, inputHandler);
		}
        
		public void Configure(IClipAnimator parentClipAnimator)
		{
			// Wraps the parent's animator with the melee animation library; the parent must be a
			// SpriteClipAnimator or the cast throws.
			var clipAnimator = new SpriteClipAnimator(((SpriteClipAnimator) parentClipAnimator).Animator, animationsLibrary);
			ComponentInjector.ConfigureHierarchy(this, clipAnimator);
		}
		
		public void Configure(Step dependency)
		{
			ComponentInjector.ConfigureHierarchy(this, dependency);
		}

		public void Configure(Dodge dependency)
		{
			ComponentInjector.ConfigureHierarchy(this, dependency);
		}

		public void Configure(Land dependency)
		{
			ComponentInjector.ConfigureHierarchy(this, dependency);
		}

		public void Configure(GhostTrail dependency)
		{
			ComponentInjector.ConfigureHierarchy(this, dependency);
		}

		public void Configure(SpecialAttackLevel dependency)
		{
			ComponentInjector.ConfigureHierarchy(this, dependency);
		}

		public void Configure(DoubleStickHandler dependency)
		{
			// Two handlers are expected, one per axis; any handler not marked horizontal is stored
			// as the vertical one.
			if (dependency.axi == DoubleStickHandler.Axi.HORIZONTAL)
			{
				_horizontalDoubleStick = dependency;
			}
			else
			{
				_verticalDoubleStick = dependency;
			}
			ComponentInjector.ConfigureHierarchy(this, dependency);
		}
		
		protected override void OnStateAdded(IState state)
		{
			base.OnStateAdded(state);
			// States get this machine as their combo-cancel receiver, so OnComboCancelled decides
			// where they go next.
			if (state is IConfigurable<IComboCancelAction> configurable) configurable.Configure(this);
			if (state is IConfigurable<MeleeFSM> configurableMelee) configurableMelee.Configure(this);
		}

		public override void PerformEnter(DataBundle bundle)
		{
			base.PerformEnter(bundle);
			_selector.SpriteAnimator.collection = animationsLibrary;
			
			var nextStateName = bundle.GetString();
			// A missing or empty name starts the initial state; restartIfTheSame re-enters it even
			// if it is already current.
			if (string.IsNullOrEmpty(nextStateName)) nextStateName = initialStateName;
			SetCurrentState(nextStateName, bundle, restartIfTheSame: true);
		}
		
		public override void PerformUpdate()
		{
			base.PerformUpdate();
			HandleDoubleStick();
		}

		private void HandleDoubleStick()
		{
			// Vertical evasion is checked first and wins over running; with a melee weapon
			// present, the horizontal double tap is ignored.
			if (System.Array.IndexOf(statesAllowedToEvadeVertically, currentStateName) > -1 && _verticalDoubleStick.AutoHandleForCombat(_input)) {
				ToEvade();
				return;
			}
			
			if (_selector.MeleeWeapon.IsPresent) {
				return;
			}
			
			if (System.Array.IndexOf(statesAllowedToEvadeHorizontally, currentStateName) > -1 && _horizontalDoubleStick.AutoHandleForCombat(_input)) {
				ToRun();
				return;
			}
		}
		
		private void ToEvade()
		{
			// Up input gives UP; down or no vertical input gives DOWN.
			var direction = _input.VerticalMovementDirection > 0? Evading.Direction.UP : Evading.Direction.DOWN;
			stateMachine.SetCurrentState("Evading", DataBundle.Create().PutInt((int)direction));
		}
		
		private void ToRun()
		{
			_selector.FaceTo(_input.HorizontalMovementDirection);
			stateMachine.SetCurrentState("Running");
		}

		public override void PerformExit()
		{
			base.PerformExit();
			UnsetCurrentState();
		}

		public void OnComboCancelled(CancelReasons reason = CancelReasons.NONE)
		{
			// In the air, any cancel reason leads to AirCombo; on the ground a jump cancel does
			// too, and every other reason restarts the initial state.
			if (_selector.IsInAir) {
				SetCurrentState("AirCombo", DataBundle.Create(), restartIfTheSame: true);
				return;
			}
			
			if (reason == CancelReasons.JUMP) {
				SetCurrentState("AirCombo", DataBundle.Create(), restartIfTheSame: true);
				return;
			}

			SetCurrentState(initialStateName, DataBundle.Create(), restartIfTheSame: true);
		}
	}
}
