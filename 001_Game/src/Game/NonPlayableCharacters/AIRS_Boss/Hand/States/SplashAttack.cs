/*
 * Runs the boss hand's splash attack as a two-step inner FSM. GoingToTargetPosition detaches the
 * hand, moves it to the target while lifting its sprite, holds, then switches to Smashing.
 * Smashing replays a prebuilt tween that drops the sprite back, checking the hit box on each fixed
 * step. When the drop ends, a ground sound, camera shake and smoke follow, and the hand is told
 * through OnSmashDone. Configure must run before the state is entered, since it builds the inner
 * FSM. Exit kills the approach and pauses the drop, so neither completion callback fires after the
 * state is left.
 */
using DG.Tweening;
using Game.Combat;
using Game.Combat.Common;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.NonPlayableCharacters.AIRS_Boss.Hand.States
{
    public class SplashAttack : State, IConfigurable<AirsBossHand>
    {
        public AK.Wwise.Event prepareSound;
        public AK.Wwise.Event performSound;
        public AK.Wwise.Event hitSoundEvent;
        public AK.Wwise.Event hitGroundEvent;

        private AirsBossHand _hand;
        private InlineFsm _fsm;
        /// <summary>
        /// Recreated on every entry and killed on exit.
        /// </summary>
        private Sequence _approachSequence;
        /// <summary>
        /// Shared with Smashing, which builds it once, so PerformExit can pause it.
        /// </summary>
        private Tweener _smashTweener;

        public void Configure(AirsBossHand dependency)
        {
            // _hand is set before the inner states are built because the Smashing constructor
            // reads _hand.SpriteTr.
            _hand = dependency;
            _fsm = new InlineFsm();
            _fsm.AddState(new GoingToTargetPosition(this));
            _fsm.AddState(new Smashing(this));
        }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            // Every entry starts again from the approach step, whatever step the previous attack
            // stopped in.
            _fsm.SetCurrentState(GoingToTargetPosition.NAME);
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
            // Killing the sequence keeps its OnComplete from switching the inner FSM to Smashing
            // after this state has exited.
            _approachSequence?.Kill();
            _approachSequence = null;
            _smashTweener?.Pause();
        }


        private class GoingToTargetPosition : InlineFsm.State
        {
            public const string NAME = "GoingToTargetPosition";

            public GoingToTargetPosition(SplashAttack splashAttack)
            {
                Name = NAME;
                OnEnter = fsm =>
                {
                    splashAttack._hand.Detach();
                    splashAttack._hand.PlayAnimation("Hand_Punch_Prepare");
                    // The target's position is read once at entry. The hand does not follow a
                    // target that moves during the approach.
                    Vector3 nextTargetPosition = splashAttack._hand.target.Position;
                    Transform handTr = splashAttack._hand.transform;
                    Transform spriteTr = splashAttack._hand.SpriteTr;

                    Services.Audio.AudioService.PlaySound(splashAttack.prepareSound, splashAttack._hand.gameObject);
                    // Timeline: for 0 to 0.5 s the hand moves to the target while the sprite rises
                    // to local (0, 15, 0), as Join runs both together. Then comes a 1 s hold, so
                    // the smash starts 1.5 s after entry.
                    splashAttack._approachSequence = DOTween.Sequence()
                        .Append(handTr.DOMove(nextTargetPosition, 0.5f).SetEase(Ease.OutFlash))
                        .Join(spriteTr.DOLocalMove(new Vector3(0f, 15, 0), 0.5f).SetEase(Ease.OutFlash))
                        .AppendInterval(1)
                        .OnComplete(splashAttack.OnHandInPositionToSmash);
                };
            }
        }

        private class Smashing : InlineFsm.State
        {
            public const string NAME = "Smashing";
            /// <summary>
            /// Each hit check stores at most 4 overlaps.
            /// </summary>
            private readonly RaycastHit2D[] _hits = new RaycastHit2D[4];
            private Tweener _tweener;
            private string _attackId;

            /// <summary>
            /// Kills the shared drop tween when this state object is finalized.
            /// </summary>
            ~Smashing()
            {
                _tweener?.Kill();
                _tweener = null;
            }

            public Smashing(SplashAttack splashAttack)
            {
                Name = NAME;
                var spriteTr = splashAttack._hand.SpriteTr;
                // Built paused with auto-kill off, so the same 0.25 s drop to local zero can be
                // replayed by Restart on every smash.
                _tweener = spriteTr.DOLocalMove(Vector3.zero, 0.25f).SetEase(Ease.InFlash).SetAutoKill(false).OnComplete(() =>
                {
                    Services.Audio.AudioService.PlaySound(splashAttack.hitGroundEvent, splashAttack._hand.gameObject);
                    splashAttack.SmashDone();
                }).Pause();
                splashAttack._smashTweener = _tweener;

                OnEnter = fsm =>
                {
                    Services.Audio.AudioService.PlaySound(splashAttack.performSound, splashAttack._hand.gameObject);
                    // A fresh attack id is made for each smash. Every fixed-step check during that
                    // smash passes the same id.
                    _attackId = AttackRegistry.GenerateAttackId(splashAttack._hand.name + "_Splash_Attack");
                    splashAttack._hand.PlayAnimation("Hand_Punch_Perform");
                    _tweener.Restart();
                };

                OnFixedUpdate = _ =>
                {
                    // The hit sound plays on each fixed step whose check returns one or more hits.
                    if (splashAttack._hand.hitBoxComponent.HitWithOverlappingEnemies(_attackId, splashAttack._hand.selector, _hits, splashAttack._hand.team) > 0)
                    {
                        Services.Audio.AudioService.PlaySound(splashAttack.hitSoundEvent, splashAttack._hand.gameObject);
                    }
                };
            }
        }

        private void OnHandInPositionToSmash()
        {
            _fsm.SetCurrentState(Smashing.NAME, false);
        }

        private void SmashDone()
        {
            Feedback.ShakeCamera(20, 15, 0.5f, 1.2f);
            // The smoke spawns half a unit below the hand's position.
            _hand.SpawnSmoke(_hand.HandTr.position - new Vector3(0, 0.5f, 0));
            _hand.OnSmashDone();
        }
    }
}
