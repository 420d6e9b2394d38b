/*
 * Combat state machine for the tank enemy. Initialize creates its Brain, wraps the animator and
 * hit handler in an ArmoredBehaviour with armored and normal sprite collections, picks hit sounds
 * from the armor state, and injects the brain and seeker through the hierarchy. Hits and throws
 * pass through the armor before the base handling, and a release from a grab is handed to the
 * brain.
 */
using Pathfinding;
using UnityEngine;
using AK.Wwise;
using Game.Combat.Common.Extensions.StateMachineMB;
using Game.Scripts.Components.SpriteAnimations;
using Game.Scripts.Components;
using Game.NonPlayableCharacters.Scripts.Combat;
using NonPlayableCharacters.Combat;
using ElreZo.StateMachine;

using EnemyType = NonPlayableCharacters.Combat.NpcCombatFSM.EnemyType;
using Type = AK.Wwise.Event;
using Assets.Game.NonPlayableCharacters.Scripts.Combat;

namespace Game.Combat.Enemy.Tank
{
    public class TankEnemy : NpcCombatFSM
    {
        public AnimationsCollection normalTankBaseAnimationCollection;
        public AnimationsCollection armoredTankAnimationCollection;

        public Type normalOnHitSoundEvent;
        public Type normalGrabbedHitSound;
        public Type armoredOnHitSoundEvent;

        public const float MOVEMENT_SPEED_NORMAL = 5f;
        public const float MOVEMENT_SPEED_SLOW = 3f;
        /// <summary>
        /// Same value as the 12 that Charge uses as its movement speed.
        /// </summary>
        public const float MOVEMENT_SPEED_CHARGE = 12f;
        public const float DISTANCE_TO_CONSIDER_TARGET_NEAR = 2f;

        private ArmoredBehaviour _armoredBehaviour;

        public override void Initialize(IState parent, Transform objectTr)
        {
            base.Initialize(parent, objectTr);

            Seeker seeker = GetComponentInParent<Seeker>();

            TargetDetector targetDetector = GetComponentInChildren<TargetDetector>();
            _brain = new Brain(this, targetDetector, _selector);
            
            // Must exist before AdjustHitSounds reads its armored flag.
            _armoredBehaviour = new ArmoredBehaviour(_selector, (SpriteClipAnimator)_clipAnimator, _hitHandler, enemyType, armoredTankAnimationCollection, normalTankBaseAnimationCollection);

            AdjustHitSounds();

            _armoredBehaviour.ResetSpriteCollection();

            ComponentInjector.ConfigureHierarchy(this, _brain, seeker);
        }

        public override void Resurrect()
        {
            base.Resurrect();

            // Sounds are recomputed from the armor flag, because breaking the armor switched them
            // to the normal set.
            AdjustHitSounds();
        }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);

            _armoredBehaviour.ResetSpriteCollection();
        }

        public override void OnRelease()
        {
            // Only a release from Grabbed reaches the brain, which then starts a static attack.
            if (currentStateName != "Grabbed")
                return;

            _brain.OnBeReleased();
        }

        public override void OnGrabThrow(HitDescriptor thrownDescriptor)
        {
            _armoredBehaviour.OnGrabThrow(ref thrownDescriptor);

            base.OnGrabThrow(thrownDescriptor);
        }

        public override HitResult OnHit(HitDescriptor hit)
        {
            // NoHit returns HitResult.False without any base reaction. While still armored, a
            // landed hit adds a 0.1-second flash before the base handling.
            ArmoredBehaviour.Result result = _armoredBehaviour.OnHit(ref hit);
            
            switch (result)
            {
                case ArmoredBehaviour.Result.NoHit:             return HitResult.False;
                case ArmoredBehaviour.Result.Unarmored:
                case ArmoredBehaviour.Result.Hit:
                    if (_armoredBehaviour.IsArmoredEnemy)
                        _flashHandler.Flash(.1f);

                    return base.OnHit(hit);

                case ArmoredBehaviour.Result.BreaksTheArmor:
                    // Once the armor breaks, the normal sounds stay in use until Resurrect
                    // recomputes them.
                    SetNormalHitSounds();

                    _flashHandler.Flash(.1f);

                    return base.OnHit(hit);
            }

            return base.OnHit(hit);
        }

        private void AdjustHitSounds()
        {
            // While armored, the armored event serves both the hit sound and the grabbed-hit
            // sound.
            onGrabbedHitSound.soundAssetEvent = _armoredBehaviour.IsArmoredEnemy ? armoredOnHitSoundEvent : normalGrabbedHitSound;
            onHitSound.soundAssetEvent = _armoredBehaviour.IsArmoredEnemy ? armoredOnHitSoundEvent : normalOnHitSoundEvent;
        }

        private void SetNormalHitSounds()
        {
            onGrabbedHitSound.soundAssetEvent = normalGrabbedHitSound;
            onHitSound.soundAssetEvent = normalOnHitSoundEvent;
        }
    }
}
