/*
 * Holds the corridor flow for waitSeconds of service time. Prepare can lock combat input and puts
 * the player in combat mode. StartWave zeroes the timer and each update adds the frame delta.
 * OnFinished can unlock input again.
 */
using Game.Combat.Common.Scripts.CombatCorridorFlow;
using Services.Input;
using Entities.Services.Time;

namespace Assets.Game.Combat.Common.Scripts.CombatCorridorFlow
{
    public class WaitTimeWave : CorridorWave
    {
        public float waitSeconds = 2;
        public bool disablePlayerMovementOnStart = true;
        public bool enablePlayerMovementOnFinish = true;

        private float _timePassed = 0f;

        public override void Prepare()
        {
            if (disablePlayerMovementOnStart)
            {
                InputService.HandlerForCombat.Disable();
            }

            SelectorsManager.Player.SetCombatMode(true);
        }

        public override void StartWave()
        {
            _timePassed = 0;
        }

        public override void PerformUpdate()
        {
            _timePassed += TimeService.DeltaTime;
        }

        public override bool IsCompleted()
        {
            // With waitSeconds 2 and frames of about 0.0167 seconds, this becomes true after
            // roughly 120 updates.
            return _timePassed >= waitSeconds;
        }

        public override void OnFinished()
        {
            if (enablePlayerMovementOnFinish)
            {
                InputService.HandlerForCombat.Enable();
            }
        }
    }
}
