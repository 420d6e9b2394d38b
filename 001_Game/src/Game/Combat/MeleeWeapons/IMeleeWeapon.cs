/*
 * The contract for a weapon a fighter holds: the holder reports each pose (idle, walking, attack,
 * air attack, throw, evade) with an anchor point and, for animated poses, a frame, and reports
 * what each hit landed on so the weapon can wear out; picking, attaching and detaching move it
 * between holders.
 */
using UnityEngine;

namespace Game.Combat.MeleeWeapons
{
    /// <summary>
    /// The weapon a fighter holds: it follows the holder's poses, hits and wears out.
    /// </summary>
    public interface IMeleeWeapon
    {
        /// <summary>
        /// What a weapon hit landed on.
        /// </summary>
        public enum HitReceiverType
        {
            Enemy
        }

        BoxCollider2D hitBox { get; }
        BoxCollider2D airAttackHitBox { get; }
        bool IsPresent { get; }
        bool IsBroken { get; }

        HitDescriptor GetHitDescriptorFor(Selector ownerSelector);
        void OnIdle(Vector3 anchorPoint);
        bool OnPicked(Selector selector);
        /// <summary>
        /// Thrown calls this after its throw hit box strikes an enemy, passing the hit's
        /// deathAfterHit and leaving durabilityDecrease at its default of 1.
        /// </summary>
        void OnHitSomething(HitReceiverType hitReceiverType, bool targetBeatenAfterHit = false, int durabilityDecrease = 1);
        void SetOffset(Vector3 offset);
        void AttachTo(Transform newParent, Selector selector);
        void Detach();
        void OnWalking(Vector3 anchorPoint);
        void Hide();
        void OnAttack(Vector3 anchorPoint, MeleeWeapon.AttackPart attackPart, int frame);
        void OnAirAttack(Vector3 anchorPoint, MeleeWeapon.AttackPart attackPart, int frame);
        void OnThrow(Vector3 anchorPoint, MeleeWeapon.ThrowPhase throwPhase, bool release, int frame);
        void OnEvade(Vector3 anchorPoint);
    }
}
