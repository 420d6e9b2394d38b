/*
 * Runs the hand's drag attack as an inner InlineFsm that steps through Preparing, WaitToAttack,
 * Performing, WaitAfterHit and Recovering, each advanced by one of the private callbacks. The hand
 * is detached on entry, rises above the target's x and waits. It then slides vertically, dealing
 * hits through its hit box, until it passes the scene's bottom limit. Finally it hops back up and
 * calls OnDragAttackDone, which makes it Vulnerable. WaitToAttack writes the slide path into the
 * shared Performing instance, and the single _sequence field is reused by Preparing and
 * Recovering.
 */
using Game.Combat;
using Game.Combat.Common;
using Game.Common.Helpers;
using System.Linq;
using ElreZo.StateMachine;
using UnityEngine;
using DG.Tweening;
using Services.Audio;

namespace Game.NonPlayableCharacters.AIRS_Boss.Hand.States
{
    public class DragAttack : State, IConfigurable<AirsBossHand>
    {
        public Transform prepareAttackPositionTr;

        public AK.Wwise.Event prepareEvent;
        public AK.Wwise.Event performEvent;
        public AK.Wwise.Event recoverLandedEvent;
        public AK.Wwise.Event hitEvent;

        AirsBossHand _hand;
        InlineFsm _fsm;
        Vector3 _prepareAttackPosition;
        Sequence _sequence;

        public float timeToWaitBeforeAttack = 2f;
        public float attackSpeed = 20f;

        void Awake()
        {
            // Computed once in Awake, 5 units right of and 5 units above prepareAttackPositionTr;
            // later moves of that transform are ignored.
            _prepareAttackPosition = prepareAttackPositionTr.position + new Vector3(5f, 5f);
        }

        /// <summary>
        /// The Performing instance is kept in a local so WaitToAttack can be given a reference to
        /// it and write the slide path into it.
        /// </summary>
        public void Configure(AirsBossHand dependency)
        {
            _hand = dependency;
            _fsm = new InlineFsm();
            var performing = new Performing(this);

            _fsm.AddState(new Preparing(this));
            _fsm.AddState(new WaitToAttack(this, performing));
            _fsm.AddState(performing);
            _fsm.AddState(new WaitAfterHit(this));
            _fsm.AddState(new Recovering(this));
        }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            // Detached before any movement so the boss's own motion does not shift the hand
            // mid-attack.
            _hand.Detach();
            _fsm.SetCurrentState(Preparing.NAME);
        }

        public override void PerformUpdate()
        {
            base.PerformUpdate();
            _fsm.Update();
        }

        public override void PerformFixedUpdate()
        {
            base.PerformFixedUpdate();
            _fsm.FixedUpdate();
        }

        public override void PerformExit()
        {
            base.PerformExit();
            // Unsetting the inner state lets the next entry start from Preparing again, and the
            // killed sequence cannot call back into a hand that has left the attack.
            _fsm.UnsetState();
            _sequence?.Kill();
            _sequence = null;
        }

        void OnHandPreparedForAttack() => _fsm.SetCurrentState(WaitToAttack.NAME);
        void OnWaitedAttackTime() => _fsm.SetCurrentState(Performing.NAME);
        void OnHitBottomLimit() => _fsm.SetCurrentState(WaitAfterHit.NAME);
        void OnWaitedAfterHit() => _fsm.SetCurrentState(Recovering.NAME);
        void OnRecoveredStateDone() => _hand.OnDragAttackDone();

        private class Preparing : InlineFsm.State
        {
            public const string NAME = "Preparing";

            public Preparing(DragAttack dragAttack)
            {
                Name = NAME;
                OnEnter = (fsm) =>
                {
                    AudioService.PlaySound(dragAttack.prepareEvent, dragAttack._hand.gameObject);
                    dragAttack._hand.PlayAnimation("Hand_Drag_Prepare");

                    // calcular posición en X a partir del target

                    var targetPosition = new Vector3(dragAttack._hand.target.Position.x, dragAttack._prepareAttackPosition.y + 5f, dragAttack._prepareAttackPosition.z);

                    // Kills any earlier tween before the field is overwritten, so two sequences
                    // never drive the hand at once.
                    dragAttack._sequence?.Kill();
                    // With SetSpeedBased the 1f values act as speeds in units per second rather
                    // than durations, so travel time grows with distance; SetAutoKill(false) keeps
                    // the finished sequence valid for later Kill calls.
                    dragAttack._sequence = DOTween.Sequence().Append(dragAttack._hand.HandTr.DOMove(targetPosition, 1f).SetEase(Ease.OutSine).SetSpeedBased())
                                      .Join(dragAttack._hand.SpriteTr.DOLocalMove(Vector3.zero, 1f).SetEase(Ease.OutSine).SetSpeedBased())
                                      .OnComplete(dragAttack.OnHandPreparedForAttack)
                                      .SetAutoKill(false);
                };
            }
        }

        private class WaitToAttack : InlineFsm.State
        {
            public const string NAME = "WaitToAttack";

