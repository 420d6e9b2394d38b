/*
 * Wave that lasts secondsToWait of service time. When disableInput is set, it blocks combat input
 * from StartWave until OnFinished. The countdown starts in StartWave, so 2 seconds at 0.02 s per
 * update completes after about 100 updates.
 */
using UnityEngine;

namespace Game.Combat.Common.Scripts.CombatCorridorFlow
{
    public class WaitSecondsWave : CorridorWave
    {
        /// <summary>
        /// The inspector slider keeps the wait between 0.5 and 5 seconds.
        /// </summary>
        [Range(0.5f, 5f)]
        public float secondsToWait = 2f;
        public bool  disableInput  = true;

        private float _remainingTime;

        public override void Prepare() {}

        public override void StartWave()
        {
            if(disableInput)
            {
                Services.Input.InputService.HandlerForCombat.Disable();
            }

            _remainingTime = secondsToWait;
        }

        public override void PerformUpdate()
        {
            _remainingTime -= Entities.Services.Time.TimeService.DeltaTime;
        }

        public override bool IsCompleted()
        {
            return _remainingTime <= 0f;
        }

        public override void OnFinished()
        {
            if(disableInput)
            {
                Services.Input.InputService.HandlerForCombat.Enable();
            }
        }
    }
}
