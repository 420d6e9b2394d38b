/*
 * Runs a jump attack as a combat state with its own inline state machine of three steps.
 * PrepareJump plays the wind-up clip and waits for it to finish. PerformJump moves the actor
 * straight to the target point captured on enter, lifting the sprite along attackCurve and hitting
 * hurt boxes from the peak of the arc onward. Bounce pushes the body up once more and, on landing,
 * switches the combat machine to LongGetUp. The inner machine is built once the selector, clip
 * animator and brain have all been injected, whichever call comes last, and PerformEnter must run
 * first because it sets the attack id, target point and initial distance the steps read.
 */
using System;
using Game.Combat;
using Game.Combat.Common;
using Game.Combat.Common.Extensions.State;
using Game.NonPlayableCharacters.Scripts.Combat;
using Game.Scripts.Components.ClipAnimators;
using ElreZo.StateMachine;
using UnityEngine;
using AnimationCallbacks = Game.Combat.Common.Extensions.State.AnimationCallbacks;

namespace Game.NonPlayableCharacters.AIRS_Wrestler.Scripts
{
    /// <summary>
    /// Each Configure stores one dependency and retries CreateFsm, so the injection order does not
    /// matter.
    /// </summary>
    public class JumpAttack : State, IConfigurable<Selector>, IConfigurable<IClipAnimator>, IConfigurable<INpcCombatBrain>
    {
        /// <summary>
        /// damage goes into each HitDescriptor; movementSpeed sets how long the flight lasts (see
        /// PerformJump).
        /// </summary>
        public int damage = 6;
        public float movementSpeed = 5f;

        public AK.Wwise.Event prepareSound;
        public AK.Wwise.Event jumpSound;

        public AK.Wwise.Event hitSound;
        public AK.Wwise.Event hitDeadSound;
        public AK.Wwise.Event hitGroundSound;

        /// <summary>
        /// Sampled with the remaining-distance ratio, which runs from 1 at takeoff to 0 at the
        /// target, to set the sprite's local y; the time of its highest key also marks where hits
        /// start.
        /// </summary>
        public AnimationCurve attackCurve;

        private InlineFsm _fsm;
        
        private Selector _selector;
        private IClipAnimator _clipAnimator;
        private INpcCombatBrain _brain;
        
        private Vector3 _targetPosition;
        private string _attackId;
        private BoxCollider2D _bodyHitBox;
        /// <summary>
        /// The highest-valued key of attackCurve, found in Initialize.
        /// </summary>
        private Keyframe _maxKeyFrame;
        /// <summary>
        /// Distance from the actor to the target on enter; it scales the jump speed and divides the
        /// remaining distance in PerformJump.
        /// </summary>
        private float _initialTotalDistance;

        private const string PrepareJumpAnimation = "Jump_Prepare";
        private const string PerformJumpAnimation = "Jump_Perform";
        private const string JumpAttackAnimation = "Jump_Attack";

        public void Configure(Selector dependency)
        {
            _selector = dependency;
            // Looks up the collider named Air_Attack, which CheckHit uses as the hit box.
            _bodyHitBox = _selector.FindColliderComponent("Air_Attack");
            CreateFsm();
        }

        public void Configure(IClipAnimator dependency)
        {
            _clipAnimator = dependency;
            CreateFsm();
        }

        public void Configure(INpcCombatBrain dependency)
        {
            _brain = dependency;
            CreateFsm();
        }

        public override void Initialize(IState parent, Transform objectTr)
        {
            base.Initialize(parent, objectTr);

            // Starts at value -99 so any real key replaces it; with an empty curve it stays at
            // time 0, and PerformJump then never reaches its hit and ground checks.
            _maxKeyFrame = new Keyframe(0, -99);
            foreach (var keyframe in attackCurve.keys)
            {
                if (keyframe.value > _maxKeyFrame.value)
                    _maxKeyFrame = keyframe;
            }

            CreateFsm();
        }

        private void CreateFsm()
        {
            // Builds only once, returning while any dependency is still missing or after the
            // machine already exists.
            if (_fsm != null || _brain == null || _clipAnimator == null || _selector == null)
                return;

            _fsm = new InlineFsm();
            _fsm.AddState(new PrepareJump(this, _clipAnimator));
            _fsm.AddState(new PerformJump(this));
            _fsm.AddState(new Bounce(this));
        }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            _attackId = AttackRegistry.GenerateAttackId("WRESTLER_JUMP_ATTACK");
            // The brain is cast to Brain, so an InvalidCastException follows for any other brain
            // type; the target position is captured once here and is not followed during the jump.
            _targetPosition = ((Brain)_brain).GetTargetSelector().Position;
            _clipAnimator.PlayAnimation(PrepareJumpAnimation);
            // Measured before any movement; a zero distance makes PerformJump finish on its first
            // fixed update.
            _initialTotalDistance = Vector3.Distance(_selector.Position, _targetPosition);
            _selector.FaceTo(_targetPosition);
            
