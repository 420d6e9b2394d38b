/*
 * Drives the blur shader from progress on each update and sends a colour and an optional overlay
 * texture with it; backward playback mirrors progress as the plain fade does.
 */
using UnityEngine;
using CYVANO.FancyCameraTransitions;
using CYVANO.FancyCameraTransitions.Transitions;
using System;

namespace CYVANO.FancyCameraTransitions.Transitions
{
	public class FadeBlur : Transition
	{
		private readonly Texture2D _texture;

		internal FadeBlur(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) : base(camera, color, onComplete)
		{
			_color = color;
			_texture = texture;
		}

		protected override void Update(ITransitionRender transitionRender)
		{
			var progress = _backward ? 1 - Progress : Progress;
			// Dividing by 400 keeps the blur small: progress 0.5 sends 0.00125 and full progress
			// sends 0.0025.
			transitionRender.SetFloat("_BlurAmount", progress / 400f);
			transitionRender.SetColor("_Color", _color);
			transitionRender.SetTexture("_Texture", _texture);
		}

		protected override Shader Shader => Manager.Instance._BlurShader;
	}
}
