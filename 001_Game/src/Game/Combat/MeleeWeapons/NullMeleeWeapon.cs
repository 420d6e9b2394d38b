/*
 * Stands in for an absent weapon. Every query returns an empty or zero value, IsPresent is false
 * and every action does nothing, so callers can hold a weapon reference without null checks.
 */
using UnityEngine;

namespace Game.Combat.MeleeWeapons
{
    public class NullMeleeWeapon : IMeleeWeapon
    {
        public string Id => string.Empty;
        public BoxCollider2D hitBox => null;
        public BoxCollider2D throwHitBox => null;
        public BoxCollider2D airAttackHitBox => null;
        public bool IsPresent => false;
        public int Damage => 0;
        public int ThrowDamage => 0;
        public Vector2 AttackForce => Vector2.zero;

        public bool IsBroken => false;

        /// <summary>
        /// Still reads ownerSelector, so it needs a real selector. It returns a no-damage
        /// descriptor facing the owner's way.
        /// </summary>
        public HitDescriptor GetHitDescriptorFor(Selector ownerSelector) => HitDescriptor.NoDamage(ownerSelector.FacingDir, ownerSelector.Transform);
        public void OnIdle(Vector3 anchorPoint) {}
        /// <summary>
        /// Always returns false, so this object can never be picked.
        /// </summary>
        public bool OnPicked(Selector selector) { return false; }
        public void OnHitSomething(IMeleeWeapon.HitReceiverType hitReceiverType, bool targetBeatenAfterHit, int decreaseDurability) {}
        public void SetOffset(Vector3 offset) {}
        public void AttachTo(Transform newParent, Selector selector) {}
        public void Detach() {}
        public void OnWalking(Vector3 anchorPoint) {}
        public void Hide() {}
        public void OnAttack(Vector3 anchorPoint, MeleeWeapon.AttackPart attackPart, int frame) {}
        public void OnAirAttack(Vector3 anchorPoint, MeleeWeapon.AttackPart attackPart, int frame) {}
        public void OnThrow(Vector3 anchorPoint, MeleeWeapon.ThrowPhase throwPhase, bool release, int frame) {}
        public void OnHit() {}
        public void OnEvade(Vector3 anchorPoint) {}
    }
}