            _fsm.SetCurrentState(PrepareJump.NAME);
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
            // Puts the sprite back from any arc offset PerformJump left on it.
            _selector.ResetSpritePosition();
        }

        private void JumpPrepared()
        {
            _fsm.SetCurrentState(PerformJump.NAME);
        }

        private void OnReachGroundWhileAttacking()
        {
            _fsm.SetCurrentState(Bounce.NAME);
        }

        private void OnBounceFinished()
        {
            // Leaves the jump attack for LongGetUp on the combat machine, then clears the inner
            // machine.
            _selector.CombatStateMachine.SetCurrentState("LongGetUp");
            _fsm.UnsetState();
        }

        private class PrepareJump : InlineFsm.State
        {
            public const string NAME = "PrepareJump";
            private readonly JumpAttack _jumpAttack;
            private Action _unsubscribe;

            public PrepareJump(JumpAttack jumpAttack, IClipAnimator clipAnimator)
            {
                Name = NAME;
                _jumpAttack = jumpAttack;

                OnEnter = fsm =>
                {
                    // The listener lives only while this step is active; OnExit calls the returned
                    // unsubscribe action.
                    _unsubscribe = clipAnimator.AddOnFinishListener(OnAnimationFinished);
                    clipAnimator.PlayAnimation(PrepareJumpAnimation);
                    Services.Audio.AudioService.PlaySound(jumpAttack.prepareSound, _jumpAttack._selector.gameObject);
                };
                OnExit = fsm =>
                {
                    _unsubscribe?.Invoke();
                };
            }

            private void OnAnimationFinished(string finishedAnimation)
            {
                // Checked with ShouldAnimationCallbackBeProcessed against the prepare clip before
                // advancing to the jump.
                if (!this.ShouldAnimationCallbackBeProcessed(PrepareJumpAnimation, finishedAnimation))
                {
                    return; 
                }

                _jumpAttack.JumpPrepared();
            }

            ~PrepareJump()
            {
                // Also unsubscribes when the step object is finalized, in case it never ran
                // OnExit.
                _unsubscribe?.Invoke();
            }
        }

        private class PerformJump : InlineFsm.State
        {
            public const string NAME = "PerformJump";

            // This represents the movement speed used to travel the horizontal distance from the npc to the target in 1 second. The higher this number, the slower the movement.
            private const int BASE_DISTANCE_SPEED = 10;

            private readonly RaycastHit2D[] _hits = new RaycastHit2D[10];
            private float _calculatedSpeed;
            
            public PerformJump(JumpAttack jumpAttack)
            {
                Name = NAME;

                OnEnter = fsm =>
                {
                    jumpAttack._clipAnimator.PlayAnimation(JumpAttackAnimation);
                    jumpAttack._selector.FaceTo(jumpAttack._targetPosition);
                    // The 10 is the base speed corresponding to a distance of 10 for 1s, so if you want the attack to last
                    // less that the natural speed of the attack (which would be 10) you have to pay an extra cost represented by the new movement speed / 10
                    // For example: the wrestler has 10 units of horizontal distance to jump to attack with a movement speed of 10, so it will do the jump for 1s. But let's say that we want the wrestler to do the attack in only 0.5s.
                    // we will need to increment the speed to 10 * 10 / 5 = 20
                    _calculatedSpeed = jumpAttack._initialTotalDistance * jumpAttack.movementSpeed / BASE_DISTANCE_SPEED;
                    Services.Audio.AudioService.PlaySound(jumpAttack.jumpSound, jumpAttack._selector.gameObject);
                };
                
                OnFixedUpdate = fsm =>
                {
                    // The speed is initialDistance * movementSpeed / 10, so the flight to the
                    // target takes 10 / movementSpeed seconds whatever the distance; with the
                    // default 5, a distance of 8 gives 4 units per second and 2 seconds.
                    var maxDistanceToMoveThisFrame = Time.fixedDeltaTime * _calculatedSpeed;
                    var newPos = Vector3.MoveTowards(jumpAttack._selector.Position, jumpAttack._targetPosition, maxDistanceToMoveThisFrame);
                    jumpAttack._selector.Transform.position = newPos;

                    var currentDistance = Vector3.Distance(jumpAttack._selector.Position, jumpAttack._targetPosition);
                    // MoveTowards lands exactly on the target on the last step, so this test ends
                    // the flight there, before the ratio below could divide by zero.
                    if (currentDistance <= 0f)
                    {
                        Services.Audio.AudioService.PlaySound(jumpAttack.hitGroundSound.Name, jumpAttack._selector.Transform.gameObject);
                        jumpAttack.OnReachGroundWhileAttacking();
                        return;
                    }

                    // Remaining distance over initial distance; for example, 3 units left of 12
                    // gives 0.25.
                    var movementRatioAlongTotalDistance = currentDistance / jumpAttack._initialTotalDistance;
                    // Vertical spriteTr movement
                    var jumpAttackArc = jumpAttack._selector.spriteTr.localPosition;
                    jumpAttackArc.y = jumpAttack.attackCurve.Evaluate(movementRatioAlongTotalDistance);
                    jumpAttack._selector.spriteTr.localPosition = jumpAttackArc;

                    // So we don't hit targets that are not hittable already
                    if (movementRatioAlongTotalDistance > jumpAttack._maxKeyFrame.time)
                    {
                        // Because the ratio shrinks, hits and ground checks run only once it is at
                        // or below the time of the curve's highest key, that is, from the top of
                        // the arc onward.
                        return;
                    }

                    CheckHit(jumpAttack);
                    CheckGround(jumpAttack);
                };
            }

