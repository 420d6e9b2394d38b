/*
 * Combat state machine for a shooter enemy that picks a decision brain by mode and layers armor
 * handling onto hits and throws. Initialize builds either the normal Brain or a TurretBrain, wraps
 * the base animator and hit handler in an ArmoredBehaviour, picks hit sounds from the armor state
 * and injects the brain and helpers through the hierarchy. Each frame the brain updates after the
 * base state machine. SetTurretMode and ChangeBrainToNormalOne swap brains while carrying the
 * current target over. Incoming hits pass through the armor first, which can cancel them or switch
 * the sounds once the armor breaks.
 */
using ElreZo.StateMachine;
using UnityEngine;
using Assets.Game.NonPlayableCharacters.Scripts.Combat;
using Game.Scripts.Components.SpriteAnimations;
using Game.NonPlayableCharacters.Scripts.Combat;
using Game.NonPlayableCharacters.BW_Shooter.Combat.Scripts;
using AK.Wwise;
using Game.Combat.Common.Extensions.StateMachineMB;
using NonPlayableCharacters;
using NonPlayableCharacters.Combat;
using Game.Scripts.Components;
using Pathfinding;
using UnityEngine.Serialization;
using EnemyType = NonPlayableCharacters.Combat.NpcCombatFSM.EnemyType;
using Type = AK.Wwise.Event;

namespace Game.Combat.Enemy.Shooter
{
    public class ShooterEnemy : NpcCombatFSM
    {
        /// <summary>
        /// Picks the brain built in Initialize: Normal gets Brain, and Turret or any other value
        /// gets a TurretBrain.
        /// </summary>
        public Mode mode;

        public AnimationsCollection armorAnimationsCollection;
        /// <summary>
        /// Created in Initialize and used by PerformEnter, hit handling and sound selection, so all
        /// of those need Initialize to have run.
        /// </summary>
        private ArmoredBehaviour    _armoredBehaviour;

        /// <summary>
        /// These events are copied into the inherited onHitSound and onGrabbedHitSound. While the
        /// armor is intact, the armored event serves both.
        /// </summary>
        public Type normalOnHitSoundEvent;
        public Type normalGrabbedHitSound;
        public Type armoredOnHitSoundEvent;
        
        public enum Mode
        {
            Normal = 0,
            Turret = 1
        }
        
        public override void Initialize(IState parent, Transform objectTr)
        {
            base.Initialize(parent, objectTr);
            Seeker seeker = GetComponentInParent<Seeker>();
            TargetDetector targetDetector = GetComponentInChildren<TargetDetector>();
            
            switch (mode)
            {
                case Mode.Normal:
                    _brain = GetNormalBrain();
                    break;
                default:
                    _brain = GetTurretBrain();
                    break;
            }
            
            // The armor's flag decides the sounds below, so it must exist before AdjustHitSounds
            // runs.
            _armoredBehaviour = new ArmoredBehaviour(_selector, (SpriteClipAnimator)_clipAnimator, _hitHandler, enemyType, armorAnimationsCollection, animationsCollection);
            
            AdjustHitSounds();
            _armoredBehaviour.ResetSpriteCollection();

            // The as cast yields null for a brain that does not implement IShooterBrain.
            ComponentInjector.ConfigureHierarchy(this, _brain, _brain as IShooterBrain, seeker, targetDetector);
        }

        public override void Resurrect()
        {
            base.Resurrect();

            // Sounds are recomputed because breaking the armor switched them to the normal set.
            AdjustHitSounds();
        }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);

            // Re-applies the armored behaviour's sprite collection on every entry into this state
            // machine.
            _armoredBehaviour.ResetSpriteCollection();
        }

        /// <summary>
        /// Requires the current brain to be the normal Brain, or the cast throws
        /// InvalidCastException. The target is handed to the new brain before the swap, and
        /// dependencies are re-injected without the seeker or detector.
        /// </summary>
        public void SetTurretMode()
        {
            Selector target = ((Brain)_brain).GetSelectorTarget();
            TurretBrain newBrain = GetTurretBrain();
            newBrain.OnEnemySelected(target);
            _brain = newBrain; 
            ComponentInjector.ConfigureHierarchy(this, _brain, _brain as IShooterBrain);
        }

        /// <summary>
        /// Mirror of SetTurretMode; it requires the current brain to be a TurretBrain.
        /// </summary>
        internal void ChangeBrainToNormalOne()
        {
            Selector target = ((TurretBrain)_brain).GetSelectorTarget();
            Brain newBrain = GetNormalBrain();
            newBrain.OnEnemySelected(target);
            _brain = newBrain; 
            ComponentInjector.ConfigureHierarchy(this, _brain, _brain as IShooterBrain);
        }

        protected override void OneTimeInitializer(IState parent, Transform objectTr)
        {
            base.OneTimeInitializer(parent, objectTr);
            // The message listener is registered once here rather than on every Initialize.
            ListenToMessages();
        }

        public override void PerformUpdate()
        {
            base.PerformUpdate();
            _brain.Update();
        }

        public override void OnGrabThrow(HitDescriptor thrownDescriptor)
        {
            // The armored behaviour can change the descriptor by reference before the base class
            // handles the throw.
            _armoredBehaviour.OnGrabThrow(ref thrownDescriptor);

            base.OnGrabThrow(thrownDescriptor);
        }

        public override HitResult OnHit(HitDescriptor hit)
        {
            // The armored behaviour can rewrite the hit by reference. NoHit returns
            // HitResult.False without any base reaction. While still armored, a landed hit adds a
            // 0.1-second flash before the base handling.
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
                    // After the armor breaks, the sounds switch to the normal set until Resurrect
                    // recomputes them from the armor flag.
                    SetNormalHitSounds();

                    _flashHandler.Flash(.1f);

                    return base.OnHit(hit);
            }

            return base.OnHit(hit);
        }

        private void OnDrawGizmosSelected()
        {
            if (_brain != null)
                _brain.DrawGizmosSelected();
        }

        public override void OnRelease()
        {
            // A release only matters from Grabbed. The shooter then follows its target directly
            // instead of asking the brain.
            if (currentStateName != "Grabbed")
                return;

            SetCurrentState("FollowingTarget");
        }

        private void ListenToMessages()
        {
            ((NpcFSM)_selector.RootStateMachine).StartListenMessages(OnMessage);
        }

        private void OnMessage(string message)
        {
            switch (message)
            {
                case "OnDead":
                {
                        // When the root state machine sends OnDead, a pickable bullet is spawned
                        // at the shooter's position.
                        Combat.Selectors.Pools.PickableBullets.SpawnOne(_selector.Position);
                        break;
                }
            }
        }


        private Brain GetNormalBrain()
        {
            TargetDetector targetDetector = GetComponentInChildren<TargetDetector>();
            // Both factory methods look up the Punch hitbox and the child TargetDetector each time
            // they build a brain.
            return new Brain(this, _selector, _selector.hitBoxesTr.Find("Punch").GetComponent<BoxCollider2D>(), targetDetector);

        }
        private TurretBrain GetTurretBrain()
        {
            TargetDetector targetDetector = GetComponentInChildren<TargetDetector>();
            return new TurretBrain(this, _selector, _selector.hitBoxesTr.Find("Punch").GetComponent<BoxCollider2D>(), targetDetector);
        }
        
        private void AdjustHitSounds()
        {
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
