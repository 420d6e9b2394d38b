/*
 * Runs the phase where helper enemies fight the player while bullets fall on them. On entry two to
 * four pooled enemies spawn just outside the screen edges, depending on RageLevel, and the Pickup
 * collider is turned off. Each update counts down and drops one to five pooled bullets above the
 * player. Every NPC_DEAD event counts as a defeat. When the count reaches the number spawned, the
 * boss moves to HitGround after 2 seconds. Exit restores the pickup collider and hides all
 * enemies.
 */
using System;
using DG.Tweening;
using Game.Characters.RussianBoss.Combat.States.BulletRainStates;
using Game.Combat;
using Game.Combat.Common;
using ElreZo.StateMachine;
using UnityEngine;
using Time = UnityEngine.Time;

namespace Game.Characters.RussianBoss.Combat.States {
	public class FightAndBullet : State, IConfigurable<Selector>, IConfigurable<IRussianBossEvents>, Bullet.IBulletExplosionCallback {

		/// <summary>
		/// Seconds between bullet volleys; only the first wait is shortened by RageLevel.
		/// </summary>
		private const int TIME_TO_WAIT_BEFORE_FIRE_BULLET = 4;
		
		private global::NonPlayableCharacters.NpcFSM[] _enemies;
		private Bullet[] _bullets;
		private int _totalDefeated;
		private int _totalSpawned;
		private Selector _selector;
		private IRussianBossEvents _russianBossEvents;
		private Transform _bulletContainer;
		private GameObject _enemiesContainer;
		private bool _allEnemiesDefeated;
		private float _remainingTimeToFireBullet;

		public override void Initialize(IState parent, Transform objectTr) {
			base.Initialize(parent, objectTr);
			// Registered once at initialization, so each NPC_DEAD event raised from then on
			// increments the count.
			Outriders.Events.EventQueue.instance.AddListener("NPC_DEAD", eventData => {
				OnEnemyDefeated();
			});
		}

		public void Configure(IRussianBossEvents dependency) {
			_russianBossEvents = dependency;

			_enemiesContainer = _russianBossEvents.GetEnemyContainer();
			// Enemies and bullets are fixed pools found under containers supplied by the boss
			// events; at least 4 enemies and 5 bullets are indexed below.
			_enemies = _enemiesContainer.GetComponentsInChildren<global::NonPlayableCharacters.NpcFSM>(true);
			DisableAllEnemies();
			
			_bulletContainer = _russianBossEvents.GetBulletContainer().transform;
			_bullets = _bulletContainer.GetComponentsInChildren<Bullet>(true);
			foreach (var bullet in _bullets) {
				bullet.ForceInitialization();
			}
		}

		public override void PerformEnter(DataBundle bundle) {
			base.PerformEnter(bundle);
			_allEnemiesDefeated = false;
			_totalDefeated = 0;
			_totalSpawned = 0;
			// First volley delay: rage 0 gives 4 s, rage 1 gives 3 s, rage 2 gives 2 s; later
			// volleys always wait 4 s.
			_remainingTimeToFireBullet = TIME_TO_WAIT_BEFORE_FIRE_BULLET - RussianBossCombatFSM.RageLevel;
			
			var screen = ScreenBounds.Get();
			_bulletContainer.gameObject.SetActive(true);
			
			// Spawn the basic TOTAL enemies:
			SpawnEnemyAt(_enemies[0], new Vector3(screen.left - 2f, screen.bottom + 4f));
			SpawnEnemyAt(_enemies[1], new Vector3(screen.right + 2f, screen.bottom + 4f));
			_totalSpawned = 2;
			SetPickupColliderStatus(false);

			// Spawn more enemies if we're in RAGE MODE!
			if (RussianBossCombatFSM.RageLevel > 0) {
				SpawnEnemyAt(_enemies[2], new Vector3(screen.right + 2f, screen.bottom + 4f));
				_totalSpawned++;
			}

			if (RussianBossCombatFSM.RageLevel > 1) {
				SpawnEnemyAt(_enemies[3], new Vector3(screen.left - 2f, screen.bottom + 4f));
				_totalSpawned++;
			}
		}

