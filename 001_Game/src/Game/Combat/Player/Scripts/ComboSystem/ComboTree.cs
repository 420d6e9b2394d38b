/*
 * Drives one node of a melee combo. The node is a state that also holds a state machine of
 * follow-up attacks. On entry it resets its request flags, plays its clip and starts a new attack
 * id. Each update it records jump, move, vertical and attack input, tests active hitboxes against
 * hurt boxes, and once the clip ends it picks one outcome: an automatic next state, a cancellation
 * passed up through the parent chain, or a follow-up attack. Animation triggers come back through
 * animator callbacks and are run by an AttackTriggers value. The IClipAnimator Configure needs
 * attackDefinition to be set first.
 */
using System;
using System.Collections.Generic;
using Game.Combat.Common;
using Game.Combat.Common.Extensions.StateMachineMB;
using Game.Combat.Player.AnimationTriggers;
using Game.Combat.Player.Scripts.Systems;
using Game.Combat.Player.Scripts.Transitions;
using Game.Events;
using Game.Player;
using Game.Scripts.Components;
using Game.Scripts.Components.ClipAnimators;
using Outriders.Events;
using Services.Audio;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.Combat.Player.Scripts.ComboSystem
{
    public class ComboTree : StateMachineMB, IConfigurable<InputWrapper>, IConfigurable<IClipAnimator>,
        IConfigurable<IComboCancelAction>, IConfigurable<Selector>, IConfigurable<MeleeFSM>,
        IConfigurable<SpecialAttackLevel>, IComboCancelAction, ICombo
    {
        enum AttackType
        {
            None,
            Fast,
            FastUp,
            FastDown,
            Strong
        }

        /// <summary>
        /// This static buffer is shared by every ComboTree, and overlap results are written into it
        /// on each hit check.
        /// </summary>
        static readonly RaycastHit2D[] _hits = new RaycastHit2D[10];

        private bool _strongHit;
        private float _pauseTime;

        public AttackDefinition attackDefinition;

        public bool cancelOnMovement;
        public bool allowContinueWithoutHit;
        public bool cancelByJump = true;
        public bool disableHitBoxesAfterAnimationFinish = true;

        public string onStartAttackSound;
        public string onHitSound;
        public string onHitWithDeadSound;

        public float cancellationTime = 0.1f;

        ToSpecialAttack _toSpecialAttack;

        /// <summary>
        /// Set by an "EnableInput" animation event so that attack input can be stored before the
        /// last frames of the clip.
        /// </summary>
        bool _inputEnabledFromAnimation;
        /// <summary>
        /// The requested attack type, cancel reason and vertical direction are latched: each keeps
        /// its first non-empty value until Reset.
        /// </summary>
        AttackType _requestedAttackType;
        CancelReasons _requestedCancelReason;
        int _requestVerticalMovement;

        const string ATTACK_STARTED_EVENT = "Attack_Started";
        const string ENABLE_INPUT_EVENT = "EnableInput";

        protected InputWrapper _input;
        protected bool _completed;
        IClipAnimator _clipAnimator;
        IClip _clip;

        bool _finishedAnimation;
        bool _previouslyHit;
        /// <summary>
        /// This counts only updates after the clip has finished in which no transition was taken.
        /// CancelByTime ends the combo once it reaches one second.
        /// </summary>
        float _timeSinceAttackFinished;
        IComboCancelAction _parentCancelComboHandler;
        AttackTriggers _attackTriggers;
        protected Selector _selector;
        public string _attackId;
        Coroutine _pauseRoutine;
        MeleeFSM _meleeFSM;
        PlayerHitAnEnemy _playerHitAnEnemy;

        public StateMachineMB Button1AttackState;
        public StateMachineMB Button1PlusUpAttackState;
        public StateMachineMB Button1PlusDownAttackState;
        public StateMachineMB Button2AttackState;
        public StateMachineMB AutomaticNextState;

        public void Configure(InputWrapper dependency)
        {
            _input = dependency;
            _toSpecialAttack.SetInputWrapper(dependency);

            this.ConfigureHierarchy(dependency);
        }

        void OnTrigger(ref TriggerCallback triggerCallback)
        {
            // Callbacks from the shared animator are ignored unless this node is active and has
            // not already handed off to a follow-up.
            if (!Active || IsCompleted()) return;

            if (debugMode)
                Debug.Log(
                    $"TRIGGER RECEIVED in {name} frame {triggerCallback.frameIndex} str: {triggerCallback.strValue} bool {triggerCallback.boolValue} vector3 {triggerCallback.vector3Value}");

            if (triggerCallback.strValue == ENABLE_INPUT_EVENT)
            {
                _inputEnabledFromAnimation = true;
                return;
            }

            _attackTriggers.ProcessTriggerEvent(triggerCallback.frameIndex, ref triggerCallback);
        }

        void OnAnimationFinished(string animationFinishedName)
        {
            if (!Active || IsCompleted()) return;

            OnAnimationFinished();
        }

        public void Configure(IClipAnimator dependency)
        {
            _clipAnimator = dependency;
            // The clip is looked up once by the definition's animation name and reused on every
            // entry.
            _clip = _clipAnimator.GetClipByName(attackDefinition.animationName);

            // The cast requires the animator to be a SpriteClipAnimator and throws otherwise. It
            // is needed to subscribe to trigger and finish callbacks.
            var spriteClipAnimator = (SpriteClipAnimator) _clipAnimator;
            spriteClipAnimator.AddTriggerListener(OnTrigger);
            spriteClipAnimator.AddOnFinishListener(OnAnimationFinished);

            this.ConfigureHierarchy(dependency);
        }

        public void Configure(IComboCancelAction dependency)
        {
            _parentCancelComboHandler = dependency;
        }

        public void Configure(Selector dependency)
        {
            _selector = dependency;
            _toSpecialAttack.SetSelector(dependency as PlayerSelector);

            this.ConfigureHierarchy(dependency);
        }

        public void Configure(MeleeFSM dependency)
        {
            _meleeFSM = dependency;

            this.ConfigureHierarchy(dependency);
        }

        public void Configure(SpecialAttackLevel dependency)
        {
            _toSpecialAttack.SetSpecialAttackLevel(dependency);

            this.ConfigureHierarchy(dependency);
        }

        protected override void OnStateAdded(IState state)
        {
            base.OnStateAdded(state);

            // Child attacks that accept a cancel handler get this node as their parent.
            // OnComboCancelled calls therefore bubble up the tree.
            if (state is IConfigurable<IComboCancelAction> configurable) configurable.Configure(this);
        }

        public void RegenerateAttackId()
        {
            // A new id lets the same swing hit targets again. Clearing _previouslyHit re-arms the
            // strong-hit shake and the hit event.
            _attackId = AttackRegistry.GenerateAttackId(name);
            _previouslyHit = false;
        }

        public Selector Selector => _selector;

        public IEnumerable<AnimationTrigger> AnimationTriggers => attackDefinition.animationTriggers;

        public void UpdateStrongHitValue(bool value)
        {
            _strongHit = value;
        }

        public void UpdatePauseOnHit(float value)
        {
            _pauseTime = value;
        }

        public override void Initialize(IState parent, Transform objectTr)
        {
            base.Initialize(parent, objectTr);

            // Unity's null check gives a damage of 0 when no definition is assigned.
            var damage = attackDefinition ? attackDefinition.damage : 0;
            _playerHitAnEnemy = new PlayerHitAnEnemy(name, damage);
        }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);

            // Strong-hit and pause values are reset from the definition on each entry, because
            // triggers can change them during an attack.
            _strongHit = attackDefinition.isStrong;
            _pauseTime = attackDefinition.pauseTimeOnHit;

            // A fresh AttackTriggers restarts frame tracking at -1 for this attack.
            _attackTriggers = new AttackTriggers(this);
            Reset();

            if (attackDefinition.resetPhysicsForceOnStart) _selector.PhysicBody.Reset();

            _clipAnimator.PlayAnimation(_clip, 0);

            PlaySound(onStartAttackSound);
            _selector.TriggerMessage(ATTACK_STARTED_EVENT);
        }

        internal void Reset(bool recursive = false)
        {
            // Unsetting the current state lets a later entry start with no follow-up active.
            UnsetCurrentState();

            _completed = false;
            _timeSinceAttackFinished = 0f;

            _finishedAnimation = false;

            _attackId = AttackRegistry.GenerateAttackId(name);
            _previouslyHit = false;

            _requestedAttackType = AttackType.None;
            _requestedCancelReason = CancelReasons.NONE;
            _requestVerticalMovement = 0;

            _inputEnabledFromAnimation = false;

            if (!recursive) return;

            // The recursive reset needs a child transform named "States", because Find returns
            // null otherwise. It resets only that transform's direct ComboTree children, each
            // without recursion.
            var statesTransform = transform.Find("States");
            for (var i = statesTransform.childCount - 1; i >= 0; i--)
            {
                var comboTree = statesTransform.GetChild(i).GetComponent<ComboTree>();
                if (comboTree) comboTree.Reset();
            }
        }

        public override void PerformUpdate()
        {
            base.PerformUpdate();

            // A special attack takes priority over everything, including a completed node.
            if (CancelBySpecialAttack()) return;
            if (IsCompleted()) return;

            // Input is recorded every update while the clip plays, so a press during the attack is
            // acted on once it ends.
            StoreMovementRequest();
            StoreAttackButtonRequest();
            StoreCancelComboRequest();

            CheckHit();

            // Every step below runs only after the clip has finished. They run in priority order,
            // and the first one that acts ends the update.
            if (IsAnimationStillExecuting()) return;
            if (CheckAutomaticExitAfterAnimation(AutomaticNextState)) return;
            if (CancelByJump()) return;
            if (CancelByMovement()) return;
            // This runs before the attack checks, so without a successful hit, and with
            // allowContinueWithoutHit off, no follow-up attack can start.
            if (CancelByNotHit()) return;

            CheckFacing();
            if (CancelByNoConnections()) return;
            if (CancelByTime()) return;

            if (CheckFastUpAttack()) return;
            if (CheckFastDownAttack()) return;
            if (CheckFastAttack()) return;
            if (CheckStrongAttack()) return;

            _timeSinceAttackFinished += Time.deltaTime;
        }

        public override void PerformFixedUpdate()
        {
            base.PerformFixedUpdate();
            // Physics steps every fixed update while this node is active, kept inside the closest
            // movement limits.
            _selector.PhysicBody.Update(Movement.Restriction.KeepInsideClosestLimits);
        }

        public override void PerformExit()
        {
            base.PerformExit();

            UnsetCurrentState();
            // Hitboxes and the ghost trail are turned off on exit so that nothing enabled by
            // triggers outlives the attack.
            DisableHitBoxes();
            DisableGhostTrail();
        }

        bool IsCompleted()
        {
            return _completed;
        }

        void StoreAttackButtonRequest()
        {
            // Either the input window at the end of the clip or an "EnableInput" event opens
            // attack input.
            if (!EnoughFramesProcessedToProcessInput() && !_inputEnabledFromAnimation) return;
            if (_requestedAttackType != AttackType.None) return;

            // A fast press wins over a strong press in the same update. A type is stored only if a
            // follow-up state for it is assigned.
            if (_input.handler.attackButtonIsPressedDown && Button1AttackState)
            {
                _requestedAttackType = AttackType.Fast;
                return;
            }

            if (_input.handler.strongAttackIsPressedDown && Button2AttackState)
            {
                _requestedAttackType = AttackType.Strong;
            }
        }

        void StoreMovementRequest()
        {
            // Only the sign of the first non-zero vertical input is kept, and it is not gated by
            // the input window.
            if (_requestVerticalMovement != 0) return;

            var verticalMovementDirection = _input.VerticalMovementDirection;
            if (verticalMovementDirection > 0)
            {
                _requestVerticalMovement = 1;
                return;
            }

            if (verticalMovementDirection < 0)
            {
                _requestVerticalMovement = -1;
            }
        }

        void StoreCancelComboRequest()
        {
            // Cancel input is gated only by the frame window and not by "EnableInput". When both
            // are held, a jump takes precedence over movement.
            if (!EnoughFramesProcessedToProcessInput()) return;
            if (_requestedCancelReason != CancelReasons.NONE) return;

            if (_input.IsJumping)
            {
                _requestedCancelReason = CancelReasons.JUMP;
                return;
            }

            if (_input.IsMoving)
            {
                _requestedCancelReason = CancelReasons.MOVEMENT;
            }
        }

        bool EnoughFramesProcessedToProcessInput()
        {
            // This opens input for the last frames of the clip. With a clip of 10 frames, it
            // returns true once the current frame reaches 6.
            return _clipAnimator.CurrentFrame >= _clip.Frames - 4;
        }

        void DisableHitBoxes()
        {
            _selector.DisableAllColliders();
        }

        void DisableGhostTrail()
        {
            _selector.ToggleGhostTrail(false);
        }

        bool IsAnimationStillExecuting()
        {
            return !_clipAnimator.IsCurrentClipFinished;
        }

        void OnAnimationFinished()
        {
            _finishedAnimation = true;
            if (disableHitBoxesAfterAnimationFinish) DisableHitBoxes();
        }

        void CheckHit()
        {
            var hitBoxes = _selector.AllHitBoxes;
            // Inactive hitboxes are skipped, so only colliders switched on by triggers can land
            // hits.
            for (int i = 0, l = hitBoxes.Length; i < l; i++)
            {
                if (!hitBoxes[i].gameObject.activeInHierarchy) continue;

                var options = CollisionOptions.Default;
                options.maxYDifference = 1f;
                // When the definition allows hitting the same team, Team.None is passed in place
                // of the attacker's team.
                options.attackerTeam = attackDefinition.hitTheSameTeamCharacters
                    ? Team.None
                    : _selector.HitReceiver.team;

                var hitBox = Combat.Common.HitBox.OverlappingHurtBoxesFor(hitBoxes[i], _selector, _hits, options);

                var isSuccessHit = false;
                // The returned overlap count is walked backwards through the shared buffer, and
                // each overlapped collider is sent a HitDescriptor.
                for (var hitCount = hitBox - 1; hitCount >= 0; hitCount--)
                {
                    var hitReceiver = _hits[hitCount].collider.GetComponent<HitReceiver>();

                    var hitDescriptor = new HitDescriptor(_attackId, attackDefinition.damage, _selector.FacingDir,
                        _strongHit, attackDefinition.isGore, _hits[hitCount].point, _selector.Transform,
                        attackDefinition.attackForce, HitDescriptor.Type.MELEE, _selector)
                    {
                        pixelsDisplacement = attackDefinition.pixelsDisplacement,
                        hitPauseTime = _pauseTime
                    };
                    var hitResult = hitReceiver.Hit(hitDescriptor);

                    if (hitResult.success)
                    {
                        // The shake fires only for strong hits before this attack's first recorded
                        // success. Every success within that first hitbox can therefore shake.
                        if (!_previouslyHit && _strongHit)
                            Feedback.ShakeCamera(attackDefinition.shakeForceOnStrongHit);

                        isSuccessHit = true;
                    }
                }

                // _previouslyHit latches after the first hitbox with a success, so the enemy-hit
                // event is raised once per attack id.
                if (!_previouslyHit)
                {
                    _previouslyHit = isSuccessHit;
                    if (isSuccessHit) EventQueue.instance.NotifyEvent("Player_Hit_An_Enemy", _playerHitAnEnemy);
                }

                // Without a successful hit or pause time, the loop moves on to the next hitbox.
                if (!isSuccessHit || _pauseTime <= 0) continue;

                // A running pause is stopped before a new one starts, so overlapping hits restart
                // the pause instead of stacking.
                if (_pauseRoutine != null) StopCoroutine(_pauseRoutine);

                _pauseRoutine = _selector.PerformPause(_pauseTime);
            }
        }

        static void PlaySound(string soundId)
        {
            // An empty sound id means no sound is played.
            if (soundId == string.Empty) return;

            AudioService.PlaySound(soundId);
        }

        bool CancelByMovement()
        {
            // The field is recomputed on each check, so a movement cancel applies only when
            // grounded.
            cancelOnMovement = !_selector.IsInAir;
            if (!cancelOnMovement || _requestedCancelReason != CancelReasons.MOVEMENT ||
                _requestedAttackType != AttackType.None) return false;

            CancelCombo(CancelReasons.MOVEMENT);
            return true;
        }

        bool CancelByJump()
        {
            // A jump cancel likewise applies only on the ground and only when a jump was recorded.
            if (!cancelByJump || _selector.IsInAir || _requestedCancelReason != CancelReasons.JUMP) return false;

            CancelCombo(CancelReasons.JUMP);
            return true;
        }

        bool CancelByNotHit()
        {
            if (allowContinueWithoutHit || _previouslyHit) return false;

            CancelCombo(CancelReasons.NO_HIT);
            return true;
        }

        void CheckFacing()
        {
            // After the clip ends, horizontal input can turn the character before the next attack
            // is chosen.
            if (!_input.IsMovingX) return;

            Facing.ToDirection(_selector.Transform, _input.HorizontalMovementDirection);
        }

        bool CancelByNoConnections()
        {
            // A node with no child states cannot continue, so it ends the combo with the TIME
            // reason.
            if (StateCount > 0) return false;

            CancelCombo(CancelReasons.TIME);
            return true;
        }

        bool CancelByTime()
        {
            if (_timeSinceAttackFinished < 1f) return false;

            CancelCombo(CancelReasons.TIME);
            return true;
        }

        void CancelCombo(CancelReasons reason = CancelReasons.NONE)
        {
            DisableHitBoxes();
            _parentCancelComboHandler?.OnComboCancelled(reason);
        }
        
        bool CheckAutomaticExitAfterAnimation(StateMachineMB stateToGo)
        {
            // An assigned AutomaticNextState is taken as soon as the clip ends, before any cancel
            // or input check.
            if (!stateToGo) return false;

            ContinueAttack(stateToGo.name);
            return true;
        }

        bool CancelBySpecialAttack()
        {
            return _toSpecialAttack.Check();
        }

        bool CheckFastUpAttack()
        {
            // The up and down variants are checked before the plain fast attack. If no variant
            // state is assigned, the same request falls through to Button1AttackState.
            if (!Button1PlusUpAttackState) return false;
            if (_requestedAttackType != AttackType.Fast || _requestVerticalMovement != 1) return false;

            ContinueAttack(Button1PlusUpAttackState.name);
            return true;
        }

        bool CheckFastDownAttack()
        {
            if (!Button1PlusDownAttackState) return false;
            if (_requestedAttackType != AttackType.Fast || _requestVerticalMovement != -1) return false;

            ContinueAttack(Button1PlusDownAttackState.name);
            return true;
        }

        bool CheckFastAttack()
        {
            if (!Button1AttackState) return false;
            if (_requestedAttackType != AttackType.Fast) return false;

            ContinueAttack(Button1AttackState.name);
            return true;
        }

        bool CheckStrongAttack()
        {
            if (!Button2AttackState) return false;
            if (_requestedAttackType != AttackType.Strong) return false;

            ContinueAttack(Button2AttackState.name);
            return true;
        }

        void ContinueAttack(string attackName)
        {
            // Marking the node completed stops its own updates and trigger handling. The follow-up
            // is then selected by name in this node's state machine.
            _completed = true;
            DisableHitBoxes();
            stateMachine.SetCurrentState(attackName);
        }

        public virtual void OnComboCancelled(CancelReasons reason)
        {
            // The cancel is forwarded unchanged to this node's parent handler, if one is set.
            _parentCancelComboHandler?.OnComboCancelled(reason);
        }
    }
}
