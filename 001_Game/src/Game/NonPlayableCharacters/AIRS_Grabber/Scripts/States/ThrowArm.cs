/*
 * Runs the grabber's arm-throw attack as a combat state with its own three-step inner FSM.
 * Preparing plays the wind-up, Perform launches the arm on an animation trigger, and
 * ChargingElectroshock plays once the arm stops at its point. The four injected dependencies can
 * arrive in any order; the inner FSM is built only when all four are present, and PerformEnter
 * relies on it existing. Arm callbacks are ignored once this state is inactive. Leaving the state
 * for any reason destroys the thrown arm, so the brain then sees no arm and picks CreateArm.
 */
using System;
using AK.Wwise;
using Game.Combat;
using Game.Combat.Common;
using Game.Combat.Common.Extensions.State;
using Game.NonPlayableCharacters.AIRS_Grabber.Arm.Scripts;
using Game.Scripts.Components.ClipAnimators;
using Services.Audio;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.NonPlayableCharacters.AIRS_Grabber.Scripts.States
{
    using Arm = Game.NonPlayableCharacters.AIRS_Grabber.Arm.Scripts.Arm;
    public class ThrowArm : State,
        IConfigurable<Selector>, IConfigurable<IClipAnimator>, IConfigurable<Brain>, IConfigurable<Arm>
    {
        /// <summary>
        /// Speed handed to Arm.Spawn for the thrown arm's travel.
        /// </summary>
        public float armAttackSpeed = 12f;
        public AK.Wwise.Event prepareSound;
        
        private Selector _selector;
        private IClipAnimator _clipAnimator;
        private Brain _brain;
        private Arm _arm;
        /// <summary>
        /// Child transform named ArmSpawnPoint, found in Initialize; Perform spawns the arm at its
        /// position.
        /// </summary>
        private Transform _armSpawnPoint;
        private InlineFsm _fsm;

        public void Configure(Selector dependency)
        {
            this._selector = dependency;
            CreateFsm();
        }

        public void Configure(IClipAnimator dependency)
        {
            this._clipAnimator = dependency;
            CreateFsm();
        }

        public void Configure(Brain dependency)
        {
            this._brain = dependency;
            CreateFsm();
        }
        
        public void Configure(Arm dependency)
        {
            this._arm = dependency;
            CreateFsm();
        }
        
        private void CreateFsm()
        {
            // Each Configure call tries to build the FSM, and all but the last return here. The
            // arm is a Unity object, so it is tested with its bool conversion, which also treats a
            // destroyed arm as missing.
            if (this._selector == null || this._clipAnimator == null || this._brain == null || !this._arm)
            {
                return;
            }
            this._fsm = new InlineFsm();
            this._fsm.AddState(new Preparing(this));
            this._fsm.AddState(new Perform(this));
            this._fsm.AddState(new ChargingElectroshock(this));
        }
        
        public override void Initialize(IState parent, Transform objectTr)
        {
            base.Initialize(parent, objectTr);
            this._armSpawnPoint = transform.Find("ArmSpawnPoint");
        }

        public override void PerformEnter(ElreZo.StateMachine.DataBundle bundle)
        {
            base.PerformEnter(bundle);
            // Every entry restarts at Preparing, whatever step the previous use ended in.
            _fsm.SetCurrentState(Preparing.NAME, false);
        }

        public override void PerformFixedUpdate()
        {
            base.PerformFixedUpdate();
            _fsm.FixedUpdate();
        }

        public override void PerformExit()
        {
            base.PerformExit();
            // Destroys the arm even in mid-flight, then clears the inner state so that no step
            // stays current between uses.
            _arm.ForceDestroy();
            _fsm.UnsetState();
        }
        
        private void OnArmPrepared()
        {
            _fsm.SetCurrentState(Perform.NAME, false);
        }

        /// <summary>
        /// The arm can report after the throw has ended or moved on; only a report during Perform
        /// while this state is active stops the arm and starts the electroshock animation.
        /// </summary>
        private void OnArmReachedPoint()
        {
            if (!Active)
            {
                return;
            }
            if (_fsm.CurrentState?.Name != Perform.NAME)
            {
                return;
            }
            _arm.Stop();
            _fsm.SetCurrentState(ChargingElectroshock.NAME, false);
        }

        private void OnArmElectroshockReady()
        {
        }

        private void OnElectroshockDOne()
        {
            if (!Active)
            {
                return;
            }

            // Both the electroshock finishing and the arm exploding end the throw through a new
            // decision. With armPresent already false, that decision is CreateArm, and its state
            // change runs PerformExit, which destroys the arm.
            this._brain.OnDecisionNeeded();
        }

        private void OnArmExploded()
        {
            if (!Active)
            {
                return;
            }
            _brain.OnDecisionNeeded();
        }

        private class Preparing : InlineFsm.State
        {
            public const string NAME = "Preparing";
            private readonly System.Action _unsubscribe;
            private const string ANIMATION_NAME = "ThrowHand_Prepare";

            public Preparing(ThrowArm throwArm)
            {
                this.Name = NAME;
                // Moves on to Perform only when the finished clip is the prepare animation, as
                // judged by ShouldAnimationCallbackBeProcessed.
                _unsubscribe = throwArm._clipAnimator.AddOnFinishListener(endedAnimation =>
                {
                    if (!this.ShouldAnimationCallbackBeProcessed(ANIMATION_NAME, endedAnimation))
                    {
                        return;
                    }
                    throwArm.OnArmPrepared();
                });

                this.OnEnter = _ =>
                {
                    throwArm._clipAnimator.PlayAnimation(ANIMATION_NAME, 0);
                    AudioService.PlaySound(throwArm.prepareSound, throwArm._selector.gameObject);
                };
            }
            
            /// <summary>
            /// Unsubscribes the finish listener when this state object is finalized.
            /// </summary>
            ~Preparing()
            {
                _unsubscribe?.Invoke();
            }
        }

        private class Perform : InlineFsm.State
        {
            public const string NAME = "Perform";
            private readonly System.Action _unsubscribe;
            private const string ANIMATION_NAME = "ThrowHand_Perform";

            public Perform(ThrowArm throwArm)
            {
                this.Name = NAME;
                // The throw happens on the "Throw_Arm" trigger inside the clip, not at the clip's
                // end. Example: FacingDir -1 aims the arm at a point 100 units to the left at
                // spawn height. Clearing armPresent here swaps to the armless animations as the
                // arm leaves.
                this._unsubscribe = throwArm._clipAnimator.AddTriggerListener((ref TriggerCallback trigger) =>
                {
                    if (!this.ShouldAnimationCallbackBeProcessed(ANIMATION_NAME, trigger.animationName))
                    {
                        return;
                    }
                    if (trigger.strValue != "Throw_Arm")
                    {
                        return;
                    }
                    var point = throwArm._armSpawnPoint;
                    var armSpawnPosition = point.position;
                    throwArm._arm.Spawn(armSpawnPosition, armSpawnPosition + new Vector3(100 * throwArm._selector.FacingDir, 0), throwArm.armAttackSpeed,
                        throwArm.OnArmReachedPoint, throwArm.OnArmElectroshockReady, throwArm.OnElectroshockDOne, throwArm.OnArmExploded);
                    throwArm._brain.armPresent = false;
                });

                this.OnEnter = _ =>
                {
                    throwArm._clipAnimator.PlayAnimation(ANIMATION_NAME, 0);
                };
            }
            
            ~Perform()
            {
                _unsubscribe?.Invoke();
            }
        }

        private class ChargingElectroshock : InlineFsm.State
        {
            public const string NAME = "ChargingElectroshock";
            private const string ANIMATION_NAME = "ElectroShock_Perform";
            
            public ChargingElectroshock(ThrowArm throwArm)
            {
                this.Name = NAME;
                
                // No listener here; leaving this step depends on the arm's electroshock or
                // explosion callbacks.
                this.OnEnter = _ =>
                {
                    throwArm._clipAnimator.PlayAnimation(ANIMATION_NAME, 0);
                };
            }
        }
    }
}
