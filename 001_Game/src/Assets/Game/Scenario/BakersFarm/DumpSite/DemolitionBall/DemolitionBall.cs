/*
 * Runs a wrecking-ball hazard through an InlineFsm. The ball follows the player, sounds an alarm
 * and shows a target marker, then drops to hit the player. It waits 2 seconds, rises, waits 1
 * second and follows again. Start builds the states from the child objects Elements/Ball/HitBox
 * and Shadow/Dartboard. StartBehaviour enters Following, and StopBehaviour sends the ball to
 * GoingUpAndStay, which rises fast and then leaves the FSM without a state. Update and FixedUpdate
 * forward to the FSM, so the vertical moves run at physics rate. Start must run before either
 * behaviour call, because it creates the FSM.
 */
using ElreZo.StateMachine;
using UnityEngine;
using Entities.Services.Time;
using Game.Combat;
using Game.Combat.Common;
using Game.Common;
using Game.Events;
using Game.Scripts.Components.SpriteAnimations;
using Services.Audio;
using Outriders.Events;

namespace Assets.Game.Scenario.BakersFarm.DumpSite.DemolitionBall
{
    public class DemolitionBall : MonoBehaviour
    {
        /// <summary>
        /// Holds every state of the cycle and is created in Start. Until then, the Update forwards
        /// and the behaviour calls have no FSM to use.
        /// </summary>
        InlineFsm _inlineFsm;

        /// <summary>
        /// Horizontal follow speed in world units per second, because Following scales it by
        /// Time.deltaTime.
        /// </summary>
        private const float _followSpeed = 10f;

        GameObject _dartboard;
        GameObject _elements;

        /// <summary>
        /// OnGoDown fires when a smash starts, and onGoUp fires when either rising state is
        /// entered.
        /// </summary>
        public System.Action OnGoDown;
        public System.Action onGoUp;

        void Start()
        {
            var tr = transform;

            var elementsTr = tr.Find("Elements");
            var ballTr = elementsTr.Find("Ball");
            var hitbox = ballTr.Find("HitBox").GetComponent<CircleCollider2D>();
            var animator = ballTr.GetComponent<SpriteAnimator>();

            var shadowTr = tr.Find("Shadow");
            var dartboard = shadowTr.Find("Dartboard").gameObject;
            // The shadow's local y is the drop depth. Following keeps the root at the player's
            // position minus this value. For example, with a shadow at local y -4, the root sits 4
            // above the player, which puts the shadow on the player's y when the root has no scale
            // or rotation.
            var distanceToGoDown = shadowTr.localPosition.y;

            _inlineFsm = new InlineFsm();

            _inlineFsm.AddState(new Following(tr, distanceToGoDown));
            _inlineFsm.AddState(new BeforeSmashing(dartboard));
            _inlineFsm.AddState(new Smashing(elementsTr, shadowTr, animator, hitbox, distanceToGoDown, this));
            // Both timed waits use the same Waiting class and differ only by name, next state and
            // duration. These names must match the AFTER_SMASH and AFTER_GOING_UP constants.
            _inlineFsm.AddState(new Waiting("WaitingBeforeFollow", "GoingUp", 2f));
            _inlineFsm.AddState(new GoingUp(elementsTr, animator, -distanceToGoDown, this));
            _inlineFsm.AddState(new GoingUpAndStay(elementsTr, animator, -distanceToGoDown, this));
            _inlineFsm.AddState(new Waiting("WaitingAfterGoingUp", "Following", 1));
        }

        public void StartBehaviour()
        {
            // Following is the entry point of the loop. From there the states hand control to one
            // another until StopBehaviour.
            _inlineFsm.SetCurrentState("Following", false);
            // The target marker stays hidden until BeforeSmashing shows it.
            transform.Find("Shadow").Find("Dartboard").gameObject.SetActive(false);
        }

        public void StopBehaviour()
        {
            // Any current state is replaced by the fast rise, which ends with no active state, so
            // the loop stops.
            _inlineFsm.SetCurrentState("GoingUpAndStay", false);
        }

        void Update ()
        {
            _inlineFsm.Update();
        }

        void FixedUpdate()
        {
            _inlineFsm.FixedUpdate();
        }

