/*
 * Combat state machine for a tutorial droid: it names its child states, passes its dependencies
 * down to them and turns incoming hits into damage. Each hit is counted once by its id, spawns a
 * hit effect, damages the character and moves the machine to Hurt or Dead. On entry it turns on
 * hit reception and starts in SeekingTarget.
 */
using Game.Combat;
using Game.Combat.Common;
using Game.Combat.Common.Extensions.StateMachineMB;
using Game.Common.Shaders;
using static Game.Common.Shaders.Hologram;
using Game.Events;
using Game.NonPlayableCharacters.Scripts.Combat;
using Game.Scripts.Components.ClipAnimators;
using NonPlayableCharacters.Combat;
using Outriders.Events;
using ElreZo.StateMachine;
using UnityEngine;
using SpriteAnimator = Game.Scripts.Components.SpriteAnimations.SpriteAnimator;

namespace NonPlayableCharacters.TutorialDroids.States
{
    public class Droid1Combat : NpcCombatFSM,
        IConfigurable<IClipAnimator>,
        IConfigurable<GameCharacter>,
        IConfigurable<INpcCombatBrain>
    {
        private readonly AttackRegistry _attackRegistry = new AttackRegistry();

        /// <summary>
        /// These names must match the child states; Appearing and Droid1Mind switch states using
        /// these strings.
        /// </summary>
        public new static class States
        {
            public const string APPEARING = "Appearing";
            public const string IDLE = "Idle";
            public const string SEEKING_TARGET = "SeekingTarget";
            public const string FOLLOWING_TARGET = "FollowingTarget";
            public const string KEEP_DISTANCE = "KeepDistance";
            public const string HURT = "Hurt";
            public const string DEAD = "Dead";
            public const string PREPARE_ATTACK = "PrepareAttack";
            public const string ATTACKING = "Attacking";
        }

        public void Configure(IClipAnimator dependency)
        {
            // Passes the animator down to the child states, which look up their clips from it.
            this.ConfigureHierarchy(dependency);
        }

        public void Configure(GameCharacter character)
        {
            // The character is stored here as well as passed down, because OnHit damages it and
            // reads its IsDead flag.
            _character = character;
            this.ConfigureHierarchy(character);
        }

        public void Configure(INpcCombatBrain dependency)
        {
            this.ConfigureHierarchy(dependency);
        }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            _selector.HitReceiver.Enable();
            SetCurrentState(States.SEEKING_TARGET, DataBundle.Create(), true);
        }

        public override void PerformExit()
        {
            base.PerformExit();
            // Leaves no child state active after exit, so re-entering always starts fresh from
            // SeekingTarget.
            UnsetCurrentState();
        }

        public override HitResult OnHit(HitDescriptor hit)
        {
            // Rejects hits while inactive or dead, and any hit whose id is already registered, so
            // one attack damages the droid only once however many times it connects.
            if (!Active || IsDead || _attackRegistry.AttackIsInRegistry(hit.id))
            {
                return HitResult.False;
            }

            _attackRegistry.RegisterAttack(hit.id);
            // The effect faces opposite to the droid's facing direction.
            SpawnHitEffect(hit.hitPosition, -_selector.FacingDir, hit.isStrong);
            _character.Damage(hit.damage);
            
            // Read after Damage, so a hit that drops the character to dead sends the machine to
            // Dead and returns Death instead of Hit.
            var isDead = _character.IsDead;
            var state = isDead ? States.DEAD : States.HURT;
            // The state being entered receives the hit direction, damage, pixel displacement and
            // selector in this bundle.
            var bundle = DataBundle.Create()
                .PutFloat(hit.direction)
                .PutInt(hit.damage)
                .PutVector3(hit.pixelsDisplacement)
                .PutObject(_selector);
            
            SetCurrentState(state, bundle);
            return isDead ? HitResult.Death : HitResult.Hit;
        }

        private void SpawnHitEffect(Vector3 hitPos, int facingDir, bool isStrong)
        {
            if (isStrong)
            {
                // Strong hits use their own effect pool; both pools get the droid's vertical
                // position along with the hit position.
                Game.Combat.Selectors.Pools.Effects.StrongHits.SpawnRandomAt(hitPos, _selector.Position.y, facingDir);
            }
            else
            {
                Game.Combat.Selectors.Pools.Effects.Hits.SpawnRandomAt(hitPos, _selector.Position.y, facingDir);
            }
        }
    }
}
