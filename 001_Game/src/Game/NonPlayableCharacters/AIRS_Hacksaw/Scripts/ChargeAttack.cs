/*
 * Runs the hacksaw NPC's charge as a combat state with an inner FSM of three steps. On entry the
 * NPC faces its target and Starting plays the wind-up; when that clip ends, Performing dashes
 * toward a point far ahead on each fixed step, checking walls before enemies. Ending then slides
 * the NPC along at falling speed. A wall contact hits the NPC itself, and an enemy contact reports
 * a successful attack at once. Otherwise the brain learns after Ending whether any enemy was hit.
 * A stop sound starts when the charge stops, and it is cut off if the state exits while its id is
 * still recorded.
 */
using System;
using AK.Wwise;
using Game.Combat;
using Game.Combat.Common;
using Game.Combat.Common.Extensions.State;
using static Game.Combat.Movement;
using Game.Scripts.Components.ClipAnimators;
using Services.Audio;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.NonPlayableCharacters.AIRS_Hacksaw.Scripts
{
    public class ChargeAttack : State,
        IConfigurable<Selector>, IConfigurable<IClipAnimator>, IConfigurable<Brain>
    {
        /// <summary>
        /// Dash speed in Performing, and the starting speed that Ending decelerates from.
        /// </summary>
        public float movementSpeed = 12f;
        public AK.Wwise.Event prepareChargeSound;
        public AK.Wwise.Event chargeStartSound;
        public AK.Wwise.Event hitSound;
        public AK.Wwise.Event stopSound;
        
        private Selector _selector;
        private Brain _brain;
        private IClipAnimator _clipAnimator;
        private InlineFsm _fsm;
        private BoxCollider2D _wallHitChecker;
        /// <summary>
        /// Set by CheckHit on any successful enemy hit, reset on every entry, and reported by
        /// OnEndedStateFinished.
        /// </summary>
        private bool _hitAnEnemy;
        private const string ANIMATION_PREPARE = "Charge_Prepare";
        private const string ANIMATION_PERFORM = "Charge_Perform";
        private const string ANIMATION_END = "Charge_End";

        /// <summary>
        /// Playing id of the stop sound, 0 when none has started during this entry; PerformExit
        /// stops it only when nonzero.
        /// </summary>
        private uint _playingStopSoundId;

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

        private void CreateFsm()
        {
            // Built once all three dependencies are injected, in any order; PerformEnter needs
            // both _fsm and _brain to be set.
            if (this._selector == null || this._clipAnimator == null || this._brain == null)
            {
                return;
            }
            this._fsm = new InlineFsm();
            this._fsm.AddState(new Starting(this));
            this._fsm.AddState(new Performing(this));
            this._fsm.AddState(new Ending(this));
        }

        public override void Initialize(IState parent, Transform objectTr)
        {
            base.Initialize(parent, objectTr);
            // Child collider named WallHitChecker; Performing uses its size and offset for the
            // wall overlap test.
            _wallHitChecker = transform.Find("WallHitChecker").GetComponent<BoxCollider2D>();
        }

        public override void PerformEnter(ElreZo.StateMachine.DataBundle bundle)
        {
            base.PerformEnter(bundle);
            // Faces the current target before the wind-up; the brain must have a target at this
            // point, since its Position is read.
            _selector.FaceTo(_brain.GetTargetSelector().Position);
            _playingStopSoundId = 0;
            _fsm.SetCurrentState(Starting.NAME, false);
            _hitAnEnemy = false;
        }

        public override void PerformFixedUpdate()
        {
            base.PerformFixedUpdate();
            _fsm.FixedUpdate();
        }

        public override void PerformExit()
        {
            base.PerformExit();
            _fsm.UnsetState();

            if (_playingStopSoundId != 0)
            {
                AudioService.StopSound(_playingStopSoundId);
            }
        }

        private void OnChargePrepared()
        {
            _fsm.SetCurrentState(Performing.NAME, false);
        }

        private void OnStopCharge()
        {
            _playingStopSoundId = AudioService.PlaySound(stopSound, _selector.gameObject);
        }

        private void OnHitWall()
        {
            string attackId = AttackRegistry.GenerateAttackId("__WALL_CHARGE_DAMAGE__");
            var hitPoint = new Vector2(0.5f, 0.3f);
            // Self-hit with a freshly generated attack id and a direction opposite to facing,
            // marked strong and delivered to the NPC's own HitReceiver.
            HitDescriptor hitDescriptor = new HitDescriptor(attackId, 0, -_selector.FacingDir, false, false, _selector.Transform, hitPoint, HitDescriptor.Type.MELEE)
            {
                isStrong = true
            };
            HitResult result = _selector.HitReceiver.Hit(hitDescriptor);
            OnStopCharge();
            // Only a rejected self-hit asks the brain for a new decision; an accepted one requests
            // nothing here.
            if (!result.success)
            {
                _brain.OnDecisionNeeded();
            }
        }

        private void OnHitEnemy()
        {
            OnStopCharge();
            // Ends the attack as a success right at contact, without playing Ending.
            _brain.OnAttackFinished(name, true);
        }

        private void OnChargeDamageStateEnded()
        {
            _fsm.SetCurrentState(Ending.NAME, false);
        }

        /// <summary>
        /// Reports whether any enemy was hit during the dash; _hitAnEnemy stays false unless
        /// CheckHit succeeded.
        /// </summary>
        private void OnEndedStateFinished()
        {
            OnStopCharge();
            this._brain.OnAttackFinished(name, _hitAnEnemy);
        }

        private class Starting : InlineFsm.State
        {
            public const string NAME = "Starging";
            private readonly Action _unsubscribeFromAnimationCallback;
            
            public Starting(ChargeAttack chargeAttack)
            {
                this.Name = NAME;
                // Advances to Performing only at the end of the prepare clip, as judged by
                // ShouldAnimationCallbackBeProcessed.
                _unsubscribeFromAnimationCallback = chargeAttack._clipAnimator.AddOnFinishListener(endedAnimation =>
                {
                    if (!this.ShouldAnimationCallbackBeProcessed(ANIMATION_PREPARE, endedAnimation))
                    {
                        return;
                    }
                    
                    chargeAttack.OnChargePrepared();
                });

                this.OnEnter = _ =>
                {
                    chargeAttack._clipAnimator.PlayAnimation(ANIMATION_PREPARE, 0);
                    AudioService.PlaySound(chargeAttack.prepareChargeSound, chargeAttack._selector.gameObject);
                };
            }

            /// <summary>
            /// Unsubscribes the finish listener when the state object is finalized.
            /// </summary>
            ~Starting()
            {
                _unsubscribeFromAnimationCallback?.Invoke();
            }
        }

        private class Performing : InlineFsm.State
        {
            public const string NAME = "Performing";
            /// <summary>
            /// Point 100 units ahead of where the dash starts. MoveTo heads toward it, so the speed
            /// limits each step, not the distance.
            /// </summary>
            private Vector3 _farAwayPosition;

            private readonly ChargeAttack _chargeAttack;
            private readonly Selector _selector;
            private string _attackId;
            private readonly BoxCollider2D _hitBox;
            private readonly RaycastHit2D[] _hits = new RaycastHit2D[5];
            private readonly Collider2D[] _wallHits = new Collider2D[1];
            private float _startX;

            public Performing(ChargeAttack chargeAttack)
            {
                this.Name = NAME;
                this._chargeAttack = chargeAttack;
                this._selector = chargeAttack._selector;
                this._hitBox = _selector.FindColliderComponent("ChargeAttack");
                
                this.OnEnter = _ =>
                {
                    // A new attack id for each dash; every CheckHit during that dash uses the same
                    // id.
                    _attackId = AttackRegistry.GenerateAttackId("__CHARGE_ATTACK__");
                    _farAwayPosition = _selector.Position + new Vector3(100 * _selector.FacingDir, 0);
                    _startX = _selector.Position.x;
                    chargeAttack._clipAnimator.PlayAnimation(ANIMATION_PERFORM, 0);
                    AudioService.PlaySound(_chargeAttack.chargeStartSound, _selector.gameObject);
                };
                
                this.OnFixedUpdate = _ =>
                {
                    // The dash ends after 0.5 in this step or more than 20 units of horizontal
                    // travel, whichever comes first. Example: starting at x = 3, reaching x = 23.5
                    // ends it before 0.5 has passed.
                    if (TimeSinceStarted > 0.5f || Mathf.Abs(_selector.Position.x - this._startX) > 20)
                    {
                        chargeAttack.OnChargeDamageStateEnded();
                        return;
                    }
                    _selector.MoveTo(_farAwayPosition, chargeAttack.movementSpeed, Restriction.KeepInsideSceneBounds);
                    // Walls are checked after moving and before enemies, so a wall contact in the
                    // same step takes priority over an enemy hit.
                    if (CheckHitWithWall())
                    {
                        chargeAttack.OnHitWall();
                        return;
                    }
                    
                    if (CheckHit())
                    {
                        chargeAttack.OnHitEnemy();
                    }
                };
            }

            private bool CheckHitWithWall()
            {
                var wallHitChecker = _chargeAttack._wallHitChecker;
                var wallCheckerOffset = wallHitChecker.offset;
                // The box sits at the checker's transform position plus its collider offset,
                // unrotated, with the checker's size. A one-slot buffer is enough because only
                // whether the count is above zero matters.
                int numberOfWallsHits =
                    Physics2D.OverlapBoxNonAlloc(
                        wallHitChecker.transform.position + new Vector3(wallCheckerOffset.x, wallCheckerOffset.y),
                        wallHitChecker.size, 0, _wallHits, CombatLayers.WALL_PLUS_SCENARIO_MASK);
                return numberOfWallsHits > 0;
            }

            private bool CheckHit()
            {
                // The enemy hit carries the dash's shared attack id, the facing direction and a
                // 0.3 hit pause.
                var hitDescriptor = new HitDescriptor(_attackId, 2, _selector.FacingDir, true, false, (Vector2)_selector.Transform.position, _selector.Transform, new Vector2(0.5f, 0.5f), HitDescriptor.Type.MELEE)
                {
                    hitPauseTime = 0.3f
                };
             
                bool hitted = false;
                var collisionOptions = CollisionOptions.Default;
                // The overlap query gets the NPC's combat team as the attacker team, and its
                // results go into the five-slot _hits buffer.
                collisionOptions.attackerTeam = _selector.Character.combatTeam;
                int numberOfHits = HitBox.OverlappingHurtBoxesFor(_hitBox, _selector, _hits, collisionOptions);
                for (int i = 0; i < numberOfHits; i++)
                {
                    // Each overlapping collider is hit through its HitReceiver; the hit sound
                    // plays once for each successful hit.
                    var result = _hits[i].collider.GetComponent<HitReceiver>().Hit(hitDescriptor);
                    if (result.success)
                    {
                        hitted = true;
                        AudioService.PlaySound(_chargeAttack.hitSound, _selector.gameObject);
                    }
                }

                // Any success pauses the NPC for 0.3 and sets _hitAnEnemy, which also reaches
                // OnEndedStateFinished if the charge ends through Ending.
                if (hitted)
                {
                    _selector.PerformPause(0.3f);
                    _chargeAttack._hitAnEnemy = true;
                }
                return hitted;
            }
        }

        private class Ending : InlineFsm.State
        {
            public const string NAME = "Ending";
            private float remainingSpeed;
            public Ending(ChargeAttack chargeAttack)
            {
                this.Name = NAME;

                this.OnEnter = _ =>
                {
                    // Deceleration restarts from the full movementSpeed on each entry.
                    remainingSpeed = chargeAttack.movementSpeed;
                    chargeAttack._clipAnimator.PlayAnimation(ANIMATION_END, 0);
                };
                
                this.OnFixedUpdate = _ =>
                {
                    chargeAttack._selector
                        .MoveTo(chargeAttack._selector.Position + new Vector3(2 * chargeAttack._selector.FacingDir, 0), 
                            remainingSpeed, Restriction.KeepInsideSceneBounds);
                    
                    // Speed drops by 60 per second of fixed time. Example: movementSpeed 12 with a
                    // 0.02 fixed step loses 1.2 per step and reaches zero after about 10 steps,
                    // roughly 0.2. The target 2 units ahead keeps the slide in the facing
                    // direction.
                    remainingSpeed -= Time.fixedDeltaTime * 60;
                    if (remainingSpeed <= 0)
                    {
                        chargeAttack.OnEndedStateFinished();
                    }
                };
            }
        }
    }
}
