/*
 * Electrified floor that damages whatever stands on it. Each physics step it finds feet
 * overlapping its HitBox child and sends their receivers an electricity hit worth damage, pushed
 * toward hitDirection with a 0.5 s hit pause. A successful hit shakes the camera, with larger
 * values when the victim is the player. The attack id is renewed every two seconds, so all hits
 * within one window share an id.
 */
using Game.Combat;
using Game.Combat.Common;
using UnityEngine;
namespace Game.Scenario.Common.ElectroGround
{
    public class ElectroGroundHandler : MonoBehaviour
    {
        public int damage = 6;
        
        public HitDirection hitDirection = HitDirection.RIGHT;

        /// <summary>
        /// Only three overlapping feet fit per step.
        /// </summary>
        private readonly Collider2D[] _results = new Collider2D[3];

        private Collider2D _collider2D;
        private Transform _tr;
        private string _hitId;

        private void Awake()
        {
            _tr = transform;
            _collider2D = transform.Find("HitBox").GetComponent<Collider2D>();
            
            // Runs once immediately and then every 2 seconds for as long as the object lives.
            InvokeRepeating(nameof(UpdateAttackId), 0, 2);
        }

        private void UpdateAttackId()
        {
            _hitId = AttackRegistry.GenerateAttackId(name);
        }

        private void FixedUpdate()
        {
            var amountOverlapped = HitBox.GetOverlappingFootFor(_collider2D, _results);
            for (var i = 0; i < amountOverlapped; i++)
            {
                // Every overlapping collider is expected to carry a Feet component with a combat
                // selector.
                var selector = _results[i].GetComponent<Scripts.Components.Feet>().combatSelector;
                // Skips just this victim, so feet later in the array are still checked this
                // step.
                if ((selector.IsPlayer && selector.IsHurtInAnyForm) || selector.IsHurtInTheAir)
                {
                    continue;
                }

                ApplyHitTo(_hitId, selector);
            }
        }

        private void ApplyHitTo(string hitId, Selector selector)
        {
            var position = _tr.position;
            var hitDescriptor = new HitDescriptor(
                hitId,
                damage,
                hitDirection == HitDirection.RIGHT ? 1 : -1,
                true,
                false,
                position,
                position,
                new Vector2(0.3f, 0.8f),
                HitDescriptor.Type.ELECTRICITY
            )
            {
                hitPauseTime = 0.5f
            };

            var result = selector.HitReceiver.Hit(hitDescriptor);
            // Failed hits skip the camera shake.
            if (!result.success)
            {
                return;
            }

            // Player hits use larger shake values than hits on other victims.
            if (selector.IsPlayer)
            {
                Feedback.ShakeCamera(50, 25, 0.5f);
            }
            else
            {
                Feedback.ShakeCamera(25, 18, 0.1f);
            }
        }

        public enum HitDirection
        {
            LEFT,
            RIGHT
        }
    }
}
