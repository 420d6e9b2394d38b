/*
 * Answers combat overlap questions: which hurt boxes a hit box touches, which grounded feet are
 * inside a collider, and whether a collider, box or circle area holds a hittable enemy. Each query
 * casts or overlaps against a CombatLayers mask. It then keeps colliders that carry a HitReceiver
 * (or Feet component) and pass shared filters. Those filters skip the attacker's own receiver,
 * require an enemy team per TeamRelations, and require a world y within a tolerance of the
 * attacker's via MathUtil.AreYAligned.
 */
using Game.Common;
using Game.Scripts.Components;
using UnityEngine;

namespace Game.Combat.Common
{
    public static class HitBox
    {
        /// <summary>
        /// Default tolerance for the y-alignment checks below.
        /// </summary>
        public const float MAX_Y_ALLOWED_DIFFERENCE = 1f;
        
        public static int OverlappingHurtBoxesFor(BoxCollider2D hitBox, Selector selector, 
            RaycastHit2D[] results, CollisionOptions opts)
        {
            // A zero-direction cast acts as an overlap test at the box's world centre using its
            // unscaled size. At most results.Length hits come back.
            var hits = Physics2D.BoxCastNonAlloc(hitBox.bounds.center, 
                hitBox.size, 0, Vector2.zero, results, 100, CombatLayers.HURTBOX_MASK);

            var props = 0;
            
            for (var i = 0; i < hits; i++)
            {
                var receiver = results[i].collider.GetComponent<HitReceiver>();
                
                if (receiver == null) continue;
                if (!IsHitReceiverEnabledOrHitIsForced(receiver, opts.forcedHit)) continue;
                if(BelongsToTheSameCharacter(receiver.Transform, selector)) continue;
                if(!TeamRelations.AreEnemies(opts.attackerTeam, receiver.team)) continue;
                if (!MathUtil.AreYAligned(selector.Transform.position.y, receiver.Transform.position.y, opts.maxYDifference)) continue;
                
                // Passing hits are packed to the front of the caller's array and their count is
                // returned; entries past that count are stale. For example, if only the second and
                // fourth of four hits pass, they end up at indices 0 and 1 and the method returns
                // 2.
                results[props] = results[i];
                props++;
            }
            
            return props;
        }

        public static int GetOverlappingFootFor(Collider2D hitBox, Collider2D[] results)
        {
            // useTriggers lets trigger colliders be reported; without it they would be skipped.
            var contactFilter = new ContactFilter2D { useTriggers = true };
            contactFilter.SetLayerMask(CombatLayers.FEET_MASK);

            var collisions = hitBox.OverlapCollider(contactFilter, results);
            var props = 0;

            for (var i = 0; i < collisions; i++)
            {
                var collision = results[i];
                
                if (!collision.CompareTag(CombatLayers.Tags.FEET)
                    || !collision.TryGetComponent(typeof(Feet), out var component)) continue;
            
                var feet = (Feet) component;
                // Drops feet whose character is in the air or falling into a cliff, so only
                // grounded characters count.
                if (feet == null || feet.combatSelector == null || feet.combatSelector.IsInAir
                    || feet.combatSelector.IsFallingInCliff) continue;

                results[props] = results[i];
                props++;
            }

            return props;
        }

        public static HitReceiver GetCollidingHurtBox(Collider2D elementCollider, Transform triggerTr, float maxYDiff)
            => GetCollidingHurtBox(elementCollider, triggerTr.position.y, maxYDiff);
        
        public static HitReceiver GetCollidingHurtBox(Collider2D elementCollider, float triggererYPosition, float maxYDiff = MAX_Y_ALLOWED_DIFFERENCE)
        {
            // Compares against the layer index, not the mask, because gameObject.layer holds a
            // layer number.
            if (elementCollider.gameObject.layer != CombatLayers.HURT_BOX_MASK_INDEX) return null;
            var receiver = elementCollider.GetComponent<HitReceiver>();
            
            if (!receiver) return null;
            return !receiver || MathUtil.AreYAligned(receiver.Transform.position.y, triggererYPosition, maxYDiff) ? receiver : null;
        }

        public static bool IsOverlappingWith(this BoxCollider2D hitBox, BoxCollider2D hurtBox)
        {
            var offset = hitBox.offset;
            var hitBoxPosition = hitBox.transform.position;
            // Rects are built from the transform position plus the offset and the raw size, so
            // scale and rotation are ignored. AreOverlapping treats each rect's x and y as its
            // centre.
            var hitRect = new Rect(new Vector2(hitBoxPosition.x + offset.x, hitBoxPosition.y + offset.y), hitBox.size);
            
            offset = hurtBox.offset;
            var hurtBoxPosition = hurtBox.transform.position;
            var hurtRect = new Rect(new Vector2(hurtBoxPosition.x + offset.x, hurtBoxPosition.y + offset.y),
                hurtBox.size);
            return AreOverlapping(hitRect, hurtRect);
        }