            public WaitToAttack(DragAttack dragAttack, Performing performingState)
            {
                Name = NAME;

                OnEnter = (fsm) =>
                {
                    // The aim point shares the hand's x and takes the target's y, so the slide is
                    // purely vertical: from (3, 12) with the target at y 1, the direction is (0,
                    // -1) and the destination is (3, -988).
                    var startingPosition = dragAttack._hand.Position;
                    var targetPosition = new Vector3(startingPosition.x, dragAttack._hand.target.Position.y);
                    var normalized = (targetPosition - startingPosition).normalized;
                    var destination = startingPosition + normalized * 1000f;
                    performingState._destinationPosition = destination;
                    performingState._targetPosition = targetPosition;
                };

                OnUpdate = (fsm) =>
                {
                    // TimeSinceStarted counts from entry into this inner state; the default wait
                    // is 2 seconds.
                    if (TimeSinceStarted < dragAttack.timeToWaitBeforeAttack)
                        return;

                    dragAttack.OnWaitedAttackTime();
                };
            }
        }

        private class Performing : InlineFsm.State
        {
            public const string NAME = "Performing";

            internal Vector3 _destinationPosition;
            internal Vector3 _targetPosition;

            string _attackId;
            float _bottomLimit;

            public Performing(DragAttack dragAttack)
            {
                Name = NAME;

                OnEnter = (fsm) =>
                {
                    // A new attack id for each drag, so repeated overlaps during one slide all
                    // carry the same id.
                    _attackId = AttackRegistry.GenerateAttackId(dragAttack._hand.name + "_Drag_Attack");
                    dragAttack._hand.PlayAnimation("Hand_Drag_Perform");
                    // The bottom limit comes from the scene limits at the aim point, not at the
                    // hand's current position.
                    var sceneLimits = SceneLimits.Get(_targetPosition);
                    _bottomLimit = sceneLimits.bottom;

                    AudioService.PlaySound(dragAttack.performEvent, dragAttack._hand.gameObject);
                };

                OnUpdate = (fsm) =>
                {
                    var currentPosition = dragAttack._hand.Position;
                    // Moves at attackSpeed units per second of frame time, 20 by default, toward
                    // the far destination.
                    var moveSpeed = (dragAttack.attackSpeed) * Time.deltaTime;
                    var nextPosition = Vector3.MoveTowards(currentPosition, _destinationPosition, moveSpeed);
                    dragAttack._hand.Position = nextPosition;

                    var hitHurtboxes = dragAttack._hand.hitBoxComponent.HitWithOverlappingEnemies(_attackId, dragAttack._hand.selector, dragAttack._hand.hitResults, dragAttack._hand.team);

                    if (hitHurtboxes > 1)
                    {
                        AudioService.PlaySound(dragAttack.hitEvent, dragAttack._hand.gameObject);
                    }

                    // Falling below the bottom limit ends the slide with a camera shake.
                    if (nextPosition.y < _bottomLimit)
                    {
                        Combat.Feedback.ShakeCamera(20f, 15f, 0.5f, 1.2f);
                        dragAttack.OnHitBottomLimit();
                    }
                };
            }
        }

        private class WaitAfterHit : InlineFsm.State
        {
            public const string NAME = "WaitAfterHit";

            public WaitAfterHit(DragAttack dragAttack)
            {
                Name = NAME;

                // Advances on its first update, so this state lasts a single frame.
                OnUpdate = (fsm) =>
                {
                    dragAttack.OnWaitedAfterHit();
                };
            }
        }

        private class Recovering : InlineFsm.State
        {
            public const string NAME = "Recovering";

            public Recovering(DragAttack dragAttack)
            {
                Name = NAME;

                OnEnter = (fsm) =>
                {
                    dragAttack._hand.PlayAnimation("Hand_Drag_Recover");

                    var handTr = dragAttack._hand.HandTr;
                    var spriteTr = dragAttack._hand.SpriteTr;

                    // Aims 5 units above the landing point, then clamps that point into the scene
                    // limits found there.
                    var startingPosition = handTr.position + new Vector3(0f, 5f);

                    var sceneLimits = SceneLimits.Get(startingPosition);

                    var targetPosition = startingPosition;

                    targetPosition.x = Mathf.Clamp(targetPosition.x, sceneLimits.left, sceneLimits.right);
                    targetPosition.y = Mathf.Clamp(targetPosition.y, sceneLimits.bottom, sceneLimits.top);

                    dragAttack._sequence?.Kill();
                    // Over 0.4 seconds the hand moves to that point while the sprite makes one
                    // 7-unit jump back to local zero; the landing sound plays after both, and then
                    // OnComplete ends the attack.
                    dragAttack._sequence = DOTween.Sequence().Append(handTr.DOMove(targetPosition, 0.4f).SetEase(Ease.Flash))
                                  .Join(spriteTr.DOLocalJump(Vector3.zero, 7f, 1, .4f).SetEase(Ease.Flash))
                                  .AppendCallback(() =>
                                  {
                                      AudioService.PlaySound(dragAttack.recoverLandedEvent, dragAttack._hand.gameObject);
                                  })
                                  .OnComplete(dragAttack.OnRecoveredStateDone);
                };
            }
        }
    }
}
