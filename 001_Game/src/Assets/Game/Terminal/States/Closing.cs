/*
 * Final terminal state that plays the close sound, then returns to the previous scene, either
 * right away or after a camera distortion transition.
 */
using Game.Combat.Common;
using Game.Scene;
using CYVANO.FancyCameraTransitions;
using Services.Audio;
using ElreZo.StateMachine;
using UnityEngine;

namespace Assets.Game.Terminal.States
{
	public class Closing : ElreZo.StateMachine.State, IConfigurable<Camera>,
		IConfigurable<Terminal.Config>
	{
		public const int EXIT_WITH_ANIMATION = 0;
		public const int EXIT_WITHOUT_ANIMATION = 1;
		
		private Camera _screenCamera;
		private Terminal.Config _config;
		
		public void Configure(Camera dependency)
		{
			_screenCamera = dependency;
		}

		public void Configure(Terminal.Config dependency)
		{
			_config = dependency;
		}

		public override void PerformEnter(DataBundle bundle)
		{
			void BackToPreviousGameScene()
			{
				Management.LoadPrevious();
			}

			base.PerformEnter(bundle);
			AudioService.PlaySound("UIT_TerminalClose");
			
			// Only the value 0 animates; any other int, such as the 1 LoginScreen passes, leaves
			// at once. The transition uses the configured start color and startup time, and the
			// scene load waits for it to complete.
			if (bundle.GetInt() == EXIT_WITH_ANIMATION)
			{
				_screenCamera
					.FCT_DistortionLouverThinVertical(_config.startAnimationColor)
					.Play(_config.startupAnimationTime)
					.OnComplete(BackToPreviousGameScene);
			}
			else
			{
				BackToPreviousGameScene();
			}
		}
	}
}
