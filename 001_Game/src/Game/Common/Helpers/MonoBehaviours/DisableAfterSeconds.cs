/*
 * Deactivates its own GameObject once secondsToDisable seconds of frame time have passed since it
 * was last enabled, and enabling it again restarts the countdown.
 */
using UnityEngine;

namespace Game.Common.Helpers.MonoBehaviours
{
	public class DisableAfterSeconds: MonoBehaviour
	{
		public float secondsToDisable = 5;
		private float _remainingSeconds;

		private void OnEnable()
		{
			_remainingSeconds = secondsToDisable;
		}

		private void Update()
		{
			_remainingSeconds -= Time.deltaTime;
			if (_remainingSeconds <= 0){
				gameObject.SetActive(false);
			}
		}
	}
}