		private void OnEnemyDefeated() {
			_totalDefeated++;
			// With 3 spawned, the first two deaths only count, and the third schedules the switch.
			if (_totalDefeated < _totalSpawned) {
				return;
			}
			// A DOTween sequence delays the switch to HitGround by 2 seconds.
			DOTween.Sequence().AppendInterval(2).AppendCallback(() => {
				_selector.CombatStateMachine.SetCurrentState(RussianBossCombatFSM.States.HIT_GROUND);
			});
		}

		public override void PerformUpdate() {
			base.PerformUpdate();
			// No bullets fall once the player is dead.
			if (_allEnemiesDefeated || SelectorsManager.Player.Character.IsDead) {
				return;
			}

			// Cleared every frame, so at most one explosion sound per frame can play.
			Bullet.ResetExplodedSoundPlayedFlag();
			
			_remainingTimeToFireBullet -= Time.deltaTime;
			if (_remainingTimeToFireBullet > 0f) {
				return;
			}
			
			FireBullet();
			_remainingTimeToFireBullet = TIME_TO_WAIT_BEFORE_FIRE_BULLET;
		}

		public override void PerformExit() {
			base.PerformExit();
			SetPickupColliderStatus(true);
			DisableAllEnemies();
		}

		private void FireBullet() {
			var attackId = AttackRegistry.GenerateAttackId("RussianBoss_Bullet_");
			// Bullets start 70 units above the player and share one attack id per volley.
			var pos = SelectorsManager.Player.transform.position + new Vector3(0, 70);
			TriggerBulletFrom(_bullets[0], pos, attackId);

			if (RussianBossCombatFSM.RageLevel > 0) {
				// The extra bullet 1 unit higher is added only when the start height is below 60;
				// the one 1 unit lower is always added in rage mode.
				if (pos.y < 60) {
					var pos2 = pos + new Vector3(0, 1f, 0);
					TriggerBulletFrom(_bullets[1], pos2, attackId);	
				}
				var pos3 = pos + new Vector3(0, -1f, 0);
				TriggerBulletFrom(_bullets[2], pos3, attackId);
			}

			if (RussianBossCombatFSM.RageLevel > 1) {
				// Rage 2 adds two more bullets 3 units to either side.
				var pos4 = pos + new Vector3(-3, 0);
				TriggerBulletFrom(_bullets[3], pos4, attackId);

				var pos5 = pos + new Vector3(+3, 0);
				TriggerBulletFrom(_bullets[4], pos5, attackId);
			}
		}

		private void TriggerBulletFrom(Bullet bullet, Vector3 position, string attackId) {
			bullet.listener = this;
			bullet.TriggerFrom(position, attackId);
		}
		
		private void DisableAllEnemies() {
			Array.ForEach(_enemies, enemy => {
				// Each enemy is toggled through its parent container, which SpawnEnemyAt
				// reactivates.
				enemy.transform.parent.gameObject.SetActive(false);
			});
		}

		private static void SpawnEnemyAt(global::NonPlayableCharacters.NpcFSM enemy, Vector3 position) {
			var enemyContainer = enemy.transform.parent;
			enemyContainer.gameObject.SetActive(true);
			// The container is activated before initialization and resurrection, and moved only
			// afterwards.
			enemy.TriggerInitialization();
			enemy.Resurrect();
			enemyContainer.position = position;
		}

		public void Configure(Selector dependency) {
			_selector = dependency;
		}

		public void OnExploded(Bullet bullet) {
		}

		/// <summary>
		/// Does nothing when no object named "Pickup" exists; otherwise it toggles its child's box
		/// collider.
		/// </summary>
		private static void SetPickupColliderStatus(bool activeStatus) {
			var pickup = GameObject.Find("Pickup");
			if (!(pickup)) {
				return;
			}
			
			var collider = pickup.transform.Find("Collider").GetComponent<BoxCollider2D>();
			collider.enabled = activeStatus;
		}
	}
}
