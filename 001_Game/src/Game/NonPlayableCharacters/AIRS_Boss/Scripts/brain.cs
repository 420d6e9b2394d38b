/*
 * Decides the boss's attacks each frame. Step, called from AirsBossCombatFsm.PerformUpdate, runs
 * the disket, hand and minion checks in that order, unless the boss is DEAD or MANAGED or the
 * player is dead. Disket rounds and hand attacks each run on their own timer against the current
 * rageConfiguration, and hand attacks alternate between the two hands, starting with the left.
 */
using Game.NonPlayableCharacters.AIRS_Boss.Hand;
using Game.NonPlayableCharacters.AIRS_Boss.Scripts.States;
using UnityEngine;

namespace Game.NonPlayableCharacters.AIRS_Boss.Scripts
{
    public class Brain
    {
        private readonly AirsBossCombatFsm _fsm;
        private readonly AirsBossHand _leftHand;
        private readonly AirsBossHand _rightHand;
        private AirsBossHand _nextHandToUse;

        private System.Action[] _attacks;

        private float _timeSinceLastDisketLaunchment;
        private float _timeSinceLastAttack;

        public Brain(AirsBossCombatFsm fsm, AirsBossHand leftHand, AirsBossHand rightHand)
        {
            _fsm = fsm;
            _leftHand = leftHand;
            _rightHand = rightHand;
            _nextHandToUse = _leftHand;

            _attacks = new System.Action[] { PerformDragAttack, PerformSplashAttack };
            
            // Minions stay paused until a rage tier with minion spawning makes SpawnMinions call
            // Play.
            fsm.minionSpawner.Pause();
        }

        public void Step()
        {
            if (_fsm.currentStateName == AirsBossCombatFsm.BossStates.DEAD ||
                _fsm.currentStateName == AirsBossCombatFsm.BossStates.MANAGED ||
                _fsm.GetTarget().IsDead)
            {
                return;
            }
            
            LaunchDiskets();
            HandAttack();
            SpawnMinions();
        }

        private void LaunchDiskets()
        {
            if (!_fsm.rageConfiguration.disKetEnabled || _fsm.IsLaunchingDiskets)
            {
                return;
            }

            // The timer only grows while diskets are enabled and no round is running. With a 10 s
            // interval, a new round starts after 10 s spent outside THROWING_DISKETS.
            _timeSinceLastDisketLaunchment += Time.deltaTime;

            if (_timeSinceLastDisketLaunchment < _fsm.rageConfiguration.timeBetweenDisketRounds)
            {
                return;
            }

            _fsm.LaunchDiskets();

            _timeSinceLastDisketLaunchment = 0.0f;
        }

        private void HandAttack()
        {
            // This timer keeps running while the chosen hand is busy, so the attack fires on the
            // first frame that hand is free.
            _timeSinceLastAttack += Time.deltaTime;

            if (_timeSinceLastAttack < _fsm.rageConfiguration.timeBetweenHandAttacks)
            {
                return;
            }

            if (!_nextHandToUse.IsFree)
            {
                return;
            }

            _fsm._selector.SpriteAnimator.Play("Attack", 0, -1, true);

            // Random.Range over -1..1 gives a roughly even split between splash and drag attacks.
            if (Random.Range(-1f, 1f) > 0)
            {
                _nextHandToUse.GoToSplashAttack();
            }
            else
            {
                _nextHandToUse.GoToDragAttack();
            }

            // The hand only alternates after an attack has actually started.
            _nextHandToUse = _nextHandToUse == _leftHand ? _rightHand : _leftHand;
            _timeSinceLastAttack = 0.0f;
        }

        private void SpawnMinions()
        {
            if (!_fsm.rageConfiguration.minionSpawningEnabled)
            {
                return;
            }
            
            // Play is called on every Step while the tier allows minions.
            _fsm.minionSpawner.Play();
        }


        private void PerformDragAttack()
        {
            _nextHandToUse.GoToDragAttack();
        }

        private void PerformSplashAttack()
        {
            _nextHandToUse.GoToSplashAttack();
        }
    }
}
