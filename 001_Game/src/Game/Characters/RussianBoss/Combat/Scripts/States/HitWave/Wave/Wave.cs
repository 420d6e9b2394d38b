/*
 * Moves an activated wave horizontally across the screen and damages the player when one of its
 * hit boxes overlaps the player's hurt box. OnEnable takes the screen bounds and a fresh attack id
 * each time the wave is reused. Update moves it by speed × delta time in the facing direction and
 * checks hits while it is on screen. Once the wave leaves the screen it deactivates itself and
 * notifies CallbacksHandler, which must be assigned before the first Update.
 */
using AK.Wwise;
using Entities.Services.Time;
using Game.Combat;
using Game.Combat.Common;
using Game.Common;
using Game.Scripts.Components;
using Game.Scripts.Components.SpriteAnimations;
using Services.Audio;
using UnityEngine;

namespace Game.Characters.RussianBoss.Combat.Scripts.States.HitWave.Wave {
	public class Wave : MonoBehaviour {
		public const float SPEED_NORMAL = 24f;
		public const float SPEED_FAST = 28f;
		public const float SPEED_SUPER_FAST = 32f;

		public AK.Wwise.Event onHitSound;
		public float speed = SPEED_NORMAL;
		
		/// <summary>
		/// Reused cast buffer; at most 5 overlaps per hit box are examined in a frame.
		/// </summary>
		private readonly RaycastHit2D[] _hits = new RaycastHit2D[5];

		internal Game.Characters.RussianBoss.Combat.States.HitWaveStates.IHitWaveCallbacksHandler CallbacksHandler;
		
		private SpriteAnimator _animator;
		private Game.Combat.Common.Bounds _screenBounds;
		private string _attackId;

		private BoxCollider2D[] _hitBoxes;

		private void Awake() {
			_animator = GetComponent<SpriteAnimator>();
			_hitBoxes = transform.Find("HitBoxes").GetComponentsInChildren<BoxCollider2D>();
		}

		private void OnEnable() {
			_screenBounds = ScreenBounds.Get();
			_attackId = AttackRegistry.GenerateAttackId(name);
			
			_animator.Play();
		}

		private void Update() {
			Transform tr = transform;
			Vector3 position = tr.position;
			// The target point lies a full `speed` units ahead, so with delta time under one
			// second the step is exactly `maxDistance`, e.g. 24 × 0.02 = 0.48 units per frame.
			float maxDistance = speed * TimeService.DeltaTime;
			tr.position = Vector3.MoveTowards(position, position + new Vector3(speed * CurrentDirection, 0f), maxDistance);

			if (_screenBounds.Contains(tr.position)) {
				CheckHit();	
				return;
			}
			
			// Deactivates before the callback, so the handler sees the wave already inactive.
			gameObject.SetActive(false);
			CallbacksHandler.OnWavePassedScreen();
		}

		private void CheckHit() {
			var player = SelectorsManager.Player;
			var options = new CollisionOptions() {
				maxYDifference = 20f
			};
			
			// Only enabled hit boxes count, which allows the wave's animation to switch parts of
			// its shape on and off.
			for (int i = _hitBoxes.Length - 1; i >= 0; i--) {
				var hitBox = _hitBoxes[i];
				if (!(hitBox.enabled)) {
					continue;
				}

				var offset = hitBox.offset;
				var hitResults = Physics2D.BoxCastNonAlloc(hitBox.transform.position + new Vector3(offset.x, offset.y), hitBox.size, 0f, Vector2.zero, _hits, 1f, CombatLayers.HURTBOX_MASK);
				if (hitResults == 0) {
					continue;
				}

				for (int j = 0; j < hitResults; j++) {
					var receiver = _hits[j].collider.GetComponent<HitReceiver>();
					// A hit only counts against a player-team receiver that is on the ground and
					// within 20 units of the player's height, so jumping over the wave avoids it.
					bool validHit =
						receiver && receiver.team == Team.Player
						         && !receiver.Selector.IsInAir
						         && MathUtil.AreYAligned(hitBox.transform.position.y, player.transform.position.y, options.maxYDifference);

					if (!validHit) {
						continue;
					}

					// The wave deals 10 damage of electricity type in its travel direction, using
					// the id generated on enable.
					var hitInfo = new HitDescriptor(_attackId, 10, CurrentDirection, true, false, hitBox.transform, new Vector2(0.5f, 0.5f), HitDescriptor.Type.ELECTRICITY, null, false);
					var result = receiver.Hit(hitInfo);
					if (result.success) {
						CallbacksHandler.OnHit();
						AudioService.PlaySound(onHitSound);
						// Stops after the first successful hit, so a wave lands at most one hit
						// per frame.
						return;
					}
				}
			}
		}

		/// <summary>
		/// Direction comes from the sign of the x scale: a negative scale moves the wave left,
		/// otherwise it moves right.
		/// </summary>
		private int CurrentDirection => (int)Mathf.Sign(transform.localScale.x);
	}
}
