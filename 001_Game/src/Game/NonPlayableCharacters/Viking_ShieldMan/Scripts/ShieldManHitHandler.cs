/*
 * Wraps another hit handler so that blocked hits land on the shield instead of the character. Hits
 * that ignore the shield break it outright and go to the wrapped handler unchanged. Other hits are
 * checked with the wrapped handler's HitWouldAffect. If they pass, they are registered, play block
 * sound and effects, and wear the shield, and the wrapped OnHit is not called for them.
 */
using Game.Combat;
using Game.Combat.Common.Scripts;
using static Game.Combat.Selectors.Pools;
using Services.Audio;
using UnityEngine;

namespace Game.NonPlayableCharacters.Viking_ShieldMan.Scripts
{
    public class ShieldManHitHandler : IHitHandler
    {
        private readonly IHitHandler _baseHitHandler;
        private readonly Shield _shield;
        private readonly Selector _npcSelector;

        public ShieldManHitHandler(IHitHandler baseHitHandler, Shield shield, Selector npcSelector)
        {
            _baseHitHandler = baseHitHandler;
            _shield = shield;
            _npcSelector = npcSelector;
        }

        public void OnGrabThrown() => _baseHitHandler.OnGrabThrown();

        public HitResult OnHit(HitDescriptor hit)
        {
            var hitCanSkipShield = HitCanSkipShield(_shield, ref hit);
            if (hitCanSkipShield)
            {
                _shield.Break();
                return _baseHitHandler.OnHit(hit);
            }

            var hitWouldAffect = _baseHitHandler.HitWouldAffect(ref hit);
            // Hits the wrapped handler would ignore are rejected before registration, so they
            // neither play feedback nor wear the shield.
            if (!hitWouldAffect) return HitResult.False;
            
            // Registered with the wrapped handler even though it never applies this hit.
            _baseHitHandler.RegisterAttack(hit);
            OnShieldReceivedHit(ref hit);
            _shield.OnHit(ref hit);
            return HitResult.Hit;
        }

        /// <summary>
        /// Static so the combat FSM applies the same rule; damage must exceed 100, so a 100-damage
        /// hit is blocked while 101 goes through.
        /// </summary>
        public static bool HitCanSkipShield(Shield _shield, ref HitDescriptor hit) =>
            _shield.IsBroken || hit.IsExplosion || hit.IsElectric || hit.IsSpecial || hit.damage > 100;

        public void RegisterAttack(HitDescriptor hit) => _baseHitHandler.RegisterAttack(hit);

        public bool IsAttackInRegistry(HitDescriptor hit) => _baseHitHandler.IsAttackInRegistry(hit);

        public bool HitWouldAffect(ref HitDescriptor hit) => false;

        private void OnShieldReceivedHit(ref HitDescriptor hit)
        {
            AudioService.PlaySound("SFX_Vikings_ShieldMan_ShieldBlock");
            // Strong hits use the strong effect pool; both spawn at the hit point on the NPC's
            // ground height and facing.
            if (hit.isStrong)
                Effects.StrongHits.SpawnRandomAt(hit.hitPosition, _npcSelector.Position.y, _npcSelector.FacingDir);
            else
                Effects.Hits.SpawnRandomAt(hit.hitPosition, _npcSelector.Position.y, _npcSelector.FacingDir);
        }
    }
}
