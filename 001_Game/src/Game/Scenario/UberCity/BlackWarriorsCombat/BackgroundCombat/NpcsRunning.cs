/*
 * Loops a background NPC running across the scene. Running restarts at the initial local position,
 * shows the sprite and moves toward a point distanceToBrowse away along x. On arrival it switches
 * to Waiting, which hides the sprite for timeToWaitBetweenSpawn seconds before Running starts
 * again. The direction comes from the sign of the local x scale, so a mirrored sprite runs the
 * other way.
 */
using Game.Scripts.Components.SpriteAnimations;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.Scenario.UberCity.BlackWarriorsCombat.BackgroundCombat
{
    [RequireComponent(typeof(SpriteAnimator))]
    [RequireComponent(typeof(SpriteRenderer))]
    public class NpcsRunning : MonoBehaviour
    {
        public float speed = 10;
        public float timeToWaitBetweenSpawn = 3;
        public float distanceToBrowse = 20;
        
        private InlineFsm _fsm;
        private Transform _tr;
        private SpriteAnimator _animator;
        private int _direction;
        private Vector3 _initialPosition;
        /// <summary>
        /// Example: initial x 5, distance 20, direction −1 gives a target x of −15.
        /// </summary>
        private Vector3 targetPosition => _initialPosition + new Vector3(distanceToBrowse * _direction, 0);

        private void Awake()
        {
            _tr = transform;
            _fsm = new InlineFsm();
            _fsm.AddState(new Waiting(this));
            _fsm.AddState(new Running(this));
            _animator = GetComponent<SpriteAnimator>();
            _initialPosition = _tr.localPosition;
            // Mathf.Sign returns 1 for zero, so a zero x scale counts as running right.
            _direction = (int)Mathf.Sign(_tr.localScale.x);
        }

        private void OnDrawGizmosSelected()
        {
            Gizmos.color = Color.magenta;
            Gizmos.DrawSphere(targetPosition, 1);
        }

        private void Start()
        {
            // The first run starts in Start, after Awake has captured the initial position.
            _fsm.SetCurrentState(Running.NAME);
        }

        private void Update()
        {
            _fsm.Update();
        }
        
        private class Running : InlineFsm.State
        {
            public const string NAME = "Running";

            public Running(NpcsRunning instance)
            {
                Name = NAME;
                
                OnEnter = (fsm) =>
                {
                    instance._tr.localPosition = instance._initialPosition;

                    instance._animator.spriteRenderer.enabled = true;
                    instance._animator.Play("Run", 0, -1, true);
                };
                
                OnUpdate = (fsm) =>
                {
                    var position = instance._tr.localPosition;
                    var targetPosition = instance.targetPosition;
                    var preStepVelocity = instance.speed * Time.deltaTime;
                    var movedPosition = Vector3.MoveTowards(position, targetPosition, preStepVelocity);

                    instance._tr.localPosition = movedPosition;
                    
                    // MoveTowards never overshoots, so the target is reached exactly. With speed
                    // 10 and distance 20, a run takes about 2 seconds before the wait.
                    if (Vector3.Distance(movedPosition, targetPosition) < 0.1f)
                        fsm.SetCurrentState(Waiting.NAME);
                };
                
                OnExit = fsm =>
                {
                    instance._animator.StopPlaying();
                };
            }
        }
        
        private class Waiting : InlineFsm.State
        {
            public const string NAME = "Waiting";
            
            /// <summary>
            /// Each Waiting instance keeps its own timer, and OnEnter resets it.
            /// </summary>
            private float _waitedTime;

            public Waiting(NpcsRunning instance)
            {
                Name = NAME;

                OnEnter = fsm =>
                {
                    instance._animator.spriteRenderer.enabled = false;
                    _waitedTime = 0;
                };
                OnUpdate = fsm =>
                {
                    _waitedTime += Time.deltaTime;
                    
                    if (_waitedTime < instance.timeToWaitBetweenSpawn) return;
                    fsm.SetCurrentState(Running.NAME);
                };
            }
        }
    }
}
