/*
 * Runs the boss's charge as a state built on an inline state machine with three sub-states.
 * Starting plays the prepare clip and sound, Performing rushes the boss forward while slowing down
 * and checks for walls and hurt boxes, and Ending plays the get-up clip. The sub-state machine is
 * only built once all three dependencies are configured, in any order. Performing switches to
 * Ending when speed runs out or a wall is hit, and Ending reports to the brain, with whether an
 * enemy was hit, once its clip finishes; the stop sound's id is kept so exiting can stop it.
 */
using System;
using ElreZo.StateMachine;
using AK.Wwise;
using Game.Combat;
using Game.Combat.Common;
using Game.Combat.Common.Extensions.State;
using static Game.Combat.Movement;
using Game.NonPlayableCharacters.BW_Boss.Scripts;
using Game.Scripts.Components.ClipAnimators;
using Services.Audio;
using UnityEngine;

namespace Game.NonPlayableCharacters.BW_Boss
{
    public class ChargeAttack : State,
        IConfigurable<Combat.Selector>,
        IConfigurable<IClipAnimator>,
        IConfigurable<BW_Boss_Brain>
    {
        public float movementSpeed = 12;
        public int damage = 3;
        public AK.Wwise.Event prepareChargeSound;
        public AK.Wwise.Event chargeStartSound;
        public AK.Wwise.Event hitSound;
        public AK.Wwise.Event stopSound;

        private Selector _selector;
        private BW_Boss_Brain _brain;
        private IClipAnimator _clipAnimator;
        private InlineFsm _fsm;
        private BoxCollider2D _wallHitChecker;
        /// <summary>
        /// Cleared on each entry and set by any successful hit during Performing; OnGetUp passes it
        /// to the brain.
        /// </summary>
        private bool _hitAnEnemy;
        private const string ANIMATION_PREPARE = "Charge_Prepare";
        private const string ANIMATION_PERFORM = "Charge_Perform";
        private const string ANIMATION_END = "Charge_End";
        /// <summary>
        /// Id of the stop sound from this entry, 0 when none was started; PerformExit stops it only
        /// when nonzero.
        /// </summary>
        private uint _playingStopSoundId;

        public void Configure(Selector dependency)
        {
            _selector = dependency;
            CreateFsm();
        }

        public void Configure(IClipAnimator dependency)
        {
            _clipAnimator = dependency;
            CreateFsm();
        }

        public void Configure(BW_Boss_Brain dependency)
        {
            _brain = dependency;
            CreateFsm();
        }

        private void CreateFsm()
        {
            // Each Configure call tries to build the machine, but only when all three dependencies
            // are set, since the sub-state constructors read the animator and the selector.
            if (_selector == null || _clipAnimator == null || _brain == null)
            {
                return;
            }

            _fsm = new InlineFsm();
            _fsm.AddState(new Starting(this));
            _fsm.AddState(new Performing(this));
            _fsm.AddState(new Ending(this));
        }

        public override void Initialize(IState parent, Transform objectTr)
        {
            base.Initialize(parent, objectTr);

            // Only this box collider's offset and size are used, for an overlap query run by
            // Performing each fixed step.
            _wallHitChecker = transform.Find("WallHitChecker").GetComponent<BoxCollider2D>();
        }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            // The boss faces the target before the prepare clip, and Performing faces it again on
            // its own entry.
            _selector.FaceTo(_brain.GetTargetSelector().Position);
            // Reset on every entry so PerformExit never stops a sound started during an earlier
            // charge.
            _playingStopSoundId = 0;
            _fsm.SetCurrentState(Starting.NAME);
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
            _fsm.SetCurrentState(Performing.NAME);
        }

        private void OnStopCharge()
        {
            // Called on a wall hit and again on get-up; each call replaces the stored id with the
            // newest one.
            _playingStopSoundId = AudioService.PlaySound(stopSound, _selector.gameObject);
        }

        private void OnHitWall()
        {
            OnStopCharge();
            _fsm.SetCurrentState(Ending.NAME);
        }

        private void OnHitEnemy()
        {
            _hitAnEnemy = true;
        }

        /// <summary>
        /// Running out of speed goes to Ending without the stop sound that a wall hit plays at this
        /// point.
        /// </summary>
        private void OnChargeDamageStateEnded()
        {
            _fsm.SetCurrentState(Ending.NAME);
        }

        /// <summary>
        /// The result is reported under this component's name, together with whether any enemy was
        /// hit.
        /// </summary>
        private void OnGetUp()
        {
            OnStopCharge();
            _brain.OnAttackFinished(name, _hitAnEnemy);
        }

        private class Starting : InlineFsm.State
        {
            public const string NAME = "Starging";
            /// <summary>
            /// The finish listener is added once when the sub-state is built and stays registered;
            /// the finalizer removes it only when the sub-state object is collected.
            /// </summary>
            private readonly Action _unsubscribeFromAnimationCallback;

            public Starting(ChargeAttack chargeAttack)
            {
                Name = NAME;

                _unsubscribeFromAnimationCallback = chargeAttack._clipAnimator.AddOnFinishListener(endedAnimation =>
                {
                    // Only a finished prepare clip, as judged by the helper for this sub-state,
                    // moves the charge on to Performing.
                    if (!AnimationCallbacks.ShouldAnimationCallbackBeProcessed(this, ANIMATION_PREPARE, endedAnimation))
                    {
                        return;
                    }
                
                    chargeAttack.OnChargePrepared();
                });

                OnEnter = fsm =>
                {
                    chargeAttack._clipAnimator.PlayAnimation(ANIMATION_PREPARE);
                    AudioService.PlaySound(chargeAttack.prepareChargeSound, chargeAttack._selector.gameObject);
                };
            }

