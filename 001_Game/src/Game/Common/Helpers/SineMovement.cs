/*
 * Moves a target's local x and y along a cosine and sine curve around a base point, as a plain
 * class whose Step a caller must call each frame. ABSOLUTE mode sets the position straight from
 * the curve, offset in time by timeSeed. INCREMENTAL mode adds only the curve's change since the
 * previous frame, so other movement of the target is kept. Z is never changed.
 */
using UnityEngine;

namespace Game.Common.Helpers
{
	public class SineMovement
	{
		public enum Mode {
			ABSOLUTE,
			INCREMENTAL
		}

		public float 		amplitudeY 		= 1f;
		public float 		frequencyY 		= 0.1f;
		public float 		amplitudeX 		= 1f;
		public float 		frequencyX 		= 0.1f;
		public float 		baseXPos;
		public float		baseYPos;
		public float 		timeSeed;
		public Mode			mode;
		public Transform 	target;

		public void Step ()
		{
			if(!target) {
				return;
			}

			switch (mode) {
				case Mode.ABSOLUTE:
					AbsoluteStep();
					break;
				case Mode.INCREMENTAL:
					IncrementalStep();
					break;
				default:
					Debug.Log(string.Format("Unhandled step mode for SineMovement with target {0}", target));
					break;
			}
		}

		private void AbsoluteStep()
		{
			target.localPosition = GetNextPosition();
		}

		private void IncrementalStep()
		{
			Vector3 localPosition = target.localPosition;

			var currentTime = Time.time;
			// timeSeed is not applied here, since only the difference between the two curve
			// samples matters.
			var prevTime = currentTime - Time.deltaTime;
			var nextPosition = new Vector3(
				Mathf.Cos( currentTime * frequencyX) * amplitudeX + baseXPos,
				Mathf.Sin( currentTime * frequencyY) * amplitudeY + baseYPos,
				localPosition.z
			);
			
			var prevPosition = new Vector3(
				Mathf.Cos( prevTime * frequencyX) * amplitudeX + baseXPos,
				Mathf.Sin( prevTime * frequencyY) * amplitudeY + baseYPos,
				localPosition.z
			);
			
			var completePosition = nextPosition - prevPosition;
			localPosition += completePosition;
			target.localPosition = localPosition;
		}

		/// <summary>
		/// With the default frequency 0.1, one cycle takes 2π/0.1 ≈ 62.8 s, and with amplitude 1, x
		/// and y stay within 1 of baseXPos and baseYPos.
		/// </summary>
		public Vector3 GetNextPosition()
		{
			Vector3 localPosition = target.localPosition;
			
			float localTime = Time.time + timeSeed;
			
			localPosition.x = Mathf.Cos( localTime * frequencyX) * amplitudeX	+ baseXPos;
			localPosition.y = Mathf.Sin( localTime * frequencyY) * amplitudeY		+ baseYPos;
			
			return localPosition;
		}
	}
}
