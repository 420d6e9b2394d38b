/*
 * Shakes the camera every four seconds of TimeService time, counting down in LateUpdate. The
 * countdown is reset to four after each shake, so any overshoot below zero is dropped.
 */
using Entities.Services.Time;
using Game.Combat;
using UnityEngine;

namespace Game.Scenario.UberCity.IronPinUps
{
    public class TrainFeel : MonoBehaviour
    {
        private const int ITERATION_SECONDS = 4;
        private float _timeToMove = ITERATION_SECONDS;

        void LateUpdate()
        {
            _timeToMove -= TimeService.DeltaTime;

            if (_timeToMove > 0) return;
            
            Feedback.ShakeCamera(new Vector3(0, 1), Vector3.zero, 0.25f, 2);
            _timeToMove = ITERATION_SECONDS;
        }
    }
}
