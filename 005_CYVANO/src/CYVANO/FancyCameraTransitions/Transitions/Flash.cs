/*
 * Plays a there-and-back flash on the fade shader, where the fade climbs to full at the halfway
 * point and falls back to zero by the end.
 */
using UnityEngine;
using CYVANO.FancyCameraTransitions;

namespace CYVANO.FancyCameraTransitions.Transitions
{
	public class Flash : Transition
	{
		private readonly Texture2D _texture;

		internal Flash(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) : base(camera, color, onComplete)
		{
			_texture = texture;
		}

		protected override void Update(ITransitionRender transitionRender)
		{
			base.Update(transitionRender);
			// Triangle curve: progress 0.25 gives 0.5, 0.5 gives 1 and 0.75 gives 0.5, and the
			// backward flag is not read.
			var progress = Progress <= .5f ? Progress * 2 : 2f - Progress * 2;
			TransitionMaterial.SetFloat("_Fade", progress);
			TransitionMaterial.SetTexture("_Texture", _texture);
			TransitionMaterial.SetColor("_Color", _color);
		}

		protected override Shader Shader => Manager.Instance._FadeShader;
	}
}