        /// <summary>
        /// A reusable timed pause that counts game time through TimeService and then switches to
        /// the state named by afterStateName.
        /// </summary>
        class Waiting: InlineFsm.State
        {
            public const string AFTER_SMASH = "WaitingBeforeFollow";
            public const string AFTER_GOING_UP = "WaitingAfterGoingUp";

            readonly float _timeToWait;
            float _waitedTime;

            public Waiting(string stateName, string afterStateName, float timeToWait = 1)
            {
                Name = stateName;
                _timeToWait = timeToWait;

                OnEnter = fsm =>
                {
                    // The counter is reset on each entry, so every visit waits the full duration.
                    _waitedTime = 0;
                };

                OnUpdate = fsm =>
                {
                    _waitedTime += TimeService.DeltaTime;
                    // The check is >=, so the switch happens on the first frame at or past the
                    // limit. For example, a 2-second wait at 60 frames per second switches after
                    // about 120 frames.
                    if (_waitedTime >= _timeToWait)
                    {
                        fsm.SetCurrentState(afterStateName, false);
                    }
                };
            }
        }

        class Following : InlineFsm.State
        {
            public const string NAME = "Following";

            public Following(Transform tr, float distanceToGoDown)
            {
                Name = NAME;

                var demolitionBallTr = tr;
                OnUpdate = fsm =>
                {
                    // The target is recomputed every frame, so the ball keeps tracking a player
                    // who moves.
                    var target = SelectorsManager.Player.transform.position + new Vector3(0, -distanceToGoDown);
                    var position = demolitionBallTr.position;
                    // MoveTowards caps each step at 10 × deltaTime and never overshoots the
                    // target.
                    position = Vector3.MoveTowards(position, target, _followSpeed * Time.deltaTime);
                    demolitionBallTr.position = position;

                    // Only x and y are compared. Within 0.1 units, the ball stops following and
                    // starts the alarm phase at its current position.
                    if (Vector2.Distance(position, target) <= 0.1f)
                    {
                        fsm.SetCurrentState(BeforeSmashing.NAME, false);
                    }
                };
            }
        }

        class BeforeSmashing : InlineFsm.State
        {
            public const string NAME = "BeforeSmashing";

            const float _timeToWait = 1;

            float _waitedTime;

            public BeforeSmashing(GameObject dartboard)
            {
                Name = NAME;

                // Each entry restarts the 1-second alarm timer, plays the alarm sound and shows
                // the marker. OnExit hides the marker again.
                OnEnter = fsm =>
                {
                    _waitedTime = 0;
                    AudioService.PlaySound("SFX_Ch3_WreckingBall_AlarmAndDrop");
                    dartboard.SetActive(true);
                };

                OnUpdate = fsm =>
                {
                    _waitedTime += TimeService.DeltaTime;
                    // After the second has passed, the state still holds until the player can be
                    // hit, so the drop never starts on a player who cannot take the hit.
                    var canBeHit = SelectorsManager.Player.CombatFSM._selector.CanBeHit();
                    if (_waitedTime < _timeToWait || !canBeHit) return;
                    fsm.SetCurrentState(Smashing.NAME, false);
                };

                OnExit = fsm =>
                {
                    dartboard.SetActive(false);
                };
            }
        }

        class Smashing: InlineFsm.State
        {
            public const float speed = 1.5f;
            public const string NAME = "Smashing";

            /// <summary>
            /// A new id is generated on each entry, so every CheckHit during a single drop shares
            /// the same attack id.
            /// </summary>
            private string attackId;

