/*
 * Moves the boss toward the destination given on entry while its hit box tries to strike the
 * player. Each entry plays the dash clip, shows the dust effect, takes a new attack id and plays
 * the charge sound. The punch clip follows later. Each update spawns afterimages from a fixed
 * pool, applies at most one overlap as a hit, and steps toward the target. Once within 1 unit it
 * reports to the listener whether any hit landed.
 */
using System;
using Game.Combat;
using Game.Combat.Common;
using Game.Scripts.Components.ClipAnimators;
using ElreZo.StateMachine;
using UnityEngine;
using IState = ElreZo.StateMachine.IState;

namespace Game.Characters.RussianBoss.Combat.States {
	public class DashPunch : State, IConfigurable<Selector>, IConfigurable<IClipAnimator>, IConfigurable<IChargeListener>, IConfigurable<IRussianBossEvents> {
		public BoxCollider2D _hitBox;
		
		/// <summary>
		/// Buffer for overlap results; only the first entry is used as the hit.
		/// </summary>
		private readonly RaycastHit2D[] _hit = new RaycastHit2D[2];
		private Selector _selector;
		private IRussianBossEvents _events;
		private IClipAnimator _clipAnimator;
		private IClip _dashClip;
		private IClip _punchClip;
		private Vector3 _destinationPos;
		private HitDescriptor _hitInfo;
		private IChargeListener _chargeListener;
		private float _timeSinceEntered;
		private bool _punching;
		private bool _hitSuccess;
		private GameObject _dustEffect;
		private SpriteRenderer[] _trails;
		private float _timeSinceTrailAppeared;

		public override void Initialize(IState parent, Transform objectTr) {
			base.Initialize(parent, objectTr);
			_dustEffect = transform.Find("SandEffect").gameObject;
			_dustEffect.SetActive(false);
		}

		public void Configure(Selector dependency) {
			_selector = dependency;
			// The descriptor is built once with 5 damage and reused, with its id, hit position and
			// direction updated on each use.
			_hitInfo = new HitDescriptor(GenerateAttackId(), 5, _selector.FacingDir, true, true, Vector2.zero, _selector.Transform, HitDescriptor.HitForces.HORIZONTAL, HitDescriptor.Type.MELEE, _selector, false);
		}
		
		public void Configure(IChargeListener chargeListener) {
			_chargeListener = chargeListener;
		}

		public void Configure(IClipAnimator dependency) {
			_clipAnimator = dependency;
			_punchClip = dependency.GetClipByName("Dash_Punch");
			_dashClip = dependency.GetClipByName("Dash");
		}

		public void Configure(IRussianBossEvents dependency) {
			_events = dependency;

			// Collects the afterimage sprites, including inactive ones, and hides them so they all
			// start free in the pool.
			_trails = _events.GetTrailsContainer().GetComponentsInChildren<SpriteRenderer>(true);
			foreach (var trail in _trails) {
				trail.gameObject.SetActive(false);
			}
		}

		public override void PerformEnter(DataBundle bundle) {
			base.PerformEnter(bundle);
			_timeSinceEntered = 0;
			_punching = false;
			_hitSuccess = false;
			// The bundle must carry the destination as a Vector3, which Charge.ChargePrepared
			// supplies.
			_destinationPos = bundle.GetVector3();
			_clipAnimator.PlayAnimation(_dashClip, 0);
			_dustEffect.SetActive(true);
			// A new id per dash makes each charge a separate attack, rather than a repeat of the
			// previous one.
			_hitInfo.id = GenerateAttackId();
			Services.Audio.AudioService.PlaySound("SFX_Russian_Charge");
		}

		public override void PerformUpdate() {
			base.PerformUpdate();
			_timeSinceEntered++;
			_timeSinceTrailAppeared += Time.deltaTime;
			// An afterimage is attempted every 0.05 seconds; the timer resets only when a free
			// sprite was found, so with the pool exhausted it retries every frame.
			if (_timeSinceTrailAppeared >= 0.05f ) {
				SpawnTrailAtCurrentPosition();
			}
			
			
			if (!_punching && _timeSinceEntered >= 1f) {
				_clipAnimator.PlayAnimation(_punchClip, 0);
				_punching = true;
			}

			var options = new CollisionOptions() {
				maxYDifference = 1f
			};
			
			// Overlap is accepted only within 1 unit of height difference.
			int hitCount = HitBox.OverlappingHurtBoxesFor(_hitBox, _selector, _hit, options);
			if (hitCount >= 1) {
				var rayHit = _hit[0];
				_hitInfo.hitPosition = rayHit.point;
				_hitInfo.direction = _selector.FacingDir;
				var receiver = rayHit.collider.GetComponent<HitReceiver>();
				var result = receiver.Hit(_hitInfo);
				if (result.success) {
					_events.OnChargeHit(rayHit.point, _selector.FacingDir);
					// Once set, the flag stays true for the rest of the dash even if later frames
					// miss.
					_hitSuccess = true;
					Feedback.PauseTime(0.2f);
					Feedback.ShakeCamera(2, 10, 0.4f, 0.5f);
				}
			}
			
			// Steps toward the target using 60 as the speed passed to Movement.MoveTo.
			Movement.MoveTo(_selector.Transform, _destinationPos, 60f);
			if (Vector3.Distance(_selector.Transform.position, _destinationPos) < 1.0f) {
				// The 1-unit tolerance prevents the dash from stopping short of an exact match;
				// the listener then switches state.
				_chargeListener.DashDone(_hitSuccess);
			}
		}

		private void SpawnTrailAtCurrentPosition() {
			var trail = GetFreeTrail();
			if (!trail) {
				return;
			}
			
			trail.sprite = _selector.SpriteRenderer.sprite;
			var trailTr = trail.transform;
			trailTr.localScale = _selector.Transform.localScale;
			trailTr.position = _selector.Transform.position;
			
			
			trail.gameObject.SetActive(true);
			
			_timeSinceTrailAppeared = 0;
		}

		private SpriteRenderer GetFreeTrail() {
			foreach (var trail in _trails) {
				// The first inactive sprite is reused; null means every afterimage is still
				// visible.
				if (!trail.gameObject.activeInHierarchy) {
					return trail;
				}
			}
			return null;
		}

		public override void PerformExit() {
			base.PerformExit();
			_dustEffect.SetActive(false);
		}

		private string GenerateAttackId() {
			return AttackRegistry.GenerateAttackId(name);
		}
	}
}
