/*
 * Throws a round of diskets at the target. Each frame it adds the elapsed time, and once the rage
 * configuration's interval has passed it takes a disket from the pool at the spawn point and
 * launches it toward the target. After the configured number of launches it tells the combat FSM
 * that the round is done.
 */
using Game.Combat;
using Game.Combat.Common;
using Game.Scenario.Common.SawTrap;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.NonPlayableCharacters.AIRS_Boss.Scripts.States
{
    public class ThrowingDiskets : State, IConfigurable<AirsBossCombatFsm>
    {
        const float _minimumPositionToLaunchADisket = 0.4f;
        const float _maximumPositionToLaunchADisket = 1.4f;

        AirsBossCombatFsm _fsm;
        float _lastTimeSinceLaunchADisket;
        int _launchedCount;

        public void Configure(AirsBossCombatFsm dependency)
        {
            _fsm = dependency;
        }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            // Starting at 99 makes the first disket fly on the first update, unless the interval
            // is 99 seconds or more.
            _lastTimeSinceLaunchADisket = 99f;
            _launchedCount = 0;
        }

        public override void PerformUpdate()
        {
            base.PerformUpdate();
            _lastTimeSinceLaunchADisket += Time.deltaTime;
            var timeToWaitBetweenDiskets = GetTimeToWaitBetweenDiskets();
            if (_lastTimeSinceLaunchADisket < timeToWaitBetweenDiskets)
                return;
            
            Vector3 disketPosition = _fsm.disketSpawnPoint.position;
            Vector3 targetPosition = _fsm.GetTarget().Position;
            GameObject disket;
            bool success = _fsm.disketPool.TryGetNextObject(disketPosition, Quaternion.identity, out disket);
            // An empty pool skips this frame without resetting the timer, so the next frame tries
            // again.
            if (!success)
                return;
            
            // The destination lies 1000 units from the spawn point along the line through the
            // target.
            Vector3 normalized = (targetPosition - disketPosition).normalized;
            Vector3 destination = disketPosition + normalized * 1000f;

            // Unparented so the disket moves in world space independently of its pool.
            disket.transform.SetParent(null);
            var saw = disket.GetComponent<Saw>();
            saw.Launch(destination, 10f, _fsm.leftHand.team);
            _launchedCount++;
            _lastTimeSinceLaunchADisket = 0;

            if(_launchedCount == GetAmountOfDisketsToLaunch())
            {
                _fsm.OnLaunchDisketsDone();
            }
        }

        private float GetTimeToWaitBetweenDiskets()
        {
            return _fsm.rageConfiguration.timeBetweenDiskets;
        }

        private int GetAmountOfDisketsToLaunch()
        {
            return _fsm.rageConfiguration.amountOfDisketsPerRound;
        }
    }
}
