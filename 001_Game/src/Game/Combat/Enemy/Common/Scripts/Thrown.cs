/*
 * Drives an enemy that has been grabbed and thrown: an AirHurtMovement carries it through the air
 * while its own hit box strikes the hurt boxes it passes. The two Configure calls may arrive in
 * either order, and the movement object is built only once both the selector and the clip animator
 * are set. Each frame the movement steps and CheckHit runs until the body touches the ground or a
 * horizontal limit. The movement's callbacks then play the impact effects and, once the body lies
 * still, switch to Dead or InGround.
 */
using System;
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

namespace Game.Combat.Enemy.Common.Scripts
{
	public class Thrown : State, IConfigurable<Selector>, IConfigurable<IClipAnimator>
	{
		/// <summary>
		/// Reused for every landing notification instead of building a new event each time.
		/// </summary>
		private readonly Land _landEvent = new Land();
		/// <summary>
		/// Result buffer that the overlap query in CheckHit fills; it is reused every frame.
		/// </summary>
		private readonly RaycastHit2D[] _hits = new RaycastHit2D[5];

		[Tooltip("If this property not set, DEFAULT_THROWN will be played")]
		public AK.Wwise.Event throwSoundEvent;
		private Selector _selector;
		private IClipAnimator _clipAnimator;
		private Transform _spriteTr;
		private AirHurtMovement _airHurtMovement;
		private string _attackId;
		/// <summary>
		/// Set after the first successful hit so the rebound happens once per throw; cleared on
		/// enter.
		/// </summary>
		private bool _alreadyFlipped;

		public void Configure(Selector dependency)
		{
			_selector = dependency;
			_spriteTr = _selector.spriteTr;
			InitializeAirHurtMovement();
		}

		public void Configure(IClipAnimator dependency)
		{
			_clipAnimator = dependency;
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
					Feedback.ShakeCamera(1f, 10, 0.1f, 0.5f);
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
					_selector.ResetHurtBoxPosition();
					_landEvent.SetProperties(_selector.Transform.position, _selector.FacingDir, _selector.Character);
					EventQueue.instance.NotifyEvent("Character_Land", _landEvent);
					// Landing with no speed left ends the throw: a dead character goes to Dead,
					// any other to InGround.
					this.StateMachine().SetCurrentState(_selector.Character.IsDead ? "Dead" : "InGround");
				}
			};
			
			_airHurtMovement = new AirHurtMovement(_selector, _clipAnimator, callbacks, Movement.Restriction.KeepInsideSceneBounds, 0.4f);
		}
		
		public override void PerformEnter(DataBundle bundle)
		{
			base.PerformEnter(bundle);
			_alreadyFlipped = false;
			// A fresh id for each throw, shared by every hit this throw lands.
			_attackId = AttackRegistry.GenerateAttackId("GRAB_THROW");
			_airHurtMovement.PerformStart(bundle.GetVector3());
			// An unset or invalid Wwise event falls back to SFX_Grab.
			AudioService.PlaySound(throwSoundEvent.IsValid() ? throwSoundEvent.Name : "SFX_Grab", _selector.gameObject);
		}

		public override void PerformUpdate()
		{
			base.PerformUpdate();
			_airHurtMovement.PerformStep();
			CheckHit();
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

		private void CheckHit()
		{
			// Once the body has struck the ground or a scene edge, it no longer hits anyone.
			if (_airHurtMovement.AlreadyHitGround || _airHurtMovement.AlreadyHitHorizontalLimit) return;

			var box = _selector.HitReceiver.BoxCollider2D;
			var opt = CollisionOptions.Default;
			opt.maxYDifference = 1.5f;
			opt.attackerTeam = Team.Player;
			var count = HitBox.OverlappingHurtBoxesFor(box, _selector, _hits, opt);
			// Victims are knocked opposite to the thrown body's facing: with FacingDir 1,
			// direction is -1 and the knockback vector is (-0.7, 0.4).
			var direction = -_selector.FacingDir;
			var didHit = false;
			for (var i = count - 1; i >= 0; i--)
			{
				var receiver = _hits[i];
				var descriptor = new HitDescriptor(_attackId, 5, direction, true, false, _selector.Transform.position,
					receiver.point, new Vector2(0.7f * direction, 0.4f), HitDescriptor.Type.MELEE, _selector)
				{
					hitPauseTime = 0.2f
				};
				var response = receiver.collider.GetComponent<HitReceiver>().Hit(descriptor);
				if (!response.success) continue;
				didHit = true;
				Feedback.ShakeCamera(1f, 10, 0.1f, 0.5f);
				AudioService.PlaySound("SFX_Kick");
				_selector.PerformPause(0.2f, null);
			}

			// Only after a frame with at least one accepted hit, and only once per throw, the body
			// turns around and its horizontal speed is negated, so (8, 3) becomes (-8, 3) and it
			// rebounds off the victim.
			if (_alreadyFlipped || !didHit) return;
			_selector.FlipFacingDir();
			_selector.PhysicBody.UpdateForce(_selector.PhysicBody.CurrentSpeed * new Vector2(-1, 1));
			_alreadyFlipped = true;
		}

		private void OnDrawGizmos()
		{
			if (!Active) return;
			_airHurtMovement.DrawGizmos();
		}
	}
}