        public static RaycastHit2D IsOverlappingWithAnEnemy(int layer, Selector triggererSelector, BoxCollider2D hitBox, 
            Team attackerTeam = Team.None, float maxYDiff = MAX_Y_ALLOWED_DIFFERENCE)
        {
            var offset = hitBox.offset;
            // Only the first collider returned on the mask is examined. If it is rejected, no
            // collision is reported even when another enemy overlaps.
            var result = Physics2D.BoxCast(hitBox.transform.position + new Vector3(offset.x, offset.y), 
                hitBox.size, 0, Vector2.zero, 10, layer);

            // NoCollision is a default RaycastHit2D with no collider, which converts to false, so
            // callers can test the result with if.
            if (!result) return NoCollision;
            var receiver = result.collider.GetComponent<HitReceiver>();
            
            if(!receiver || triggererSelector.HitReceiver == receiver) return NoCollision;
            
            if (!TeamRelations.AreEnemies(attackerTeam, receiver.team)) return NoCollision;

            return MathUtil.AreYAligned(triggererSelector.Position.y, receiver.Transform.position.y, maxYDiff) ? result : NoCollision;
        }

        public static HitReceiver DetectHurtBoxInRadius(Vector3 position, int layer, float radius, Team attackerTeam = Team.None, 
            Selector requester = null, bool onlyCharacters = true)
        {
            // Uses the shared 10-slot _hits buffer, so at most ten colliders are checked, and
            // returns the first that passes. The y check applies only when a requester is given.
            var hits = Physics2D.CircleCastNonAlloc(position, radius, Vector2.zero, _hits, 100, layer);
            if (hits == 0) return null;
            
            for (var i = 0; i < hits; i++)
            {
                var hit = _hits[i];
                
                var receiver = hit.collider.GetComponent<HitReceiver>();
                if(!receiver || onlyCharacters && !receiver.IsCharacter || requester?.HitReceiver == receiver) continue;
                if (requester != null && !MathUtil.AreYAligned(requester.Position.y, receiver.Transform.position.y, MAX_Y_ALLOWED_DIFFERENCE)) continue;
                if(!TeamRelations.AreEnemies(attackerTeam, receiver.team)) continue;
                
                return receiver;
            }

            return null;
        }

        private static bool IsHitReceiverEnabledOrHitIsForced(HitReceiver hitReceiver, bool hitIsForced)  
            => hitReceiver.IsEnabled | hitIsForced;

        private static bool BelongsToTheSameCharacter(Transform hitReceiverTr, Selector attackerSelector) 
                                /// Preventing to hit myself!
        {
            if (!attackerSelector.HitReceiver) return false;
            return hitReceiverTr == attackerSelector.HitReceiver.Transform;
        }

        private static bool AreOverlapping(Rect firstRect, Rect secondRect)
        {
            // Touching edges count as overlap because the tests use strict <. For example, a box
            // centred at x 0 with width 2 spans -1 to 1, and one centred at 3 with width 4 spans 1
            // to 5. 1 < 1 is false, so they overlap.
            if (firstRect.x + firstRect.width * 0.5f < secondRect.x - secondRect.width * 0.5f) return false;
            if (secondRect.x + secondRect.width * 0.5f < firstRect.x - firstRect.width * 0.5f) return false;
            if (firstRect.y + firstRect.height * 0.5f < secondRect.y - secondRect.height * 0.5f) return false;
            if (secondRect.y + secondRect.height * 0.5f < firstRect.y - firstRect.height * 0.5f) return false;
            return true;
        }

        private static readonly RaycastHit2D[] _hits = new RaycastHit2D[10];

        private static RaycastHit2D NoCollision => new RaycastHit2D();
        
        public static class TeamRelations
        {
            public static bool AreEnemies(Team attackerTeam, Team targetTeam)
            {
                // None on either side makes anything a target, and it is tested first. An attacker
                // of None therefore hits even a NotTargetable receiver, while any other team skips
                // NotTargetable receivers and its own team.
                if (targetTeam == Team.None  || attackerTeam == Team.None) return true;
                if (targetTeam == Team.NotTargetable) return false;
                return targetTeam != attackerTeam;
                
            }
        }
    }

    public struct CollisionOptions
    {
        public float maxYDifference;
        public Team attackerTeam;
        public bool forcedHit;

        public static CollisionOptions Default => new CollisionOptions
        {
            maxYDifference = HitBox.MAX_Y_ALLOWED_DIFFERENCE,
            attackerTeam = Team.None,
            forcedHit = false
        };
    }
}
