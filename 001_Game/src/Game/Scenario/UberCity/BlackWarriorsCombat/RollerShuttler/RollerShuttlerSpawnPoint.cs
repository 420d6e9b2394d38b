/*
 * A spawn point that releases its enemies through an animated roller door. A spawn request arms
 * it, and after spawnDelay seconds the "Open" clip plays. When that clip ends, each enemy is
 * spawned walking in from the front, starting on the door's upper edge, and then the door plays
 * "Close". The _triggered flag links these steps, so requests made while armed are ignored and the
 * spawn happens once per arming.
 */
using DG.Tweening;
using Game.Combat.Common.Scripts.CombatCorridorFlow;
using Game.Scripts.Components.SpriteAnimations;
using UnityEngine;

namespace Game.Scenario.UberCity.BlackWarriorsCombat.RollerShuttler
{
    public class RollerShuttlerSpawnPoint : SpawnPoint
    {
        private const string OPEN_ANIMATION = "Open";
        private const string CLOSE_ANIMATION = "Close";

        private SpriteAnimator _spriteAnimator;
        private bool _triggered;
        private Transform _leftLimit;
        private Transform _rightLimit;

        public float spawnDelay;
        public Transform rollerTr;

        private float _remainingDelay;

        private void Awake()
        {
            _spriteAnimator = rollerTr.GetComponentInChildren<SpriteAnimator>();
            _leftLimit = rollerTr.Find("LeftLimit");
            _rightLimit = rollerTr.Find("RightLimit");
        }

        private void OnEnable()
        {
            _spriteAnimator.onAnimationEnded += OnAnimationEnded;
        }

        private void OnDisable()
        {
            _spriteAnimator.onAnimationEnded -= OnAnimationEnded;
        }
        
        protected override void OnStartFight()
        {
            AnimateSpawn();
        }

        protected override void OnBePrepared()
        {
            AnimateSpawn();
        }
        
        protected override void OnSpawnDuringFight(int defeatedCount)
        {
            AnimateSpawn();
        }

        /// <summary>
        /// Returns early while already armed, so a second request does not restart the countdown.
        /// </summary>
        private void AnimateSpawn()
        {
            if (_triggered)
            {
                return;
            }

            _triggered = true;
            _remainingDelay = spawnDelay;
        }

        private void Update()
        {
            // The countdown runs every frame even when unarmed and simply goes negative; arming
            // resets it.
            _remainingDelay -= Time.deltaTime;
            
            if (_remainingDelay > 0)
            {
                return;
            }
            
            // Checking IsPlaying keeps Open from being restarted every frame once it has begun.
            if (_triggered && !_spriteAnimator.IsPlaying)
            {
                _spriteAnimator.Play(OPEN_ANIMATION);
            }
        }

        private void OnAnimationEnded(SpriteAnimator animator, SpriteAnimator.Animation endedAnimation)
        {
            if (endedAnimation.name != OPEN_ANIMATION || !_triggered)
            {
                return;
            }

            _triggered = false;
            
            var sequence = DOTween.Sequence();
            foreach (var enemy in enemies)
            {
                // The spawn x is the enemy's own x clamped between the door limits, and y is the
                // higher of the two limits. For example, limits at x -2 and 2 with an enemy at x 5
                // start it at x 2, and it walks from there to its own position.
                sequence.AppendCallback(() =>
                {
                    var rightLimitPosition = _rightLimit.position;
                    var leftLimitPosition = _leftLimit.position;
                    var spawnPosition = enemy.transform.position;
                    var x = Mathf.Clamp(spawnPosition.x, leftLimitPosition.x, rightLimitPosition.x);
                    var y = Mathf.Max(leftLimitPosition.y, rightLimitPosition.y);
                    ((EnemyDefinition) enemy).SpawnWithState("WalkingFromFront", new Vector3(x, y), spawnPosition);
                });
            }

            sequence.OnComplete(() =>
            {
                animator.Play(CLOSE_ANIMATION);
            });
        }
    }
}
