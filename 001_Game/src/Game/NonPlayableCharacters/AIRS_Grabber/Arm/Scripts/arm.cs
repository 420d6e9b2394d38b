/*
 * Drives a thrown grabber arm through four inline FSM states. Thrown flies it toward a destination
 * and tries to grab an enemy. ChargingElectroshock replays a wind-up animation,
 * PerformingElectroshock hits the grabbed target once, and Explode spawns the explosion and hides
 * the arm. Init must run first to find child objects, instantiate the explosion and build the FSM.
 * Spawn then stores the callbacks and the destination and starts Thrown. The owner learns of
 * progress through the callbacks given to Spawn and advances the arm with Stop, while the grabbed
 * receiver can end it through the IGrabber release methods. Deactivating the arm runs OnDisable,
 * which unsets the state and releases any grabbed target.
 */
using System;
using Game.Combat;
using Game.Combat.Common;
using Game.Combat.Common.Extensions.State;
using Game.Combat.Common.Scripts;
using Game.Combat.Grabbing;
using Game.Scripts.Components.SpriteAnimations;
using Services.Audio;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.NonPlayableCharacters.AIRS_Grabber.Arm.Scripts
{
    public class Arm : MonoBehaviour, IGrabber
    {
        private const string STATE_THROWN = "Thrown";
        private const string STATE_CHARGING_ELECTROSHOCK = "Charging_Electroshock";
        private const string STATE_PERFORMING_ELECTROSHOCK = "Perform_Electroshock";
        private const string STATE_CHARGING_EXPLODING = "Exploding";

        public AK.Wwise.Event spawnSound;
        public AK.Wwise.Event hitSound;
        public AK.Wwise.Event electrocuteSound;
        public AK.Wwise.Event explosionSound;

        public GameObject explosionPrefab;

        /// <summary>
        /// Single-slot buffers for the overlap checks, so each check sees at most one enemy and one
        /// wall.
        /// </summary>
        private readonly RaycastHit2D[] _hits = new RaycastHit2D[1];
        private readonly Collider2D[] _wallHits = new Collider2D[1];

        private System.Action _reachedPointCallback;
        private System.Action _onElectroshockReady;
        private System.Action _onElectroshockPerformed;
        private System.Action _onExploded;

        private Vector3 _spawnPosition;
        private Vector3 _destinationPoint;

        /// <summary>
        /// 1 or -1, taken from the destination relative to the spawn point. It sets the facing, the
        /// catch offset and the explosion offset.
        /// </summary>
        private int _direction;
        private float _speed; // Current speed

        private Transform _transform;
        private Selector _selector;
        private SpriteAnimator _clipAnimator;
        private HitBoxComponent _hitBoxComponent;
        private HitBoxComponent _hitBoxWallComponent;
        private GameObject _explosionObject;

        /// <summary>
        /// The receiver currently held. A successful grab sets it, and OnDisable releases and
        /// clears it.
        /// </summary>
        private HitReceiver _catchedHitReceiver;

        public Vector3 Position => _selector.Position;

        private InlineFsm _fsm;

        public void Init()
        {
            _transform = transform;
            var spriteTransform = _transform.Find("Sprite");
            _hitBoxWallComponent = transform.Find("WallHitBox").GetComponent<HitBoxComponent>();
            _hitBoxComponent = spriteTransform.Find("HitBox").GetComponent<HitBoxComponent>();
            _selector = new Selector(_transform, spriteTransform, _transform.Find("Shadow"), false);
            _clipAnimator = spriteTransform.GetComponent<SpriteAnimator>();
            // Created without a parent, so it stays where it exploded after the arm is hidden;
            // OnDestroy destroys it together with the arm.
            _explosionObject = Instantiate(explosionPrefab, Vector3.zero, Quaternion.identity);
            _explosionObject.name = name + "_Explosion";
            _explosionObject.SetActive(false);

            _fsm = new InlineFsm();
            AddStates();
        }

        private void OnDisable()
        {
            // Leaves the FSM without a state, so a later Spawn enters Thrown from scratch.
            _fsm.UnsetState();

            if (_catchedHitReceiver)
            {
                _catchedHitReceiver.Release();
            }

            _catchedHitReceiver = null;
        }

        private void SetArmComponentsInCatchState(HitReceiver catchReceiver)
        {
            // Example: thrown right (_direction 1) at a target facing 1 gives local x -2.3, and a
            // target facing -1 gives 2.3. The y keeps the local height after reparenting, plus
            // 0.2.
            var throwFacingNeg = -_direction; // Arm throw direction left or right (1 or -1)
            var catchedFacing = _catchedHitReceiver.Selector.FacingDir;


            // World position is kept on reparenting, so the local position read next reflects
            // where the arm hit.
            _transform.SetParent(catchReceiver.Transform, true);
            var axeTransformPosition = _transform.localPosition;
            var axePosition = new Vector3(2.3f * throwFacingNeg * catchedFacing, axeTransformPosition.y + 0.2f);

            _transform.localPosition = axePosition;
        }


        private void ResetArmComponentsToInitialPosition()
        {
        }

        public void Spawn(Vector3 spawnPosition, Vector3 destinationPoint, float speed,
            System.Action reachedPointCallback, System.Action onElectroshockReady, System.Action onElectroshockDone, System.Action onExploded)
        {
            _reachedPointCallback = reachedPointCallback;
            _onElectroshockReady = onElectroshockReady;
            _onElectroshockPerformed = onElectroshockDone;
            _onExploded = onExploded;
            _spawnPosition = spawnPosition;
            _destinationPoint = destinationPoint;

            _direction = Facing.GetRelativeFacingDir(destinationPoint, spawnPosition);
            _speed = speed;

            // 1st - We disable the component
            ResetArmComponentsToInitialPosition();
            // Detaches from any previous catch target before restarting, keeping the world
            // position.
            _transform.SetParent(null, true);
            gameObject.SetActive(false);

            // 2nd - We set the state that we want, and that way when is activated it will be in that state
            _fsm.SetCurrentState(STATE_THROWN, false);

            // 3rd - We activate the component
            gameObject.SetActive(true);
        }

        private void OnDestroy()
        {
            Destroy(_explosionObject);
        }

        public void Stop()
        {
            _fsm.SetCurrentState(STATE_CHARGING_ELECTROSHOCK, true);
        }

        public void Deactivate()
        {
            gameObject.SetActive(false);
        }

        public void ForceDestroy()
        {
            // Hidden arms are ignored, so a second call does not explode again.
            if (!gameObject.activeSelf)
            {
                return;
            }

            _fsm.SetCurrentState(STATE_CHARGING_EXPLODING, false);

            if (_catchedHitReceiver)
            {
                _catchedHitReceiver.Release();
            }

            _catchedHitReceiver = null;
        }

        private void FixedUpdate()
        {
            _fsm.FixedUpdate();
        }

        private void AddStates()
        {
            _fsm.AddState(new Thrown(this));
            _fsm.AddState(new ChargingElectroshock(this));
            _fsm.AddState(new PerformingElectroshock(this));
            _fsm.AddState(new Explode(this));
        }


        public bool OnRequestedRelease()
        {
            // Any release requested by the grabbed receiver ends in an explosion and is always
            // accepted.
            _fsm.SetCurrentState(STATE_CHARGING_EXPLODING, false);
            return true;
        }

        public void OnRequestForceRelease()
        {
            // A forced release only acts during the charging wind-up; in any other state the
            // request is ignored.
            if (_fsm.CurrentState?.Name != STATE_CHARGING_ELECTROSHOCK)
            {
                return;
            }

            _fsm.SetCurrentState(STATE_CHARGING_EXPLODING, false);
        }

        private class Thrown : InlineFsm.State
        {
            public Thrown(Arm arm)
            {
                Name = STATE_THROWN;

                OnEnter = fsm =>
                {
                    // 1st - Configure
                    arm._transform.position = arm._spawnPosition;

                    // 2nd - Sound
                    AudioService.PlaySound(arm.spawnSound, arm._selector.gameObject);

                    // 3rd - Animation
                    arm._clipAnimator.Play("Fly", 0, -1, false);

                    // 4th - Bring to the direction
                    Facing.ToDirection(arm._transform, arm._direction);
                };

                OnFixedUpdate = fsm =>
                {
                    arm._selector.MoveTo(arm._destinationPoint, arm._speed, Movement.Restriction.KeepInsideSceneBounds);
                    // Within 0.1 units of the destination, the owner is notified and the grab and
                    // wall checks are skipped for this frame.
                    if (Vector3.Distance(arm._selector.Position, arm._destinationPoint) < 0.1f)
                    {
                        arm._reachedPointCallback?.Invoke();
                        return;
                    }

                    // A grab also fires the reached-point callback without leaving Thrown, so the
                    // wall check below still runs this frame.
                    if (CheckGrabHit(arm))
                    {
                        arm._reachedPointCallback?.Invoke();
                    }
                    
                    if (CheckWallHit(arm))
                    {
                        arm._fsm.SetCurrentState(STATE_CHARGING_EXPLODING, false);
                    }
                };
            }
            
            private static bool CheckGrabHit(Arm arm)
            {
                var hitBoxHitArray =
                    arm._hitBoxComponent.CheckOverlappingWithEnemy(arm._selector, arm._hits, Team.Enemy);
                foreach (var result in hitBoxHitArray)
                {
                    // Empty slots are null, and a receiver that refuses Grab is skipped.
                    if (!result || !result.Grab(arm))
                    {
                        continue;
                    }

                    AudioService.PlaySound(arm.hitSound, arm._selector.gameObject);
                    // The receiver is stored before SetArmComponentsInCatchState runs, because
                    // that method reads its facing.
                    arm._catchedHitReceiver = result;
                    arm.SetArmComponentsInCatchState(result);
                    return true;
                }

                return false;
            }

            private static bool CheckWallHit(Arm arm)
            {
                return arm._hitBoxWallComponent.CheckOverlapWithWall(arm._wallHits);
            }
        }

        private class ChargingElectroshock : InlineFsm.State
        {
            private int _times;

            private readonly Arm _arm;
            private int _animationFps;

            private const string ANIMATION = "About_To_Electroshock";

            public ChargingElectroshock(Arm arm)
            {
                Name = STATE_CHARGING_ELECTROSHOCK;
                _arm = arm;

                // Subscribed once for the arm's lifetime, so the handler receives every animation
                // end and relies on the filter below to react only to its own animation.
                arm._clipAnimator.onAnimationEnded += OnAnimationEnded;

                OnEnter = fsm =>
                {
                    _times = 0;
                    // Each charge restarts at 12 fps.
                    _animationFps = 12;
                    PlayAnimation();
                };
            }

            ~ChargingElectroshock()
            {
                _arm._clipAnimator.onAnimationEnded -= OnAnimationEnded;
            }

            private void OnAnimationEnded(SpriteAnimator animator, SpriteAnimator.Animation animation)
            {
                var shouldBeProcessed = AnimationCallbacks.ShouldAnimationCallbackBeProcessed(this, ANIMATION, animation.name);
                if (!shouldBeProcessed)
                {
                    return;
                }
                
                _times++;

                // Speed rises by 6 fps per loop and caps at 48: 18, 24, 30, 36, 42, then 48 from
                // the sixth loop on.
                _animationFps = Mathf.Min(48, _animationFps + 6);

                // The 25th completed loop ends the wind-up: the owner is told the shock is ready,
                // and the state moves to PerformingElectroshock.
                if (_times < 25)
                {
                    PlayAnimation();
                }
                else
                {
                    _arm._onElectroshockReady?.Invoke();
                    _arm._fsm.SetCurrentState(STATE_PERFORMING_ELECTROSHOCK, false);
                }
            }


            private void PlayAnimation()
            {
                _arm._clipAnimator.Play(ANIMATION, 0, _animationFps, true);
            }
        }


        private class PerformingElectroshock : InlineFsm.State
        {
            private string _attackId;
            
            public PerformingElectroshock(Arm arm)
            {
                Name = STATE_PERFORMING_ELECTROSHOCK;

                OnEnter = fsm =>
                {
                    // If nothing was grabbed there is nobody to shock, so the arm explodes
                    // instead.
                    if (arm._catchedHitReceiver == null)
                    {
                        fsm.SetCurrentState(STATE_CHARGING_EXPLODING, false);
                        return;
                    }
                    
                    // Each shock gets a fresh attack id built from the arm's name.
                    _attackId = AttackRegistry.GenerateAttackId("GRABBER_ARM_ATTACK_" + arm.name);

                    arm._clipAnimator.Play("Stopped", 0, -1, false);
                    arm._speed = 0;
                    arm._clipAnimator.Play("About_To_Electroshock", 0, -1, false);

                    AudioService.PlaySound(arm.electrocuteSound, arm.gameObject);
                };

                OnFixedUpdate = fsm =>
                {
                    // The hit lands on the first FixedUpdate in this state. Deactivating the arm
                    // right after runs OnDisable, which unsets the state and releases the target,
                    // so the hit lands only once.
                    var targetSelector = arm._catchedHitReceiver.Selector;
                    var hitDescriptor = new HitDescriptor(
                        _attackId,
                        6,
                        Facing.GetDirOf(arm._transform),
                        true,
                        false,
                        (Vector2) targetSelector.Position, 
                        targetSelector.Transform,
                        new Vector2(0.7f, 0.5f),
                        HitDescriptor.Type.ELECTRICITY,
                        null,
                        false
                    );
                    arm._catchedHitReceiver.Hit(hitDescriptor);

                    arm._onElectroshockPerformed?.Invoke();
                    arm.gameObject.SetActive(false);
                };
            }
        }


        private class Explode : InlineFsm.State
        {
            public Explode(Arm arm)
            {
                Name = STATE_CHARGING_EXPLODING;

                OnEnter = fsm =>
                {
                    // 1st - Place the explosion next to the arm
                    var positionExplosion = new Vector3(arm._direction, -1);

                    // The explosion sits one unit ahead of the arm in its throw direction and one
                    // unit lower.
                    arm._explosionObject.transform.position = arm._transform.position + positionExplosion;
                    arm._explosionObject.SetActive(true);
                    // Hiding the arm runs OnDisable, which unsets the FSM state and releases the
                    // grabbed receiver before the lines below run.
                    arm._transform.gameObject.SetActive(false);

                    // Invoked directly, so Spawn must be given a non-null onExploded.
                    arm._onExploded.Invoke();

                    // Detach from the caught target, if any
                    arm._transform.SetParent(null, true);

                    // 2nd - Sound
                    AudioService.PlaySound(arm.explosionSound, arm.gameObject);
                };
            }
        }
    }
}
