/*
 * A spawn point that releases its enemies through an animated manhole. A spawn request arms it,
 * and after delay seconds the "Open" clip plays. When that clip ends, the enemies jump out of the
 * ground one per second, then the manhole plays "Close" and its animator is stopped. Requests made
 * while armed are ignored.
 */
using DG.Tweening;
using Game.Combat.Common.Scripts.CombatCorridorFlow;
using Game.Scripts.Components.SpriteAnimations;
using UnityEngine;

namespace Game.Scenario.UberCity.BlackWarriorsCombat.Scripts
{
    public class ManholeSpawnPoint : SpawnPoint
    {
        private const string OPEN_ANIMATION = "Open";
        private const string CLOSE_ANIMATION = "Close";
        
        public float delay;
        public Transform manholeTr;

        private float _remainingTimeToSpawn;
        private SpriteAnimator _spriteAnimator;
        private bool _triggered;

        private void Awake()
        {
            _spriteAnimator = manholeTr.GetComponent<SpriteAnimator>();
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

        private void AnimateSpawn()
        {
            if (_triggered)
            {
                return;
            }

            _triggered = true;
            _remainingTimeToSpawn = delay;
        }

        private void Update()
        {
            // This also runs when unarmed and goes negative; arming resets it. The IsPlaying check
            // keeps Open from restarting every frame.
            _remainingTimeToSpawn -= Time.deltaTime;
            
            if (_remainingTimeToSpawn > 0)
            {
                return;
            }
            
            if (_triggered && !_spriteAnimator.IsPlaying)
            {
                _spriteAnimator.Play(OPEN_ANIMATION);
            }
        }

        private void OnAnimationEnded(SpriteAnimator animator, SpriteAnimator.Animation endedAnimation)
        {
            // Stopping after Close makes IsPlaying false again, which Update requires before Open
            // can play on a later arming.
            if (endedAnimation.name == CLOSE_ANIMATION)
            {
                _spriteAnimator.StopPlaying();
                return;
            }
            
            if (endedAnimation.name != OPEN_ANIMATION || !_triggered)
            {
                return;
            }

            _triggered = false;
            
            var sequence = DOTween.Sequence();
            foreach (var enemy in enemies)
            {
                // Each enemy starts 4 units below the manhole and moves to its own position. The 1
                // s intervals space them out: for example, three enemies spawn at 0, 1 and 2 s,
                // and Close plays at 3 s.
                sequence.AppendCallback(() =>
                {
                    ((EnemyDefinition) enemy).SpawnWithState("EntranceJumpFromGround", manholeTr.position - new Vector3(0, 4), enemy.transform.position);
                }).AppendInterval(1f);
            }

            sequence.OnComplete(() =>
            {
                animator.Play(CLOSE_ANIMATION);
            });
        }
    }
}