            public Smashing(Transform elements, Transform shadow, SpriteAnimator animator, CircleCollider2D collider, float distance, DemolitionBall onGoingDown)
            {
                Name = NAME;

                OnEnter = fsm =>
                {
                    attackId = AttackRegistry.GenerateAttackId("DemolitionBall");
                    animator.Play("Smash", 0, -1, true);
                    onGoingDown.OnGoDown?.Invoke();
                };

                OnFixedUpdate = fsm =>
                {
                    // The target is set 2 below the drop depth, so the fixed step of 1.5 local
                    // units per physics update never stops short of it. For example, with a depth
                    // of -4, y goes 0 → -1.5 → -3 → -4.5, and it lands on the third step.
                    var target = new Vector3(elements.localPosition.x, distance - 2);
                    elements.localPosition = Vector3.MoveTowards(elements.localPosition, target, speed);

                    // The hit check runs on every step, including the landing step, before the
                    // depth test.
                    CheckHit(elements, shadow, collider);

                    // Until y reaches the depth, the ball keeps falling. The first step at or
                    // below the depth lands it.
                    if (elements.localPosition.y > distance) return;
                    // On landing, a Land event is queued at the ball's world position, the state
                    // switches to the post-smash wait, and then the camera shakes and the impact
                    // animation plays within the same callback.
                    var landEvt = new global::Game.Events.Land();
                    landEvt.SetProperties(elements.position, 1, null);

                    EventQueue.instance.NotifyEvent("Character_Land", landEvt);
                    fsm.SetCurrentState(Waiting.AFTER_SMASH, false);

                    Feedback.ShakeCamera(15, 15, 0.1f, 1f);
                    animator.Play("HitGround", 0, -1, true);
                };
            }

            private void CheckHit(Transform elements, Transform shadow, CircleCollider2D collider)
            {
                // Only one overlapping collider on the hurt-box layers is examined per step.
                var hit = Physics2D.OverlapCircle(collider.transform.position, collider.radius, CombatLayers.HURTBOX_MASK);
                if (!hit) return;

                var hitReceiver = hit.GetComponent<HitReceiver>();
                // Hurt boxes that do not belong to the player team are ignored.
                if (hitReceiver.team != Team.Player)
                {
                    return;
                }

                // The hit also requires the player's y to lie within the default tolerance of the
                // shadow's y, which is the depth check in this side-on view.
                if (!MathUtil.AreYAligned(hitReceiver.Selector.Transform.position.y, shadow.transform.position.y, CollisionOptions.Default.maxYDifference))
                {
                    return;
                }

                var facing = Facing.GetRelativeFacingDir(elements, hit.transform);
                // The direction is the negated relative facing from the ball to the hit object.
                // The descriptor reuses this drop's attack id.
                var descriptor = new HitDescriptor(attackId, 10, -facing, true, true, elements, new Vector2(0.5f, 0.4f), HitDescriptor.Type.MELEE);

                hitReceiver.Hit(descriptor);
            }
        }

        private class GoingUp : InlineFsm.State
        {
            public const string NAME = "GoingUp";
            private const float speed = 10;

            public GoingUp(Transform elements, SpriteAnimator animator, float distance, DemolitionBall demolitionBall)
            {
                Name = NAME;

                OnEnter = fsm =>
                {
                    // This plays "GoingUp", the same clip name that GoingUpAndStay plays
                    // explicitly.
                    animator.Play(NAME, 0, -1, true);
                    demolitionBall.onGoUp?.Invoke();
                };

                OnFixedUpdate = fsm =>
                {
                    var position = elements.localPosition;
                    var target = new Vector3(position.x, 0);

                    // The rise moves at 10 local units per second back to the rest height y = 0.
                    // Reaching it starts the 1-second wait before following again.
                    position = Vector3.MoveTowards(position, target, speed * Time.deltaTime);

                    elements.localPosition = position;
                    if (elements.localPosition.y >= 0)
                    {
                        fsm.SetCurrentState(Waiting.AFTER_GOING_UP, false);
                    }
                };
            }
        }

        private class GoingUpAndStay : InlineFsm.State
        {
            public const string NAME = "GoingUpAndStay";
            private const float speed = 30;

            public GoingUpAndStay(Transform elements, SpriteAnimator animator, float distance, DemolitionBall demolitionBall)
            {
                Name = NAME;

                // Uses the same clip and onGoUp notification as GoingUp, but at triple the speed.
                OnEnter = fsm =>
                {
                    animator.Play("GoingUp", 0, -1, true);
                    demolitionBall.onGoUp?.Invoke();
                };

                OnFixedUpdate = fsm =>
                {
                    var position = elements.localPosition;
                    var target = new Vector3(position.x, 0);

                    position = Vector3.MoveTowards(position, target, speed * Time.deltaTime);

                    elements.localPosition = position;
                    if (elements.localPosition.y >= 0)
                    {
                        // At the rest height, the FSM is left without a current state, so nothing
                        // runs until StartBehaviour sets Following again.
                        fsm.UnsetState();
                    }
                };
            }
        }
    }

}
