/*
 * Freezes game time for some real seconds through a lazily created singleton component. The
 * instance getter builds a new GameObject on first use, and again after the old one is destroyed,
 * because OnDestroy clears the static reference. Pause runs a coroutine that zeroes
 * TimeService.TimeScale and then restores the earlier scale.
 */
using System.Collections;
using UnityEngine;

namespace Entities.Services.Time
{
    public class PauseBehaviour : MonoBehaviour
    {
        private static bool Paused = false;

        private const string PAUSE_BEHAVIOUR_GAME_OBJECT_NAME = "PauseBehaviour";
        private bool _waiting;

        private static PauseBehaviour _pauseBehaviour;

        public static PauseBehaviour instance
        {
            get
            {
                if (_pauseBehaviour == null)
                {
                    Load();
                }
                return _pauseBehaviour;
            }
        }

        public static void Load()
        {
            var go = new GameObject(PAUSE_BEHAVIOUR_GAME_OBJECT_NAME);
            _pauseBehaviour = go.AddComponent<PauseBehaviour>();
        }

        private void OnDestroy()
        {
            if (_pauseBehaviour == this)
            {
                _pauseBehaviour = null;
            }
        }

        public void Pause(float seconds)
        {
            // A pause already running ignores new requests rather than extending or stacking them.
            if (_waiting)
            {
                return;
            }

            StartCoroutine(Wait(seconds));
        }

        IEnumerator Wait(float duration)
        {
            var original = TimeService.TimeScale;
            TimeService.TimeScale = 0;

            _waiting = true;

            // The wait uses real time because a scaled wait would never finish while the scale is
            // zero; from scale 0.5, Pause(2) holds 0 for two real seconds and then restores 0.5.
            yield return new WaitForSecondsRealtime(duration);

            TimeService.TimeScale = original;

            _waiting = false;
        }
    }
}
