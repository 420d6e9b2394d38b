/*
 * Drives the boss encounter's presentation. It builds and shows the boss life bar and starts the
 * boss state machine in combat. It also hands itself to the boss object as that object's
 * IRussianBossEvents, so combat events come back here as camera shake, sound and sprite effects.
 * OnBeHit sets the shared RussianBossCombatFSM.RageLevel, and Update reads that value to spawn
 * effects over the boss while it is enraged and alive. Effects are reused rather than created:
 * each is switched off at start and again when its animation ends, and Spawn switches it back on.
 */
using Game.Characters.RussianBoss.Combat;
using Game.Characters.RussianBoss.Combat.Scripts.States.HitWave.Wave;
using Game.Combat;
using Game.Combat.Common;
using Game.Combat.Common.Extensions.StateMachineMB;
using Game.Common.UI;
using Game.Scripts.Components.SpriteAnimations;
using Services.Audio;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Characters.RussianBoss {
	public class RussianBossElements : MonoBehaviour, IRussianBossEvents {
		/// <summary>
		/// Searched by name on every access rather than cached.
		/// </summary>
		private Transform RussianBossCharacterTr => transform.Find("RussianBoss");
		public GameObject gameObjectToEnableWhenStart;
		private Transform _effectsTr;
		/// <summary>
		/// Seconds counted toward the next rage effect; reset to zero after each spawn.
		/// </summary>
		private float _timeSinceLastEffectSpawned;
		private const float TIME_TO_SPAWN_EFFECT = 1.5f;
		private Transform _sprite;
		private SpriteRenderer _spriteRenderer;
		/// <summary>
		/// Set by OnDeath; once true, Update spawns no more rage effects.
		/// </summary>
		private bool _death;
		private SpriteAnimator[] _animators;
		private CharacterLifeBar _combatUI;

		private void Awake() {
			_sprite = transform.Find("RussianBoss/Sprite");
			_spriteRenderer = _sprite.GetComponent<SpriteRenderer>();
			_effectsTr = transform.Find("Effects");
			// Only animators under Effects are collected. Their array order is the index that
			// SpawnElementByIndex uses and the search order for SpawnElementByName.
			_animators = _effectsTr.GetComponentsInChildren<SpriteAnimator>();

			var canvasTr = transform.Find("UI/Canvas/Elements").GetComponent<RectTransform>();
			var bar = canvasTr.transform.Find("Bar").GetComponent<Image>();
			var fill = canvasTr.transform.Find("Fill").GetComponent<Image>();

			// The bar starts hidden and is shown by StartCombat, which Start calls.
			_combatUI = new CharacterLifeBar(canvasTr, bar, null, null,
				CharacterLifeBar.AnimationType.FromTop, "Hurt", fill);
			_combatUI.Hide(false);

			DisableEffectsOnAnimationFinish();
		}

		/// <summary>
		/// Every effect starts hidden, is shown by Spawn and hides itself again through
		/// OnAnimationFinished.
		/// </summary>
		private void DisableEffectsOnAnimationFinish() {
			for (int i = _animators.Length - 1; i >= 0; i--) {
				var effect = _animators[i];
				effect.onAnimationEnded += OnAnimationFinished;
				effect.gameObject.SetActive(false);
			}
		}


		private void OnEnable() {
			// Unity's bool check on an Object is false for an unassigned or destroyed object, so
			// an empty field is skipped.
			if (gameObjectToEnableWhenStart) {
				gameObjectToEnableWhenStart.SetActive(true);
			}
		}

		private void OnDisable() {
			if (gameObjectToEnableWhenStart) {
				gameObjectToEnableWhenStart.SetActive(false);
			}
		}

		private void Start() {
			var fsm = RussianBossCharacterTr.GetComponent<RussianBossFSM>();
			// Called before Configure and before StartCombat, which switches the machine's state.
			fsm.ForceInitialization();
			// GetComponent returns only the first component on the boss object that implements the
			// interface, so only that one receives this object.
			RussianBossCharacterTr.GetComponent<IConfigurable<IRussianBossEvents>>().Configure(this);
			StartCombat();
		}

		private void Update() {
			if (RussianBossCombatFSM.RageLevel == 0 || _death) {
				return;
			}

			_timeSinceLastEffectSpawned += Entities.Services.Time.TimeService.DeltaTime;

			// The interval is 1.5 − 0.5 × rage, floored at 1 second. Rage 1 gives 1.0, and rage 2
			// gives 0.5, which is raised to 1, so both rage levels spawn once per second.
			float timeToSpawnEffect = Mathf.Max(1f, TIME_TO_SPAWN_EFFECT - RussianBossCombatFSM.RageLevel * 0.5f);


			if (_timeSinceLastEffectSpawned < timeToSpawnEffect) {
				return;
			}

			// Integer Random.Range excludes the upper bound, so this picks one of the first five
			// effects and needs at least five under Effects.
			int indexEffect = Random.Range(0, 5);
			var position = _sprite.position + new Vector3(Random.Range(-0.2f, 0.2f), 4f + Random.Range(-0.2f, 0.2f));
			// The sprite's x scale is truncated to an int for the facing. Spawn uses only its
			// sign, and Mathf.Sign treats 0 as positive.
			SpawnElementByIndex(indexEffect, position, (int) _sprite.localScale.x);
			_timeSinceLastEffectSpawned = 0f;
		}

		public void StartExploration() {
			_combatUI.Hide(true);
			RussianBossCharacterTr.GetComponent<RussianBossFSM>().GoToExploration();
		}

		public void StartCombat() {
			_combatUI.Show(true, null);
			RussianBossCharacterTr.GetComponent<RussianBossFSM>().GoToCombat();
		}

		public void OnChargeHit(Vector3 position, int facingDir) {
			Feedback.ShakeCamera(1f, 10f, 0.1f, 0.5f);
			AudioService.PlaySound("SFX_Kick");
			SpawnElementByName("ChargeHit", position, facingDir);
		}

		public void OnChargeDash(Vector3 position) { }

		public void OnBeHit(float remainingLifePercentage) {
			_combatUI.UpdateProgress(remainingLifePercentage, false);
			// Remaining life above 0.66 gives rage 0, above 0.33 gives rage 1 with a light red
			// tint, and anything lower gives rage 2 with a stronger tint. For example, 0.5 gives
			// rage 1. Rage 0 leaves the current tint unchanged.
			if (remainingLifePercentage > 0.66) {
				RussianBossCombatFSM.RageLevel = 0;
			}
			else if (remainingLifePercentage > 0.33) {
				RussianBossCombatFSM.RageLevel = 1;
				_spriteRenderer.color = new Color(1f, 0.54f, 0.54f);
			}
			else {
				RussianBossCombatFSM.RageLevel = 2;
				_spriteRenderer.color = new Color(1f, 0.3f, 0.3f);
			}
		}

		public void OnStep(Vector3 position) {
			// Walk1 is picked when the roll is above 0.45, so slightly more than half the time.
			string pickedEffect = (Random.Range(0, 1f) > 0.45f) ? "Walk1" : "Walk2";
			SpawnElementByName(pickedEffect, position, 1);
		}

		public void OnStrongStep(Vector3 position) {
			SpawnElementByName("Dust", position);
		}

		public void OnGroundHit(Vector3 position) {
			SpawnElementByName("HitGroundDust", position);
		}

		public void OnDeath() {
			_death = true;
			_combatUI.Hide(true);
		}

		public GameObject GetEnemyContainer() {
			return transform.Find("Enemies").gameObject;
		}

		public GameObject GetBulletContainer() {
			return transform.Find("Bullets").gameObject;
		}

		public GameObject GetTrailsContainer() {
			return transform.Find("Trails").gameObject;
		}

		public Wave GetHitWave() {
			return transform.Find("HitWave").GetComponent<Wave>();
		}

		public SpriteAnimator GetHitWaveBaseEffect() {
			return transform.Find("HitWaveBaseEffect").GetComponent<SpriteAnimator>();
		}

		/// <summary>
		/// Deactivating at the end of the animation puts the effect back among the hidden ones that
		/// Spawn reuses.
		/// </summary>
		private static void OnAnimationFinished(SpriteAnimator animator, SpriteAnimator.Animation animation) {
			animator.gameObject.SetActive(false);
		}

		private void SpawnElementByName(string elementName, Vector3 position, int facingDir = 1) {
			SpriteAnimator element = null;
			// The loop scans downward without breaking, so when several effects share a name, the
			// one with the lowest index is used.
			for (int i = _animators.Length - 1; i >= 0; i--) {
				if (_animators[i].name == elementName) {
					element = _animators[i];
				}
			}
			Spawn(element, position, facingDir);
		}

		private void SpawnElementByIndex(int index, Vector3 position, int facingDir = 1) {
			Spawn(_animators[index], position, facingDir);
		}

		private static void Spawn(SpriteAnimator element, Vector3 position, int facingDir) {
			var t = element.transform;
			t.position = position;
			var scale = t.localScale;
			// Keeps the size of the x scale and takes its sign from facingDir. For example, scale
			// 2 with facingDir −1 becomes −2.
			scale.x = Mathf.Abs(scale.x)*Mathf.Sign(facingDir);
			t.localScale = scale;
			element.gameObject.SetActive(true);
			element.Play(true);
		}
	}
}
