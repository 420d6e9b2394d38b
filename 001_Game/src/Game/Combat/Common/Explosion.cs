/*
 * Deals explosion damage to the hurt boxes overlapping a box at a position, skipping the requester
 * and colliders without a HitReceiver. It then shakes the camera and can play a sound, near if the
 * player was among them and far otherwise. A receiver whose hit succeeds has its selector paused
 * for half a second. The return value counts the receivers struck, and that many leading entries
 * of the shared static buffer hold their hits until the next call.
 */
using UnityEngine;

namespace Game.Combat.Common
{
    public static class Explosion
    {
        private static readonly RaycastHit2D[] Hits = new RaycastHit2D[20];
        
        public static int Cast(string attackName, Vector2 position, Vector2 size, int damage, HitReceiver requester = null, 
            float shakeForce = 10, bool withSound = true)
        {
            var attackId = AttackRegistry.GenerateAttackId(attackName);
            var desc = new HitDescriptor(attackId, damage, direction: 1, isStrong: true, isGore: false,
                attackerPosition: position, hitPosition: position, attackForce: new Vector2(.5f, .5f), type: HitDescriptor.Type.EXPLOSION);
            int hitAmount = Physics2D.BoxCastNonAlloc(position, size, 0, Vector2.zero, Hits, 100f, CombatLayers.HURTBOX_MASK);
            var newLength = 0;
            bool someHitIsPlayer = false;
            for (int i = 0; i < hitAmount; i++)
            {
                var hitReceiver = Hits[i].collider.GetComponent<HitReceiver>();
                if (!hitReceiver || hitReceiver == requester)
                    continue;
                
                // Kept hits are compacted to the front of the buffer. Since newLength never
                // exceeds i, no unread entry is overwritten.
                Hits[newLength] = Hits[i];
                newLength++;
                var hit = Hits[i];
                desc.hitPosition = hit.point;
                desc.direction = (int)Mathf.Sign(hit.point.x - position.x);
               
                
                if(hitReceiver.Transform.GetInstanceID() == SelectorsManager.Player.transform.GetInstanceID())
                    someHitIsPlayer = true;
                if(hitReceiver.Hit(desc).success)
                    hitReceiver.Selector?.PerformPause(.5f);
            }
            
            Feedback.ShakeCamera(shakeForce, 10, .1f, 1);
            
            if(withSound)
                Services.Audio.AudioService.PlaySound(someHitIsPlayer ? "SFX_CarExplosion_Close" : "SFX_CarExplosion_Far");
            
            return newLength;
        }
    }
}
