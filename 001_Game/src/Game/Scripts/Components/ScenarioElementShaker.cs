/*
 * Makes a scene element hop and bounce vertically when a shake event arrives on the EventQueue.
 * OnShake adds the event's force to an upward speed held in _force. Update moves local y by that
 * speed, pulls the speed down by gravity, clamps y at zero, and on landing reverses the speed with
 * loss until the element settles.
 */
using Outriders.Events;
using UnityEngine;

namespace Game.Scripts.Components
{
    public class ScenarioElementShaker : MonoBehaviour
    {
        /// <summary>
        /// Shakes the scenario giving a "damage" or "effect" shake, must contain the information
        /// of "ScenarioShakeEvent" class.
        /// </summary>
        public const string SHAKE_SCENARIO_EVENT_KEY = "CauseScenarioShaking";
        
        private const float DEFAULT_FORCE = 10;
        
        public float gravity = 40f;
        public float bounciness = 0.4f;
        private Transform _tr;
        
        public float _force;

        private void Awake()
        {
            _tr = transform;

            // The listener is added here and removed in OnDestroy, so the queue never calls a
            // destroyed shaker.
            EventQueue.instance.AddListener(SHAKE_SCENARIO_EVENT_KEY, OnShake);
        }

        private void OnDestroy()
        {
            EventQueue.instance.RemoveListener(SHAKE_SCENARIO_EVENT_KEY, OnShake);
        }

        #region Events

        private void OnShake(Outriders.Events.Event receivedEvent)
        {
            // Events whose data is not a ScenarioShakeEvent use a force of 10.
            var force = (receivedEvent.data as ScenarioElementShake.ScenarioShakeEvent)?.force ?? DEFAULT_FORCE;
            _force += force;
        }

        #endregion

        private void Update()
        {
            var localPosition = _tr.localPosition;
            
            // At rest: y snaps to exactly zero and the physics is skipped.
            if (localPosition.y < 0.01f && _force < 0.1f)
            {
                localPosition.y = 0f;
                _tr.localPosition = localPosition;
                return;
            }
            
            var delta = Time.deltaTime;
            localPosition.y = Mathf.Max(0, localPosition.y + (_force * delta));

            _tr.localPosition = localPosition;
            
            var gravityFrame = gravity * delta;
            _force = Mathf.Max(-gravity, _force -gravityFrame);

            if (System.Math.Round(localPosition.y, 2) == 0)
            {
                // Landing reverses and scales the speed. Falling at -20 with bounciness 0.4 gives
                // a bounce of +8.
                _force *= -bounciness;
            }
        }
    }
}
