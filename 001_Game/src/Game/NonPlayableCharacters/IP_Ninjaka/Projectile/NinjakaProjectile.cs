/*
 * Thrown knife that flies in a straight line to a fixed point and hits enemy hurt boxes along the
 * way. On arrival it sticks in place, fades and deactivates itself. Shot resets every per-throw
 * field, so one instance can be reused for many throws. While _shooting is false, it neither moves
 * nor hits.
 */
using DG.Tweening;
using Entities.Services.Time;
using Game.Combat;
using Game.Combat.Common;
using Game.Common.Helpers;
using static Game.Combat.Selectors.Pools.Effects;
using UnityEngine;

namespace Game.NonPlayableCharacters.IP_Ninjaka.Projectile
{
    public class NinjakaProjectile : MonoBehaviour
    {
        public Sprite normalSprite;
        public Sprite pinnedSprite;
        
        private bool _shooting;
        private Team _team;
        private Transform _tr;
        private Vector3 _destinationPoint;
        /// <summary>
        /// Units per second, since each step is scaled by TimeService.DeltaTime.
        /// </summary>
        private const float SPEED = 70;
        private string _attackId;
        private SpriteRenderer _spriteRenderer;
        private Vector3 _shooterPosition;
        private int _damage;

        public void Shot(Vector3 destinationPoint, 
            Vector3 shooterPosition, 
            string attackId, 
            int damage,
            Team team = Team.None)
        {
            _shooting = true;
            _destinationPoint = destinationPoint;
            _team = team;
            // Rotates the transform to point at the destination.
            Facing.To(transform, destinationPoint);
            _attackId = attackId;
            // Restores full opacity, since an earlier landing fade leaves alpha at 0.
            _spriteRenderer.color = Color.white;
            _spriteRenderer.sprite = normalSprite;
            _shooterPosition = shooterPosition;
            _damage = damage;
            // Draw order follows the shooter's ground y, not the projectile's height.
            _spriteRenderer.sortingOrder = ZSorting.GetSortingOrderForPosition(_shooterPosition.y);
        }

        // Unity events
        private void Awake()
        {
            _tr = transform;
            _spriteRenderer = _tr.GetComponentInChildren<SpriteRenderer>();
        }

        private void Update()
        {
            if (!_shooting) return;
            
            var newPos = Move();
            CheckGroundHit(newPos);
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            if (!_shooting) return;
            
            // Hurt boxes are matched against the shooter's y, so only targets in the shooter's
            // depth lane are hit.
            var hurtBox = HitBox.GetCollidingHurtBox(other, _shooterPosition.y);
            if (!hurtBox) return;
            if (!HitBox.TeamRelations.AreEnemies(_team, hurtBox.team)) return;
            // The projectile isn't stopped on a hit; it keeps flying and can hit further enemies.
            var res = hurtBox.Hit(_hitDescriptor);
            if (!res.success) return;
            
            Hits.SpawnRandomAt(_tr.position, hurtBox.Transform.position.y, Facing.GetDirOf(_tr));

            Services.Audio.AudioService.PlaySound("SFX_IronPinups_Ninjaka_KnifeHit_Person");
        }

        //****************** Private members
        
        private Vector3 Move()
        {
            // MoveTowards never passes the destination; at 70 units/s and a 0.016 s frame it
            // advances 1.12 units, so a target 17 units away is reached in about 16 frames.
            var newPos = 
                Vector3.MoveTowards(
                    _tr.position, 
                    _destinationPoint, 
                    SPEED * TimeService.DeltaTime);
            _tr.position = newPos;
            return newPos;
        }

        private void CheckGroundHit(Vector3 newPos)
        {
            // Being within 0.01 of the destination counts as arrived.
            if (Vector3.Distance(newPos, _destinationPoint) > 0.01f) return; // Is moving
            
            Hits.SpawnRandomAt(_tr.position, _shooterPosition.y, Facing.GetDirOf(_tr));
            _shooting = false;
            Services.Audio.AudioService.PlaySound("SFX_IronPinups_Ninjaka_KnifeHit_Environment");
            _spriteRenderer.sprite = pinnedSprite;
            // Stays pinned for 0.5 s, fades over 1 s, then deactivates.
            DOTween.Sequence()
                .AppendInterval(0.5f)
                .Append(_spriteRenderer.DOFade(0, 1))
            .OnComplete(() =>
            {
                gameObject.SetActive(false);
            });
        }

        /// <summary>
        /// Built fresh on each hit, so position and facing are current; isStrong true means the
        /// Karateka's counter handling passes it to base.
        /// </summary>
        private HitDescriptor _hitDescriptor => 
            new HitDescriptor(
                _attackId, 
                _damage,
                Facing.GetDirOf(_tr),
                isStrong: true,
                isGore: false, 
                attackerPosition: _tr.position,
                hitPosition: _tr.position,
                attackForce: HitDescriptor.HitForces.HORIZONTAL, 
                type: HitDescriptor.Type.BULLET) { hitPauseTime = 0.2f };
    }
}
