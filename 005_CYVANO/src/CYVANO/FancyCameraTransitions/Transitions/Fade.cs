/*
 * Feeds the fade shader on each update with the transition's progress as the fade amount, an
 * optional overlay texture and a colour.
 */
using UnityEngine;

namespace CYVANO.FancyCameraTransitions.Transitions
{
	public class Fade : Transition
	{
		private readonly Texture2D texture;

		internal Fade(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) : base(camera, color, onComplete)
		{
			this.texture = texture;
		}

		protected override void Update(ITransitionRender transitionRender)
		{
			base.Update(transitionRender);
			// Backward playback mirrors progress, so progress 0.25 sends a fade of 0.75.
			var progress = _backward ? 1 - Progress : Progress;
			transitionRender.SetFloat("_Fade", progress);
			transitionRender.SetTexture("_Texture", texture);
			transitionRender.SetColor("_Color", _color);
		}

		protected override Shader Shader => Manager.Instance._FadeShader;
	}
}
