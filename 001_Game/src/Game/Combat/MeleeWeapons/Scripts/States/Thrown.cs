using Game.Combat.Common;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.Combat.MeleeWeapons.Scripts.States
{
    /// <summary>
    /// The throw: the weapon shows the thrower's wind-up frames in the hand, then on release leaves
    /// the hand and flies straight ahead until its throw hit box strikes an enemy of the thrower,
    /// or it has flown its range; then it falls as Detached.
    /// </summary>
    public class Thrown : InlineFsm.State
    {
        private const float SPEED = 30f;
        private const float RANGE = 25f;

        private readonly MeleeWeapon.Configuration _configuration;
        private readonly RaycastHit2D[] _hits = new RaycastHit2D[5];

        private Selector _thrower;
        private int _direction;
        private float _flown;

        public Thrown(MeleeWeapon.Configuration weaponConfiguration, string stateName)
        {
            Name = stateName;
            _configuration = weaponConfiguration;

            OnEnter = PerformEnter;
            OnFixedUpdate = PerformFixedUpdate;
        }

        private void PerformEnter(InlineFsm fsm)
        {
            _thrower = null;
        }

        /// <summary>
        /// Preparation frames 0 to 3 show the four wind-up sprites. The performed phase releases
        /// the weapon: it must still be owned then, as the thrower's facing and team are taken.
        /// </summary>
        public void OnThrown(MeleeWeapon.ThrowPhase throwPhase, int frame)
        {
            _configuration.spriteRenderer.enabled = true;
            if (throwPhase == MeleeWeapon.ThrowPhase.Preparation)
            {
                _configuration.spriteRenderer.sprite = frame switch
                {
                    1 => _configuration.thrownPreparationSprite2,
                    2 => _configuration.thrownPreparationSprite3,
                    3 => _configuration.thrownPreparationSprite4,
                    _ => _configuration.thrownPreparationSprite1
                };
                return;
            }

            _configuration.spriteRenderer.sprite = _configuration.thrownPerformedSprite;
            _thrower = _configuration.owner;
            _direction = _thrower.FacingDir;
            _flown = 0;
            var transform = _configuration.transform;
            transform.SetParent(null, true);
            // It flies on the thrower's ground, the sprite at the hand's height, as Detached keeps it.
            var position = transform.position;
            _configuration.spriteRenderer.transform.localPosition = new Vector3(0f, position.y - _thrower.Position.y);
            transform.position = new Vector3(position.x, _thrower.Position.y, position.z);
            var scale = transform.localScale;
            scale.x = Mathf.Abs(scale.x) * _direction;
            transform.localScale = scale;
        }

        private void PerformFixedUpdate(InlineFsm fsm)
        {
            if (_thrower == null) return;

            var step = SPEED * Time.fixedDeltaTime;
            _configuration.transform.position += new Vector3(step * _direction, 0);
            _flown += step;

            var weapon = _configuration.weapon;
            var options = CollisionOptions.Default;
            options.attackerTeam = _thrower.combatTeam;
            if (HitBox.OverlappingHurtBoxesFor(weapon.throwHitBox, _configuration.selector, _hits, options) > 0)
            {
                var hit = new HitDescriptor(AttackRegistry.GenerateAttackId(weapon.Id), weapon.ThrowDamage,
                    _direction, true, false, weapon.throwHitBox.bounds.center, _configuration.transform,
                    weapon.AttackForce, HitDescriptor.Type.MELEE_WEAPON, _thrower);
                var result = _hits[0].collider.GetComponent<HitReceiver>().Hit(hit);
                weapon.OnHitSomething(IMeleeWeapon.HitReceiverType.Enemy, result.deathAfterHit);
            }
            else if (_flown < RANGE)
            {
                return;
            }

            _thrower = null;
            fsm.SetCurrentState(MeleeWeapon.States.DETACHED);
        }
    }
}
