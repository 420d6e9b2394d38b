/*
 * Wraps a base hit handler and changes how the boss takes hits based on the combat FSM's current
 * state name. During IncreaseFury, and for bullets, a hit is only registered and reported as
 * landed, with no damage. In CradleDwarf and InGround the boss is pushed a few pixels, a hit
 * effect spawns and damage is applied directly; a killing hit throws the boss through the air. In
 * other states a weak hit while moving or hurt may make the boss invulnerable, and the remaining
 * hits go to the base handler.
 */
using Game.Combat;
using Game.Combat.Common;
using Game.Combat.Common.Scripts;
using static Game.Combat.Selectors.Pools;
using Game.Common.Helpers;
using Game.Scripts.Components.ClipAnimators;
using UnityEngine;

namespace Game.NonPlayableCharacters.VikingBoss.Scripts {
    public class VikingBossHitHandler : IHitHandler {
        /// <summary>
        /// Public and not set by the constructor; it must be assigned before any hit reaches the
        /// fury check below.
        /// </summary>
        public Brain brain;

        private readonly IHitHandler _baseHitHandler;
        private readonly Selector _npcSelector;
        private readonly IClipAnimator _clipAnimator;
        private readonly VikingBossCombatFsm _fsm;

        public VikingBossHitHandler(
            IHitHandler baseHitHandler,
            IClipAnimator clipAnimator,
            Selector npcSelector,
            VikingBossCombatFsm fsm
        ) {
            _baseHitHandler = baseHitHandler;
            _npcSelector = npcSelector;
            _clipAnimator = clipAnimator;
            _fsm = fsm;
        }

        public void OnGrabThrown() { }

        public HitResult OnHit(HitDescriptor hit) {
            // Hits the base handler would not be affected by are rejected before any
            // state-specific handling.
            if (!_baseHitHandler.HitWouldAffect(ref hit)) {
                return HitResult.False;
            }

            if (_fsm.currentStateName == "IncreaseFury") {
                OnHitWhileFury(ref hit);
                return HitResult.Hit;
            }

            if (_fsm.currentStateName == "CradleDwarf") {
                return OnHitWhileCradlingDwarf(hit);
            }

            if (_fsm.currentStateName == "InGround") {
                return OnHitWhileInGround(hit);
            }

            // diff is the roll threshold. With fury above 0, a roll of 0.8 or more (about one in
            // five) grants invulnerability; otherwise it takes 0.9 or more (about one in ten). The
            // hit itself still continues below.
            var diff = brain.CurrentFuryLevel > 0 ? 0.8f : 0.9f;
            if (!hit.isStrong && (brain.InMovementState() || _fsm.currentStateName == "Hurt")) {
                if (Random.Range(0.0f, 1.0f) >= diff) {
                    brain.OnBecameInvulnerableWhenAttacked();
                    _npcSelector.SetInvulnerable(true);
                }
            }

            // Bullets are registered but never reach the base handler, so they deal no damage
            // here.
            if (hit.type == HitDescriptor.Type.BULLET) {
                OnHitWithABullet(ref hit);
                return HitResult.Hit;
            }

            return _baseHitHandler.OnHit(hit);
        }

        public void RegisterAttack(HitDescriptor hit) {
            _baseHitHandler.RegisterAttack(hit);
        }

        public bool IsAttackInRegistry(HitDescriptor hit) {
            return _baseHitHandler.IsAttackInRegistry(hit);
        }

        public bool HitWouldAffect(ref HitDescriptor hit) {
            return _baseHitHandler.HitWouldAffect(ref hit);
        }

        private void OnHitWithABullet(ref HitDescriptor hit) {
            RegisterAttack(hit);
        }

        private void OnHitWhileFury(ref HitDescriptor hit) {
            RegisterAttack(hit);
        }

        private HitResult OnHitWhileCradlingDwarf(HitDescriptor hit) {
            var npcPos = _npcSelector.Position;

            // The pushback in pixels is the hit's x displacement truncated to an int, plus 2 for a
            // strong hit. A strong hit with a displacement of 3.7 gives 5 pixels, applied along
            // the sign of hit.direction.
            var hitDirection = (int) hit.pixelsDisplacement.x;
            if (hit.isStrong) {
                hitDirection += 2;
            }

            var offset = PixelSize.InUnityUnits(hitDirection);
            var desiredPosition = npcPos + new Vector3(offset * Mathf.Sign(hit.direction), 0);
            _npcSelector.Translate(desiredPosition);

            var hitPosition = hit.hitPosition;
            // The effect appears at a random point within 1 unit of the hit position on each axis.
            var randomPosition = new Vector2(
                Random.Range(hitPosition.x - 1, hitPosition.x + 1),
                Random.Range(hitPosition.y - 1, hitPosition.y + 1)
            );
            Effects.Hits.SpawnRandomAt(randomPosition, npcPos.y, _npcSelector.FacingDir);

            RegisterAttack(hit);
            return ApplyHitDamageWhenInGround(ref hit);
        }

        private HitResult OnHitWhileInGround(HitDescriptor hit) {
            var npcPos = _npcSelector.Position;

            var hitDirection = (int) hit.pixelsDisplacement.x;
            if (hit.isStrong) {
                hitDirection += 2;
            }

            var offset = PixelSize.InUnityUnits(hitDirection);
            var desiredPosition = npcPos + new Vector3(offset * Mathf.Sign(hit.direction), 0);
            _npcSelector.Translate(desiredPosition);
            // The hurt clip restarts on each hit while the boss lies in the ground.
            _clipAnimator.PlayAnimation("InTheGround_Hurt", 0, -1, true);

            var hitPosition = hit.hitPosition;
            var randomPosition = new Vector2(
                Random.Range(hitPosition.x - 1, hitPosition.x + 1),
                Random.Range(hitPosition.y - 1, hitPosition.y + 1)
            );
            Effects.Hits.SpawnRandomAt(randomPosition, npcPos.y, _npcSelector.FacingDir);

            _baseHitHandler.RegisterAttack(hit);
            return ApplyHitDamageWhenInGround(ref hit);
        }

        /// <summary>
        /// Shared by both ground states. A hit on an already dead boss returns False, one it
        /// survives returns Hit, and a killing one throws the boss through the air and returns
        /// Death. The throw needs the base handler to be a HitHandler.
        /// </summary>
        private HitResult ApplyHitDamageWhenInGround(ref HitDescriptor hit) {
            if (_npcSelector.Character.IsDead) {
                return HitResult.False;
            }

            _npcSelector.Character.Damage(hit.damage);

            if (!_npcSelector.Character.IsDead) {
                return HitResult.Hit;
            }

            ((HitHandler) _baseHitHandler).ThrowTroughAir(hit);
            return HitResult.Death;
        }
    }
}
