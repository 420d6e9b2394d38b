/*
 * Keeps a hit enemy airborne through AirHurtMovement until it settles on the ground, then switches
 * to Dead or InGround. The movement object is built only after both the selector and the clip
 * animator are configured, in either order. On enter the bundle supplies a direction and an
 * initial force. The per-frame, fixed and late updates and the exit all forward to the movement,
 * whose callbacks spawn hit effects at scene edges and post a land event on ground impact.
 */
using Game.Combat.Common;
using Game.Combat.Common.Scripts.Behaviours;
using Game.Combat.Selectors;
using static Game.Combat.Selectors.Pools.Effects;
using Game.Events;
using Game.Scripts.Components.ClipAnimators;
using Outriders.Events;
using Services.Audio;
using ElreZo.StateMachine;
using UnityEngine;
using State = ElreZo.StateMachine.State;

namespace Game.Combat.Enemy.Common.States
{
	public class HurtInTheAir : State, IConfigurable<Selector>, IConfigurable<IClipAnimator>
	{
		/// <summary>
		/// Read only when the movement is built, so later changes have no effect on it.
		/// </summary>
		public float bouncinessWhenHitTheGround = 0.4f;
		private readonly Land _landEvent = new Land();
		private Selector _selector;
		private IClipAnimator _clipAnimator;
		private Transform _spriteTr;
		private AirHurtMovement _airHurtMovement;

		public void Configure(Selector configuredSelector)
		{
			_selector = configuredSelector;
			_spriteTr = _selector.spriteTr.transform;
			InitializeAirHurtMovement();
		}
		
		public void Configure(IClipAnimator clipAnimator)
		{
			_clipAnimator = clipAnimator;
			InitializeAirHurtMovement();
		}

		private void InitializeAirHurtMovement()
		{
			if (_clipAnimator == null || _selector == null) return;

			AirHurtMovement.Callbacks callbacks = new AirHurtMovement.Callbacks
			{
				onHitHorizontalLimit = () =>
				{
					Hits.SpawnRandomAt(_spriteTr.position + new Vector3(0, 2f), _selector.Position.y, _selector.FacingDir);
					Feedback.ShakeCamera(10, 15, 0.1f, 0.5f);
					AudioService.PlaySound("SFX_Punch");
				},
				onHitGround = () =>
				{
					AudioService.PlaySound("SFX_KO");
					_landEvent.SetProperties(_selector.Transform.position, _selector.FacingDir, _selector.Character);
					EventQueue.instance.NotifyEvent("Character_Land", _landEvent);
				},
				onGroundReachedWithoutSpeed = () =>
				{
					this.StateMachine().SetCurrentState(_selector.Character.IsDead ? "Dead" : "InGround");
				}
			};
			
			_airHurtMovement = new AirHurtMovement(_selector, _clipAnimator, callbacks, Movement.Restriction.KeepInsideSceneBounds, bouncinessWhenHitTheGround);
		}
		
		public override void PerformEnter(DataBundle bundle)
		{
			base.PerformEnter(bundle);
			
			var newFacingDir = bundle.GetFloat();
			// The enemy faces against its direction of travel.
			_selector.FaceTo((int) -newFacingDir);
			
			var currentForce = bundle.GetVector3();
			// The force keeps its magnitude but takes its sign from the direction: direction -1
			// and force x 5 give x -5, with the enemy facing 1.
			currentForce.x = Mathf.Abs(currentForce.x) * newFacingDir;
			_airHurtMovement.PerformStart(currentForce);
		}

		public override void PerformUpdate()
		{
			base.PerformUpdate();
			_airHurtMovement.PerformStep();
		}

		public override void PerformFixedUpdate()
		{
			base.PerformFixedUpdate();
			_airHurtMovement.PerformFixedStep();
		}

		public override void PerformLateUpdate()
		{
			base.PerformLateUpdate();
			_airHurtMovement.PerformLateStep();
		}

		public override void PerformExit()
		{
			base.PerformExit();
			_airHurtMovement.PerformStop();
		}

		private void OnDrawGizmos()
		{
			if (!Active) return;
			_airHurtMovement.DrawGizmos();
		}
	}
}
