/*
 * Moves a pooled bullet sideways and applies its damage to the first enemy hurt box that accepts
 * it. Shot arms the bullet and puts its root on the shooter's ground line, with the sprite and
 * shadow offset vertically. Update then moves it along facingDir, runs a hit check at most every
 * 0.02 seconds and disables it after 5 seconds. Disabling clears the shooting flag, so a reused
 * instance stays idle until Shot is called again.
 */
using Entities.Services.Time;
using Game.Combat.Common;
using UnityEngine;

namespace Game.Combat.Bullets {
    public class Bullet : MonoBehaviour {
        public float speed = 40;
        public int facingDir = 1;
        public int damage = 1;
        private BoxCollider2D _hitBox;
        private Selector _combatSelector;
        private Vector3 _shooterPosition;
        private bool _shooting;
        private float _timeSinceShot;
        /// <summary>
        /// Reused result buffer of 5 entries, filled by each hit check.
        /// </summary>
        private readonly RaycastHit2D[] _hits = new RaycastHit2D[5];

        private readonly CollisionOptions _collisionOpts =
            new CollisionOptions { maxYDifference = 1f, forcedHit = true };

        private const float TIME_TO_AUTO_DISABLE = 5f;
        private const float TIME_TO_CHECK_HIT = 0.02f;
        private float _timeSinceHitCheck;
        private const float Y_GAP_BULLET_AND_SHADOW = -4f;
        private Team _team;
        private string _attackId;

        private void Awake() {
            _combatSelector = new Selector(transform, transform.Find("Sprite"), transform.Find("Shadow"), false);
            _hitBox = _combatSelector.hitBoxesTr.GetComponentInChildren<BoxCollider2D>();
        }

        public void Shot(Vector3 shooterPosition, Vector3 bulletSpawnPosition, Team team = Team.None) {
            _shooting = true;
            _timeSinceShot = 0f;
            _timeSinceHitCheck = 0f;
            _shooterPosition = shooterPosition;
            _team = team;
            // A new attack id for each shot; every hit check during this flight reuses it.
            _attackId = AttackRegistry.GenerateAttackId(name);
            
            // The root takes x from the spawn point but y and z from the shooter; the sprite is
            // then lifted by posY. For example, shooter y 2 and spawn y 5 give the sprite a local
            // y of 3 and the shadow −1.
            _combatSelector.Transform.position = new Vector3(bulletSpawnPosition.x, shooterPosition.y, shooterPosition.z);
            var posY = bulletSpawnPosition.y - shooterPosition.y;
            _combatSelector.spriteTr.localPosition = new Vector3(0f, posY, 0f);
            _combatSelector.Shadow.transform.localPosition = new Vector3(0f, posY + Y_GAP_BULLET_AND_SHADOW, 0f);
        }

        private void Update() {
            if (!_shooting) {
                return;
            }

            _timeSinceShot += TimeService.DeltaTime;
            _timeSinceHitCheck += TimeService.DeltaTime;
            // Moving the root carries the sprite and shadow along with their offsets.
            transform.position += new Vector3(speed * TimeService.DeltaTime * facingDir, 0f, 0f);

            if (_timeSinceHitCheck < TIME_TO_CHECK_HIT) {
                return;
            }

            CheckHit();

            // The lifetime check runs only on frames that also got past the hit-check throttle.
            if (_timeSinceShot >= TIME_TO_AUTO_DISABLE) {
                Disable();
            }
        }

        private void CheckHit() {
            _timeSinceHitCheck = 0f;
            int hits = HitBox.OverlappingHurtBoxesFor(_hitBox, _combatSelector, _hits, _collisionOpts);

            if (hits == 0) {
                return;
            }

            // The first receiver that accepts the hit disables the bullet and ends the loop, so
            // one bullet damages at most one target. Receivers that are not enemies of the
            // bullet's team are skipped.
            for (int i = 0, l = hits; i < l; i++) {
                var hitDescriptor = new HitDescriptor(_attackId, damage, facingDir, true, true, _shooterPosition,
                    _combatSelector.spriteTr.position, HitDescriptor.HitForces.HORIZONTAL, HitDescriptor.Type.BULLET,
                    _combatSelector);
                var hitReceiver = _hits[i].collider.GetComponent<HitReceiver>();
                if (HitBox.TeamRelations.AreEnemies(_team, hitReceiver.team)) {
                    var result = hitReceiver.Hit(hitDescriptor);
                    if (result.success) {
                        Disable();
                        Feedback.ShakeCamera(8f, 10f, 0.1f, 0.5f);
                        Services.Audio.AudioService.PlaySound("SFX_BulletImpact");
                        return;
                    }
                }
            }
        }

        private void Disable() {
            gameObject.SetActive(false);
        }

        private void OnDisable() {
            // Clearing the flag here covers both Disable and any other deactivation of the object.
            _shooting = false;
        }
    }
}