            ~Starting()
            {
                _unsubscribeFromAnimationCallback?.Invoke();
            }
        }

        private class Performing : InlineFsm.State
        {
            public const string NAME = "Performing";
            private Vector3 _farAwayPosition;

            private readonly ChargeAttack _chargeAttack;
            private readonly Selector _selector;
            private string _attackId;
            private readonly BoxCollider2D _hitBox;

            private readonly RaycastHit2D[] _hits = new RaycastHit2D[5];
            private float _startX;
            private readonly Collider2D[] _wallHits = new Collider2D[1];
            private float _remainingSpeed;

            public Performing(ChargeAttack chargeAttack)
            {
                Name = NAME;
                _chargeAttack = chargeAttack;
                _selector = chargeAttack._selector;
                _hitBox = _selector.FindColliderComponent("ChargeAttack");
                OnEnter = fsm =>
                {
                    _attackId = AttackRegistry.GenerateAttackId("__CHARGE_ATTACK__");
                    // The destination is 100 units ahead on x along the facing held when Starting
                    // ended; it is captured before the boss turns toward the target at the end of
                    // this entry action.
                    _farAwayPosition = _selector.Position + new Vector3(100 * _selector.FacingDir, 0);
                    _startX = _selector.Position.x;
                    _remainingSpeed = chargeAttack.movementSpeed;
                    chargeAttack._clipAnimator.PlayAnimation(ANIMATION_PERFORM);
                    AudioService.PlaySound(_chargeAttack.chargeStartSound, _selector.gameObject);
                    _selector.FaceTo(chargeAttack._brain.GetTargetSelector().Position);
                };

                OnFixedUpdate = fsm =>
                {
                    // Speed drops by 40 per second of fixed time: with the default movementSpeed
                    // 12 and a 0.02 step it loses 0.8 per step and runs out after about 15 steps,
                    // roughly 0.3 seconds.
                    _remainingSpeed -= (Time.fixedDeltaTime * 40);

                    if (_remainingSpeed <= 0)
                    {
                        chargeAttack.OnChargeDamageStateEnded();
                        return;
                    }

                    _selector.MoveTo(_farAwayPosition, _remainingSpeed, Restriction.KeepInsideSceneBounds);

                    // The wall check follows the move, so the step that reaches a wall ends the
                    // charge and skips the enemy check for that step.
                    if (CheckHitWithWall())
                    {
                        chargeAttack.OnHitWall();
                        return;
                    }

                    // Every step with an overlap calls Hit again, using the attack id generated on
                    // entry.
                    if (CheckHit())
                    {
                        chargeAttack.OnHitEnemy();
                        AudioService.PlaySound(_chargeAttack.hitSound, _selector.gameObject);
                    }
                };
            }

            private bool CheckHitWithWall()
            {
                var wallColl = _chargeAttack._wallHitChecker;
                var offset = wallColl.offset;
                // The box is placed at the collider's transform position plus its offset, at zero
                // angle; one result slot is enough because only a count above zero matters.
                var hits = Physics2D.OverlapBoxNonAlloc(
                    wallColl.transform.position + new Vector3(offset.x, offset.y),
                    wallColl.size,
                    0, _wallHits, CombatLayers.WALL_PLUS_SCENARIO_MASK);

                return hits > 0;
            }

            private bool CheckHit()
            {
                // hitPauseTime of 0.3 matches the pause the boss takes below after a successful
                // hit.
                var hitDecriptor = new HitDescriptor(
                    _attackId,
                    _chargeAttack.damage,
                    _selector.FacingDir,
                    true,
                    false,
                    _selector.Transform.position,
                    _selector.Transform,
                    new Vector2(2.1f, 0.5f),
                    HitDescriptor.Type.MELEE
                ) { hitPauseTime = 0.3f };

                var hitAnEnemy = false;

                var options = CollisionOptions.Default;
                options.attackerTeam = _selector.Character.combatTeam;

                // The result buffer holds five entries.
                var hitCount = HitBox.OverlappingHurtBoxesFor(_hitBox, _selector, _hits, options);

                for (var i = 0; i < hitCount; i++)
                {
                    var hitReceiver = _hits[i].collider.GetComponent<HitReceiver>();
                    hitDecriptor.hitPosition = _hits[i].point;
                    var hitResult = hitReceiver.Hit(hitDecriptor);

                    if (hitResult.success)
                    {
                        hitAnEnemy = true;
                    }
                }

                // The boss pauses once per step, however many receivers were hit.
                if (hitAnEnemy)
                {
                    _selector.PerformPause(0.3f);
                    _chargeAttack._hitAnEnemy = true;
                }

                return hitAnEnemy;
            }
        }

        private class Ending : InlineFsm.State
        {
            public const string NAME = "GetUp";

            public Ending(ChargeAttack chargeAttack)
            {
                Name = NAME;
                OnEnter = fsm =>
                {
                    chargeAttack._selector.PhysicBody.Reset();
                    chargeAttack._clipAnimator.PlayAnimation(ANIMATION_END);
                };

                OnFixedUpdate = fsm =>
                {
                    // The end clip is polled each fixed step instead of through a finish listener;
                    // OnGetUp runs on the first step that reports the clip finished.
                    if (!chargeAttack._clipAnimator.IsCurrentClipFinished)
                    {
                        return;
                    }

                    chargeAttack.OnGetUp();
                };
            }
        }
    }
}
