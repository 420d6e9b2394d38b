/*
 * Static combat feedback. It drives camera shakes through the shared EZCameraShake shaker and
 * controller vibration through the input service. It also builds full-screen flashes and fades
 * with the camera transition library, toggles a BlinkCamera component on the main camera for a set
 * time, shakes a transform with DOTween and pauses time. Both shake methods do nothing when no
 * shaker instance exists. The blink sequence is the only state the class keeps between calls.
 */
using DG.Tweening;
using CYVANO.FancyCameraTransitions;
using Services.Input;
using UnityEngine;
using Entities;
using Game.Combat;

namespace Game.Combat
{
	public static class Feedback
	{
		/// <summary>
		/// Holds the running blink so that a new BlinkCamera call can kill it first; otherwise an
		/// older sequence's DisableBlink could switch off a newer blink early.
		/// </summary>
		private static DG.Tweening.Sequence _blinkSequence;

		public static void ShakeCamera(float force = 1f, float roughness = 10f, float fadeInTime = 0.1f, float fadeOutTime = 0.5f)
		{
			if (!EZCameraShake.CameraShaker.Instance)
			{
				return;
			}


			EZCameraShake.CameraShaker.Instance.ShakeOnce(force, roughness, fadeInTime, fadeOutTime);
			// Both motors get a quarter of the shake force for fadeInTime; force 2 with fadeIn 0.1
			// gives 0.5 on each motor for 0.1. The overload that takes influence vectors does not
			// vibrate.
			SetInputVibration(force / 4, force / 4, fadeInTime, fadeInTime);
		}

		public static void SetInputVibration(float leftMotorForce, float rightMotorForce, float leftMotorDuration, float rightMotorDuration)
		{
			Services.Input.InputService.SetVibration(leftMotorForce, rightMotorForce, leftMotorDuration, rightMotorDuration);
		}

		public static void FlashScenario(Color color, float fadeInTime = 0.1f, float fadeOutTime = 0.1f, float keepTime = 0f, System.Action callback = null)
		{
			// Only the fade-in is clamped, to at least 0.1; the fade-out and keep time are used as
			// given.
			fadeInTime = Mathf.Max(0.1f, fadeInTime);
			var flash = FCT.Sequence(SelectorsManager.ScenarioCamera);
			flash.Append(FCT.Fade(color:color), fadeInTime);
			if (keepTime > 0f)
			{
				flash.AppendInterval(keepTime);
			}
			// The same color fade played backwards returns the view from the flash color.
			flash.Append(FCT.Fade(color:color).SetBackwards(true), fadeOutTime);
			flash.OnComplete(() => callback?.Invoke());
			flash.Restart();
		}

		public static void ShakeCamera(Vector3 posInfluence, Vector3 rotInfluence, float force = 1f, float roughness = 10f, float fadeInTime = 0.1f, float fadeOutTime = 0.5f)
		{
			if (!EZCameraShake.CameraShaker.Instance)
			{
				return;
			}

			EZCameraShake.CameraShaker.Instance.ShakeOnce(force, roughness, fadeInTime, fadeOutTime, posInfluence, rotInfluence);
		}

		public static Tweener Shake(Transform transform, float duration = 0.3f, float forceX = 0.5f, float forceY = 0.5f, int vibrato = 25)
		{
			return transform.DOShakePosition(duration, new Vector3(forceX, forceY, 0), vibrato);
		}

		public static void BlinkCamera(Color color, float time = 0.1f)
		{
			_blinkSequence?.Kill();

			_blinkSequence = DOTween.Sequence()
				.AppendCallback(() =>
				{
					var blink = SelectorsManager.MainCamera.GetComponent<BlinkCamera>();
					blink._color = color;
					blink.enabled = true;
				})
				.AppendInterval(time)
				.AppendCallback(DisableBlink);

			void DisableBlink() => SelectorsManager.MainCamera.GetComponent<BlinkCamera>().enabled = false;
		}

		public static void PauseTime(float time = 0.2f)
		{
			Entities.Services.Time.PauseBehaviour.instance.Pause(time);
		}

		/// <summary>
		/// Alpha is forced to 1, so the fade always reaches a fully opaque color whatever alpha was
		/// passed in.
		/// </summary>
		public static void FadeCamera(Camera camera, Color color, float time, bool backWards = false, FCTCallback onComplete=null)
		{
			color.a = 1;
			var fade = camera.FCT_Fade(color: color);
			fade.SetBackwards(backWards);
			fade.OnComplete(onComplete);
			fade.Play(time);
		}
	}
}
