/*
 * Counts down a trial timer. Initialize stores the full duration and the TimeUI found on the given
 * transform. Each Update subtracts the frame time, clamps the result at zero and sends the
 * remaining fraction to the bar.
 */
using Game.Terminal.Hacking.GameStates;
using UnityEngine;

namespace Game.Terminal.Hacking.GameComponents
{
    public class TimeTrial : IHackingTimeHandler
    {
        private float _totalTime;
        private float _currentValue;
        private TimeUI _timeUI;

        private ITimeCallbackHandler _callbackHandler;

        public void Initialize(Transform timeGameObject, float gameTime, ITimeCallbackHandler callbackHandler)
        {
            _totalTime = gameTime;
            _currentValue = gameTime;
            _timeUI = timeGameObject.GetComponent<TimeUI>();
            UpdateLabelValue();
            _callbackHandler = callbackHandler;
        }

        public void Update(float deltaTime)
        {
            // The value is clamped so the fraction never goes negative. For example, 30 s total
            // minus 12 s elapsed leaves 18 s, a fraction of 0.6.
            _currentValue = Mathf.Max(0f, _currentValue - deltaTime);
            UpdateLabelValue();
        }

        private void UpdateLabelValue()
        {
            var percentage = _currentValue / _totalTime;
            _timeUI.SetRemainingPercentage(percentage);

            // Once the value reaches zero, the handler is notified on this call and again on every
            // later call that still finds zero.
            if (_currentValue <= 0f)
            {
                _callbackHandler.OnTimeFinished();
            }
        }
    }
}
