/*
 * Once more than inSeconds have passed since the component was enabled, it activates toEnable if
 * one is assigned, then disables itself so this happens once per enable.
 */
using UnityEngine;

namespace Game.Common.Helpers.MonoBehaviours
{
	public class EnableAfterSeconds: MonoBehaviour
	{
		public float inSeconds = 1;
		private float _accumulated;
		public GameObject toEnable;

		private void OnEnable()
		{
			_accumulated = 0;
		}

		private void Update()
		{
			_accumulated += Time.deltaTime;
			if(_accumulated > inSeconds) {
				if(toEnable)
					toEnable.SetActive(true);
				enabled = false;
			}
		}
	}
}