            private void CheckHit(JumpAttack jumpAttack)
            {
                // Every overlapping hurt box gets its own Hit with the same attack id.
                var hits = HitBox.OverlappingHurtBoxesFor(jumpAttack._bodyHitBox, jumpAttack._selector, _hits, new CollisionOptions
                {
                    maxYDifference = HitBox.MAX_Y_ALLOWED_DIFFERENCE,
                    attackerTeam = jumpAttack._selector.Character.combatTeam
                });

                var registerPause = false;
                for(var i = 0; i < hits; i++)
                {
                    var hitReceiver = _hits[i].collider.GetComponent<HitReceiver>();
                    var hitOrigin = jumpAttack._selector.Transform;
                    var hitArea = new Vector2(0.7f, 0.4f);
                    var hitResult = hitReceiver.Hit(new HitDescriptor(jumpAttack._attackId, jumpAttack.damage, jumpAttack._selector.FacingDir, true,
                        false, _hits[i].point, hitOrigin, hitArea, HitDescriptor.Type.MELEE, jumpAttack._selector, false)
                    {
                        hitPauseTime = 0.8f
                    });
                    if (hitResult.success)
                    {
                        registerPause = true;
                        Services.Audio.AudioService.PlaySound(hitResult.deathAfterHit
                            ? jumpAttack.hitDeadSound
                            : jumpAttack.hitSound, hitOrigin.gameObject);
                        // The first argument is 1 + 0.7 = 1.7, and the shake runs once per
                        // successful hit.
                        Feedback.ShakeCamera(1f + hitArea.x, 10f);
                    }
                }

                if (registerPause)
                {
                    // One 0.8 pause is applied after the loop, however many hits succeeded.
                    jumpAttack._selector.PerformPause(0.8f);
                }
            }

            private static void CheckGround(JumpAttack jumpAttack)
            {
                // Does nothing while the selector reports being in the air.
                if (jumpAttack._selector.IsInAir)
                {
                    return;
                }
                
                // When we touch the ground, we force a height speed to make the wrestler jump
                var currentSpeed = jumpAttack._selector.PhysicBody.CurrentSpeed;
                // Flips and damps the vertical speed, so -5 becomes 4.5; a result under 0.2 in
                // magnitude keeps the jump going, and a larger one starts Bounce.
                currentSpeed.y *= -0.9f;
                jumpAttack._selector.PhysicBody.UpdateForce(currentSpeed);

                if (Mathf.Abs(currentSpeed.y) < 0.2f)
                {
                    return;
                }
                
                jumpAttack.OnReachGroundWhileAttacking();
            }
        }

        /// <summary>
        /// The wrestler is making one "more jump" after landing for the short attack
        /// </summary>
        private class Bounce : InlineFsm.State
        {
            public const string NAME = "Bounce";
            /// <summary>
            /// A single event object is reused for every landing notification.
            /// </summary>
            private readonly Events.Land _landEvent = new();
            
            public Bounce(JumpAttack jumpAttack)
            {
                Name = NAME;
                var selector = jumpAttack._selector;
                var physicsBody = selector.PhysicBody;
             
                OnEnter = fsm =>
                {
                    _landEvent.SetProperties(selector.Position, selector.FacingDir, selector.Character);
                    Outriders.Events.EventQueue.instance.NotifyEvent("Character_Land", _landEvent);
                    
                    // Bounce effect so the gravity does not apply directly, which makes the bounce look weird
                    physicsBody.OverrideGravity(60);
                    // Launches along the facing direction with 2 on x and 12 upward.
                    physicsBody.UpdateForce(new Vector2(2 * selector.FacingDir, 12));
                };

                OnFixedUpdate = fsm =>
                {
                    // Steps the body with KeepInsideClosestLimits before checking whether it has
                    // landed.
                    physicsBody.Update(Game.Combat.Movement.Restriction.KeepInsideClosestLimits);

                    // Added Y speed criteria to ensure the finish happens on falling
                    if (selector.IsInAir || physicsBody.CurrentSpeed.y > 0.01f)
                    {
                        return;
                    }
                    
                    jumpAttack.OnBounceFinished();
                };

                OnExit = fsm =>
                {
                    // Runs on leaving Bounce: it plays the ground sound, resets the physics body
                    // and puts the sprite back.
                    Services.Audio.AudioService.PlaySound(jumpAttack.hitGroundSound.Name, jumpAttack._selector.Transform.gameObject);
                    selector.PhysicBody.Reset();
                    jumpAttack._selector.ResetSpritePosition();
                };
            }
        }
    }
}
