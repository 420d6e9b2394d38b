/*
 * Decides how a character reacts to an incoming hit. OnHit drops hits while the state machine is
 * inactive or whose id was already seen, records the id, and branches on invulnerability and hit
 * type. It applies damage through Character.Damage and moves the state machine into one of the
 * hurt states named by HurtStatesDefinition, handing each state a DataBundle. Two pieces of state
 * carry across hits: the registry of attack ids, and a count of consecutive wall hits that only
 * ordinary hits and OnGrabThrown reset.
 */
using System;
using System.Collections;
using Services.Audio;
using static Game.Combat.Selectors.Pools;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.Combat.Common.Scripts
{
    /// <summary>
    /// Each name is used as a state on the owning state machine. The grabbed name is also used as a
    /// child path under States/.
    /// </summary>
    public struct HurtStatesDefinition
    {
        public readonly string throughAir;
        public readonly string hurt;
        public readonly string dead;
        public readonly string grabbed;
        public readonly string grabbedHurt;
        public readonly string electrocutedHurt;
        public readonly string fireHurt;

        public HurtStatesDefinition(
            string throughAir,
            string hurt,
            string dead,
            string grabbed,
            string grabbedHurt,
            string electrocutedHurt,
            string fireHurt)
        {
            this.throughAir = throughAir;
            this.hurt = hurt;
            this.dead = dead;
            this.grabbed = grabbed;
            this.grabbedHurt = grabbedHurt;
            this.electrocutedHurt = electrocutedHurt;
            this.fireHurt = fireHurt;
        }
    }

    public class HitHandler : IHitHandler
    {
        private readonly StateMachineMB _stateMachineMb;
        private readonly Selector _selector;
        private readonly AttackRegistry _attackRegistry;
        private readonly HurtStatesDefinition _statesDefinition;

        /// <summary>
        /// The second wall hit in a row is ignored, because MaxConsecutiveWallHits is 1.
        /// </summary>
        private int _wallHitsInARow;
        private const int MaxConsecutiveWallHits = 1;


        public HitHandler(
            StateMachineMB stateMachineMb,
            Selector selector,
            HurtStatesDefinition statesDefinition)
        {
            _stateMachineMb = stateMachineMb;
            _selector = selector;
            _attackRegistry = new AttackRegistry();
            _statesDefinition = statesDefinition;
        }

        public void OnGrabThrown()
        {
            _wallHitsInARow = 0;
        }

        public HitResult OnHit(HitDescriptor hit)
        {
            // The id is recorded before any branch. A hit that is later ignored, such as a
            // repeated wall hit, still blocks every other hit that reuses that id.
            if (!HitWouldAffect(ref hit)) return HitResult.False;
            RegisterAttack(hit);
            if (_selector.IsInvulnerable()) return HitWhenInvulnerable(ref hit);
            if (hit.type == HitDescriptor.Type.EFFECT) return HitFromEffect(ref hit);
            if (hit.type == HitDescriptor.Type.ELECTRICITY) return ElectricHit(ref hit);
            if (hit.type == HitDescriptor.Type.FIRE) return FireHit(ref hit);
            if (hit.type == HitDescriptor.Type.WALL)
            {
                _wallHitsInARow++;
                // Example: the first wall hit raises the counter to 1 and is applied. A second one
                // before any reset raises it to 2 and returns HitResult.False without damage.
                if (_wallHitsInARow > MaxConsecutiveWallHits)
                {
                    return HitResult.False;
                }
                return WallHit(ref hit);
            }

            _wallHitsInARow = 0;
            SpawnHitEffect(ref hit, -_selector.FacingDir);
            // Sampled before damage, so the final result reports Death only for the hit that
            // kills, not for later hits on a dead character.
            var wasAlreadyDead = CharacterIsDead;
            var hitResult = _selector.Character.Damage(hit.damage) == 0 ?
                HitResult.Death :
                HitResult.Hit;

            // Grabbed and grounded characters are launched by a strong or killing hit. Airborne
            // ones are launched only by a strong hit, so a killing light hit in the air takes the
            // normal hurt path.
            if (_selector.IsGrabbed)
            {
                if (hit.isStrong || hitResult.deathAfterHit)
                {
                    ThrowTroughAir(hit);
                }
                else
                {
                    OnNormalHit(hit);
                }
            }
            else if (!_selector.IsInAir)
            {
                if (hit.isStrong || hitResult.deathAfterHit)
                {
                    ThrowTroughAir(hit);
                }
                else
                {
                    OnNormalHit(hit);
                }
            }
            else if (hit.isStrong)
            {
                ThrowTroughAir(hit);
            }
            else
            {
                OnNormalHit(hit);
            }

            return (!wasAlreadyDead && hitResult.deathAfterHit) ?
                HitResult.Death :
                HitResult.Hit;
        }

        public bool HitWouldAffect(ref HitDescriptor hit)
        {
            // Only reads the registry and does not record the id, so a caller that just probes
            // does not use up the attack.
            return _stateMachineMb.Active && !_attackRegistry.AttackIsInRegistry(hit.id);
        }

        public void RegisterAttack(HitDescriptor hit)
        {
            _attackRegistry.RegisterAttack(hit.id);
        }

        public bool IsAttackInRegistry(HitDescriptor hit)
        {
            return _attackRegistry.AttackIsInRegistry(hit.id);
        }

        private HitResult HitWhenInvulnerable(ref HitDescriptor hit)
        {
            // Damage is still applied while invulnerable. The character flashes and may pause, and
            // is launched only when this hit kills, with invulnerability cleared first.
            bool wasAlreadyDead = CharacterIsDead;
            var hitResult = _selector.Character.Damage(hit.damage) == 0 ?
                HitResult.Death :
                HitResult.Hit;
            _stateMachineMb.StartCoroutine(ShowInvulnerableEffect());
            if (hit.hitPauseTime > 0)
            {
                _selector.PerformPause(hit.hitPauseTime, null);
            }

            SpawnHitEffect(ref hit, -_selector.FacingDir);
            if (!wasAlreadyDead && hitResult.deathAfterHit)
            {
                _selector.SetInvulnerable(false);
                ThrowTroughAir(hit);
            }

            return hitResult;
        }

        private HitResult HitFromEffect(ref HitDescriptor hit)
        {
            var wasAlreadyDead = CharacterIsDead;
            var hitResult = _selector.Character.Damage(hit.damage) == 0 ?
                HitResult.Death :
                HitResult.Hit;

            if (!wasAlreadyDead && hitResult.deathAfterHit)
            {
                ThrowTroughAir(hit);
            }

            return hitResult;
        }

        /// <summary>
        /// Electric and fire hits enter their hurt state whatever the damage outcome, including
        /// death. They play their sound only when the result reports success.
        /// </summary>
        private HitResult ElectricHit(ref HitDescriptor hit)
        {
            var hitResult = _selector.Character.Damage(hit.damage) == 0 ?
                HitResult.Death :
                HitResult.Hit;
            var bundle = CreateHitBundle(hit);

            _stateMachineMb.SetCurrentState(_statesDefinition.electrocutedHurt, bundle);

            if (hitResult.success) AudioService.PlaySound("SFX_Character_Electrocute");

            return hitResult;
        }

        private HitResult FireHit(ref HitDescriptor hit)
        {
            var hitResult = _selector.Character.Damage(hit.damage) == 0 ?
                HitResult.Death :
                HitResult.Hit;
            var bundle = CreateHitBundle(hit);

            _stateMachineMb.SetCurrentState(_statesDefinition.fireHurt, bundle);

            if (hitResult.success) AudioService.PlaySound("SFX_BW_Rotte_Fire_Impact");

            return hitResult;
        }

        private HitResult WallHit(ref HitDescriptor hit)
        {
            var hitResult = _selector.Character.Damage(hit.damage) == 0 ?
                HitResult.Death :
                HitResult.Hit;

            // Captured for the pause callback, which flips this selector's facing.
            Selector selector = _selector;
            _selector.PerformPause(
                0.3f,
                () =>
                {
                    selector.FlipFacingDir();
                });
            // Reverses and halves horizontal speed, so 6 becomes -3, and adds 5 to the current
            // vertical speed.
            _selector.PhysicBody.FlipHorizontalForce(0.5f);
            _selector.PhysicBody.UpdateVerticalForce(_selector.PhysicBody.CurrentSpeed.y + 5);
            var posOffset = _selector.spriteTr.position + new Vector3(0, 2);
            Effects.Hits.SpawnRandomAt(posOffset, _selector.Position.y, _selector.FacingDir);
            Game.Combat.Feedback.ShakeCamera(1, 10, 0.1f, 0.5f);
            AudioService.PlaySound("SFX_Punch");

            return hitResult;
        }

        public void ThrowTroughAir(HitDescriptor hit)
        {
            Vector2 attackForce = hit.attackForce;
            // Enforces a minimum launch: each axis keeps its sign but is at least 0.1 horizontally
            // and 0.3 vertically. Example: (0.05, -0.1) becomes (0.1, -0.3). Mathf.Sign of 0 is 1,
            // so (0, 0) becomes (0.1, 0.3).
            attackForce.x = Math.Max(Mathf.Abs(attackForce.x), 0.1f) * Mathf.Sign(attackForce.x);
            attackForce.y = Math.Max(Mathf.Abs(attackForce.y), 0.3f) * Mathf.Sign(attackForce.y);
            hit.attackForce = attackForce;
            var bundle = CreateHitBundle(hit);
            _stateMachineMb.SetCurrentState(_statesDefinition.throughAir, bundle, true);
        }

        private void OnNormalHit(HitDescriptor hit)
        {
            // A character already in the grabbed state is hurt inside the grab's nested state
            // machine, so the top-level state stays grabbed.
            if (_stateMachineMb.currentStateName == _statesDefinition.grabbed)
            {
                GrabbedHurt(hit);
            }
            else
            {
                Hurt(hit);
            }
        }

        /// <summary>
        /// Shared payload for the launch, electrocuted and fire states. Those states read it back,
        /// so the kinds and order of the values put here must match what they read.
        /// </summary>
        private static DataBundle CreateHitBundle(HitDescriptor hit)
        {
            var bundle = new DataBundle();
            bundle = bundle.PutInt(hit.damage);
            bundle = bundle.PutFloat(hit.direction);
            bundle = bundle.PutFloat2(hit.hitPauseTime);
            bundle = bundle.PutVector3(hit.attackForce);
            bundle = bundle.PutObject(hit.selector);
            return bundle;
        }

        private void GrabbedHurt(HitDescriptor hit)
        {
            // The state machine's object needs a child at States/<grabbed name> with its own
            // StateMachineMB. If Find returns null, the GetComponent call throws.
            var stateName = "States/" + _statesDefinition.grabbed;
            var grabBundle = new DataBundle().PutInt(hit.damage)
                .PutFloat(hit.direction)
                .PutVector3(hit.attackerPosition);
            _stateMachineMb.transform.Find(stateName).GetComponent<StateMachineMB>()
                .SetCurrentState(_statesDefinition.grabbedHurt, grabBundle, true);
        }

        private void Hurt(HitDescriptor hit)
        {
            var bundle = new DataBundle().PutInt(hit.damage)
                .PutFloat(hit.direction)
                .PutVector3(hit.pixelsDisplacement)
                .PutObject(_selector);
            _stateMachineMb.SetCurrentState(_statesDefinition.hurt, bundle, true);
        }

        private System.Collections.IEnumerator ShowInvulnerableEffect()
        {
            // Flashes the sprite white at half strength for 0.1 seconds, then clears the flash.
            var flash = new FlashHandler(_selector.SpriteRenderer, Color.white);
            flash.ManualFlash(0.5f, Color.white);
            yield return new WaitForSeconds(0.1f);
            flash.ManualFlash(0f, Color.white);
        }

        private void SpawnHitEffect(ref HitDescriptor hit, int facingDir)
        {
            // Effects are placed at the lower of the victim's and attacker's heights. Gore takes
            // priority over strong, and strong over the plain hit effect.
            var effectHeight = Mathf.Min(_selector.Position.y, hit.attackerPosition.y);
            if (hit.isGore)
            {
                Effects.BloodyHits.SpawnRandomAt(hit.hitPosition, effectHeight, facingDir);
            }
            else if (hit.isStrong)
            {
                Effects.StrongHits.SpawnRandomAt(hit.hitPosition, effectHeight, facingDir);
            }
            else
            {
                Effects.Hits.SpawnRandomAt(hit.hitPosition, effectHeight, facingDir);
            }
        }

        private bool CharacterIsDead => _selector.Character.IsDead;
    }
}
