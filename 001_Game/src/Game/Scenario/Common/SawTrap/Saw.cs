/*
 * Saw projectile driven by a two-state InlineFsm. Stopped only shows the stopped clip. Launched
 * moves the saw toward _destinationPoint at speed each physics step, damages overlapping enemies
 * of its team through the HitBox child, and shows a ghost trail. SpawnStopped and Launch set the
 * state before activating the object, and OnEnable resets the lifetime so each spawn gets
 * disableAtTime seconds before the saw deactivates itself. The ghost trail is detached at Awake
 * and destroyed together with the saw.
 */
using Game.Combat;
using Game.Combat.Common;
using Game.Combat.Common.Scripts;
using Game.Scripts.Components.GhostSprite;
using Game.Scripts.Components.SpriteAnimations;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.Scenario.Common.SawTrap
{
    public class Saw : MonoBehaviour
    {
        public const float DEFAULT_SPEED = 20f;

        public float speed = DEFAULT_SPEED;

        /// <summary>
        /// Seconds of active time before the saw deactivates itself, counted in FixedUpdate.
        /// </summary>
        public float disableAtTime = 10;
        
        public Team team;

        public AK.Wwise.Event spawnSound;
        
        public AK.Wwise.Event hitSound;

        private InlineFsm _fsm;
        
        private Vector3 _destinationPoint;

        private SpriteAnimator _spriteAnimator;
        private HitBoxComponent _hitBoxComponent;
        private Transform _tr;
        private Selector _selector;
        private GhostTrail _ghostTrail;
        
        private float _aliveTime;

        private void Awake()
        {
            _tr = transform;
            _spriteAnimator = _tr.Find("Sprite").GetComponent<SpriteAnimator>();
            _hitBoxComponent = _tr.Find("HitBox").GetComponent<HitBoxComponent>();
            _ghostTrail = _tr.Find("GhostTrail").GetComponent<GhostTrail>();

            _ghostTrail.name = name + "_Ghost_Trail";
            // Detached into world space so the trail does not follow the saw's transform;
            // OnDestroy therefore destroys it explicitly.
            _ghostTrail.transform.SetParent(null);
            _selector = new Selector(_tr, _spriteAnimator.transform, _tr.Find("Shadow"));

            _fsm = new InlineFsm();
            _fsm.AddState(new StoppedState(this));
            _fsm.AddState(new LaunchedState(this, _tr));
        }

        private void OnEnable()
        {
            _aliveTime = 0;
        }

        private void OnDisable()
        {
            _fsm.UnsetState();
            // Team is cleared on disable, so each Launch sets it again from its argument.
            team = Team.None;
        }

        private void OnDestroy()
        {
            if (_ghostTrail)
            {
                Destroy(_ghostTrail.gameObject);
            }
        }

        private void FixedUpdate()
        {
            _fsm.FixedUpdate();

            _aliveTime += Time.fixedDeltaTime;

            if (_aliveTime > disableAtTime)
            {
                gameObject.SetActive(false);
            }
        }

        public void SpawnStopped(Vector3 position)
        {
            // The state is set while the object may still be inactive; activating it afterwards
            // runs OnEnable, which restarts the lifetime.
            _fsm.SetCurrentState(StoppedState.NAME);
            transform.position = position;
            gameObject.SetActive(true);
        }

        public void Launch(Vector3 destinationPoint, float movingSpeed = DEFAULT_SPEED, Team newTeam = Team.None)
        {
            // Launches from wherever the saw currently is, such as the point SawEmitter's
            // Preparing state moved it to.
            Launch(_tr.position, destinationPoint, newTeam, movingSpeed);
        }

        public void Launch(
            Vector3 sourcePoint, Vector3 destinationPoint,
            Team newTeam = Team.None, float movingSpeed = DEFAULT_SPEED
        )
        {
            speed = movingSpeed;
            team = newTeam;
            _tr.position = sourcePoint;
            _destinationPoint = destinationPoint;

            _fsm.SetCurrentState(LaunchedState.NAME);
            Services.Audio.AudioService.PlaySound(spawnSound, gameObject);
            gameObject.SetActive(true);
        }

        public void Deactivate()
        {
            gameObject.SetActive(false);
        }

        private class StoppedState : InlineFsm.State
        {
            public const string NAME = "Stopped";

            public StoppedState(Saw saw)
            {
                Name = NAME;
                OnEnter = fsm =>
                {
                    saw._spriteAnimator.Play(NAME);
                };
            }
        }

        private class LaunchedState : InlineFsm.State
        {
            public const string NAME = "Lanched";

            private readonly RaycastHit2D[] _hits = new RaycastHit2D[5];
            private string _attackId;

            public LaunchedState(Saw saw, Transform tr)
            {
                Name = NAME;
                OnEnter = fsm =>
                {
                    // A new id is generated on every entry, so each launch hits under its own
                    // attack id.
                    _attackId = AttackRegistry.GenerateAttackId("Saw_Attack");
                    
                    saw._spriteAnimator.Play("Launched");
                    saw._ghostTrail.SpawnWith(saw._spriteAnimator.spriteRenderer);
                };

                OnFixedUpdate = fsm =>
                {
                    // MoveTowards never overshoots: at speed 20 and a 0.02 s step the saw moves
                    // 0.4 units, then rests exactly on the destination until its lifetime runs
                    // out.
                    var step = saw.speed * Time.fixedDeltaTime;
                    var newPosition = Vector3.MoveTowards(tr.position, saw._destinationPoint, step);

                    tr.position = newPosition;
                    // The hit sound plays on every step that hits at least one enemy.
                    if (saw._hitBoxComponent.HitWithOverlappingEnemies(_attackId, saw._selector, _hits, saw.team) > 0)
                    {
                        Services.Audio.AudioService.PlaySound(saw.hitSound, saw.gameObject);
                    }
                };

                OnExit = fsm =>
                {
                    // Leaving Launched hides the trail the entry spawned.
                    saw._ghostTrail.Deactivate();
                };
            }
        }
    }
}
