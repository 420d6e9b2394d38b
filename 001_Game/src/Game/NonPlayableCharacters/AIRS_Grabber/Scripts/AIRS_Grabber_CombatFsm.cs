/*
 * Runs the grabber NPC's combat side. Setup finds the range detectors and the wall checker, spawns
 * a separate arm object that starts inactive, builds the Brain, and injects the selector, brain,
 * seeker and arm into the combat states. Each update runs the base state machine first and then
 * the brain. Whether the arm is attached is held only by which animation collection the sprite
 * animator has loaded, so UpdateArmPresence is the one place that changes it and IsArmPresent the
 * one place that reads it. The spawned arm is force-destroyed on an "OnHit" message and is
 * destroyed when the NPC instance goes away.
 */
using System;
using Assets.Game.NonPlayableCharacters.Scripts.Combat;
using Game.Combat;
using Game.Combat.Common.Extensions.StateMachineMB;
using Game.Combat.Common.Scripts;
using Game.NonPlayableCharacters.AIRS_Grabber.Arm.Scripts;
using Game.NonPlayableCharacters.Scripts.Combat;
using Game.Scripts.Components;
using Game.Scripts.Components.SpriteAnimations;
using NonPlayableCharacters;
using NonPlayableCharacters.Combat;
using Pathfinding;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.NonPlayableCharacters.AIRS_Grabber.Scripts
{
    using Arm = Game.NonPlayableCharacters.AIRS_Grabber.Arm.Scripts.Arm;
    public class AIRS_Grabber_CombatFsm : NpcCombatFSM
    {
        public AnimationsCollection withArmAnimationsCollection;
        public AnimationsCollection withoutArmAnimationsCollection;
        public GameObject armPrefab;
        private Arm _arm;

        public override void Initialize(IState parent, Transform objectTr)
        {
            base.Initialize(parent, objectTr);
            var aStartPath = GetComponentInParent<Seeker>();

            var targetDetector = transform.Find("TargetDetector").GetComponent<TargetDetector>();
            var shortDistanceDetector = transform.Find("ShortDistanceDetector").GetComponent<TargetDetector>();
            var longDistanceDetector = transform.Find("LongTargetDetector").GetComponent<TargetDetector>();
            var wallBehindChecker = _selector.FindCollider("WallBehindChecker").GetComponent<HitBoxComponent>();

            // Instantiate with no parent makes the arm a root object, so it neither follows nor
            // dies with the NPC; OnNpcInstanceDestroyed removes it explicitly.
            var armInstance = Instantiate(armPrefab);
            this._arm = armInstance.GetComponent<Arm>();
            this._arm.Init();
            armInstance.name = "Throwing_arm_of_" + _selector.gameObject.name;
            armInstance.SetActive(false);
            
            _brain = new Brain(this, targetDetector, shortDistanceDetector, longDistanceDetector, _selector, wallBehindChecker);
            ((NpcFSM)ParentFSM).StartListenMessages(message => {
                if (message == "OnHit")
                {
                    this._arm.ForceDestroy();
                }
            });
            // _arm must already exist here, because ThrowArm builds its inner FSM only once the
            // arm and its other dependencies have all been injected. The brain is passed twice so
            // that states can ask for either the interface or the concrete Brain.
            ComponentInjector.ConfigureHierarchy<Selector, INpcCombatBrain, Brain, Seeker, Arm>(this, 
                _selector, _brain, _brain as Brain, aStartPath, this._arm);

            onDestroyCallback = OnNpcInstanceDestroyed;
        }

        public override void OnBeforeStateChange(string oldStateName, string newStateName)
        {
            // Being hurt out of ThrowArm switches to the armless animations, so the next decision
            // finds no arm and picks CreateArm. This runs before the base handles the change.
            if (oldStateName == "ThrowArm" && newStateName == "HurtInTheAir")
            {
                this.UpdateArmPresence(false);
            }
            base.OnBeforeStateChange(oldStateName, newStateName);
        }

        public override void PerformUpdate()
        {
            base.PerformUpdate();
            _brain.Update();
        }

        private void OnDrawGizmosSelected()
        {
            _brain?.DrawGizmosSelected();
        }

        public override void OnRelease()
        {
            // A release only leads to a new decision while the NPC is in Grabbed; in any other
            // state it is ignored.
            if (!currentStateName.Equals("Grabbed"))
            {
                return;
            }
            _brain.OnBeReleased();
        }

        /// <summary>
        /// Runs through onDestroyCallback; the check on _arm skips an arm that Unity has already
        /// destroyed.
        /// </summary>
        private void OnNpcInstanceDestroyed()
        {
            if (this._arm)
            {
                Destroy(this._arm.gameObject);
            }
        }

        public void UpdateArmPresence(bool isPresent)
        {
            ((SpriteClipAnimator)_clipAnimator).UpdateAnimationCollection(isPresent
                ? withArmAnimationsCollection
                : withoutArmAnimationsCollection);
        }

        /// <summary>
        /// True exactly when the with-arm collection is the loaded one, so arm presence changes
        /// only through UpdateArmPresence.
        /// </summary>
        public bool IsArmPresent => ((SpriteClipAnimator)this._clipAnimator).collection == withArmAnimationsCollection;
    }
}
