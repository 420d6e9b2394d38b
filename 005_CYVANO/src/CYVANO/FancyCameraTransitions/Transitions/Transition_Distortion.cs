/*
 * Defines a family of mask-driven distortion transitions that all render through one shared
 * distortion shader. The abstract base loads a mask texture from Resources on first use, by the
 * name each subclass returns. On every update it sends progress, colour, overlay texture, flip and
 * inversion flags, and per-axis distortion switches to the material. Subclasses mostly differ in
 * the mask name and in which virtual switch they turn off; three also override Update to send one
 * more value after the base has set its own.
 */
using UnityEngine;

namespace CYVANO.FancyCameraTransitions.Transitions
{
	public abstract class DistortionTransition : Transition
	{
		/// <summary>
		/// Holds the mask after the first load.
		/// </summary>
		private Texture2D _mask;
		/// <summary>
		/// Optional overlay texture sent to the shader as _Texture.
		/// </summary>
		protected readonly Texture2D _texture;

		protected DistortionTransition(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) : base(camera, color, onComplete)
		{
			_texture = texture;
		}

		/// <summary>
		/// Loads the mask from Resources under the subclass's TextureName on first access and
		/// reuses it afterwards. Unity's object test also treats a destroyed texture as missing, so
		/// that case reloads. A failed load leaves null and is retried on the next access.
		/// </summary>
		protected Texture2D Mask
		{
			get
			{
				if (!_mask) _mask = Resources.Load<Texture2D>(TextureName);
				return _mask;
			}
		}

		/// <summary>
		/// All three switches default to on; a subclass overrides one of them to send 0 for that
		/// axis or for screen-ratio adjustment.
		/// </summary>
		protected virtual bool DistortTextureX => true;
		protected virtual bool DistortTextureY => true;
		protected virtual bool FitToScreenRatio => true;

		protected override void Update(ITransitionRender transitionRender)
		{
			// Backward playback mirrors progress, so 0.2 becomes 0.8; the same value goes to both
			// _Cutoff and _Fade.
			var progress = _backward ? 1 - Progress : Progress;
			TransitionMaterial.SetTexture("_AlphaMask", Mask);
			TransitionMaterial.SetColor("_Color", _color);
			TransitionMaterial.SetFloat("_Cutoff", progress);
			TransitionMaterial.SetFloat("_Fade", progress);
			// Booleans are sent as 1 or 0; the inversion and flip flags come from the base
			// transition.
			TransitionMaterial.SetInt("_Inverted", IsInverted ? 1 : 0);
			TransitionMaterial.SetInt("_DistortX", DistortTextureX ? 1 : 0);
			TransitionMaterial.SetInt("_DistortY", DistortTextureY ? 1 : 0);
			TransitionMaterial.SetInt("_FlipX", _flipX ? 1 : 0);
			TransitionMaterial.SetInt("_FlipY", _flipY ? 1 : 0);
			TransitionMaterial.SetTexture("_Texture", _texture);
			TransitionMaterial.SetInt("_AdjustToScreenRatio", FitToScreenRatio ? 1 : 0);
		}

		/// <summary>
		/// No subclass here overrides this property, so all of them share this shader and differ
		/// only in the values they send.
		/// </summary>
		protected override Shader Shader => Manager.Instance._DistortionShader;
	}

	/*
	==========================================
		Basic Distortions
	==========================================
	*/

	public class Distortion2Rows : DistortionTransition
	{
		internal Distortion2Rows(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) : base(camera, color, texture, onComplete) { }
		public override string TextureName => "Distortion/Rows";
		/// <summary>
		/// Turns off vertical distortion of the overlay and leaves only the X axis distorted.
		/// </summary>
		protected override bool DistortTextureY => false;
	}

	internal class DistortionCrossingLinesThin : DistortionTransition
	{
		/// <summary>
		/// The class itself is internal, so only this assembly can use it, whereas its vertical
		/// counterpart further down is a public class.
		/// </summary>
		internal DistortionCrossingLinesThin(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) : base(camera, color, texture, onComplete) { }
		public override string TextureName => "Distortion/CrossingLinesThin-Horizontal";
		protected override bool DistortTextureY => false;
	}

	public class DistortionCrossingLinesSuperThinHorizontal : DistortionTransition
	{
		internal DistortionCrossingLinesSuperThinHorizontal(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) : base(camera, color, texture, onComplete) { }
		/// <summary>
		/// Loads its own horizontal mask and turns off Y distortion; the vertical class below
		/// mirrors this with X turned off.
		/// </summary>
		public override string TextureName => "Distortion/CrossingLinesSuperThin-Horizontal";
		protected override bool DistortTextureY => false;
	}

	public class DistortionCrossingLinesSuperThinVertical : DistortionTransition
	{
		internal DistortionCrossingLinesSuperThinVertical(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) : base(camera, color, texture, onComplete) { }
		public override string TextureName => "Distortion/CrossingLinesSuperThin-Vertical";
		protected override bool DistortTextureX => false;
	}

	public class DistortionSplitHorizontal : DistortionTransition
	{
		internal DistortionSplitHorizontal(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) : base(camera, color, texture, onComplete) { }
		/// <summary>
		/// The horizontal split keeps X distortion only, and the vertical split below keeps Y only.
		/// </summary>
		public override string TextureName => "Distortion/Split-Horizontal";
		protected override bool DistortTextureY => false;
	}

	public class DistortionSplitVertical : DistortionTransition
	{
		internal DistortionSplitVertical(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) : base(camera, color, texture, onComplete) { }
		public override string TextureName => "Distortion/Split-Vertical";
		protected override bool DistortTextureX => false;
	}

	public class DistortionSplitDiagonal : DistortionTransition
	{
		internal DistortionSplitDiagonal(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) : base(camera, color, texture, onComplete) { }
		/// <summary>
		/// Keeps all three defaults, so both axes distort and screen-ratio adjustment is on.
		/// </summary>
		public override string TextureName => "Distortion/Split-Diagonal";
	}

	public class DistortionSplitDiagonalOnlyY : DistortionTransition
	{
		internal DistortionSplitDiagonalOnlyY(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) : base(camera, color, texture, onComplete) { }
		/// <summary>
		/// This class and the next load the same mask file and differ only in which axis stays
		/// distorted: this one keeps Y, the next keeps X.
		/// </summary>
		public override string TextureName => "Distortion/Split-Diagonal-OnlyOneAxi";
		protected override bool DistortTextureX => false;
	}

	public class DistortionSplitDiagonalOnlyX : DistortionTransition
	{
		internal DistortionSplitDiagonalOnlyX(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) : base(camera, color, texture, onComplete) { }
		public override string TextureName => "Distortion/Split-Diagonal-OnlyOneAxi";
		protected override bool DistortTextureY => false;
	}

	public class DistortionColumns : DistortionTransition
	{
		internal DistortionColumns(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) : base(camera, color, texture, onComplete) { }
		/// <summary>
		/// Turns off X distortion, so only the vertical axis of the overlay distorts.
		/// </summary>
		public override string TextureName => "Distortion/Columns";
		protected override bool DistortTextureX => false;
	}

	public class DistortionDiagonal : DistortionTransition
	{
		internal DistortionDiagonal(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) : base(camera, color, texture, onComplete) { }
		/// <summary>
		/// Keeps every default, like the split diagonal above.
		/// </summary>
		public override string TextureName => "Distortion/Diagonal";
	}

	public class DistortionSpikeHorizontal : DistortionTransition
	{
		internal DistortionSpikeHorizontal(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) : base(camera, color, texture, onComplete) { }
		public override string TextureName => "Distortion/Spike-Horizontal";
		/// <summary>
		/// Sends 0 for _AdjustToScreenRatio, so the shader gets no screen-ratio adjustment for this
		/// mask; the vertical spike, circular and diamond classes do the same.
		/// </summary>
		protected override bool FitToScreenRatio => false;
	}

	public class DistortionSpikeVertical : DistortionTransition
	{
		internal DistortionSpikeVertical(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) : base(camera, color, texture, onComplete) { }
		public override string TextureName => "Distortion/Spike-Vertical";
		protected override bool FitToScreenRatio => false;
	}

	public class DistortionLouverHorizontal : DistortionTransition
	{
		internal DistortionLouverHorizontal(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) : base(camera, color, texture, onComplete) { }
		/// <summary>
		/// The louver classes keep all defaults and distort both axes, with separate masks for thin
		/// and normal and for each direction.
		/// </summary>
		public override string TextureName => "Distortion/Louver-Horizontal";
	}

	public class DistortionLouverThinHorizontal : DistortionTransition
	{
		internal DistortionLouverThinHorizontal(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) : base(camera, color, texture, onComplete) { }
		public override string TextureName => "Distortion/LouverThin-Horizontal";
	}

	public class DistortionLouverVertical : DistortionTransition
	{
		internal DistortionLouverVertical(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) : base(camera, color, texture, onComplete) { }
		public override string TextureName => "Distortion/Louver-Vertical";
	}

	public class DistortionLouverThinVertical : DistortionTransition
	{
		internal DistortionLouverThinVertical(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) : base(camera, color, texture, onComplete) { }
		public override string TextureName => "Distortion/LouverThin-Vertical";
	}

	public class DistortionCircular : DistortionTransition
	{
		internal DistortionCircular(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) : base(camera, color, texture, onComplete) { }
		public override string TextureName => "Distortion/Circular";
		/// <summary>
		/// Screen-ratio adjustment is off here as well, like the spike masks.
		/// </summary>
		protected override bool FitToScreenRatio => false;
	}

	public class DistortionDiamond : DistortionTransition
	{
		internal DistortionDiamond(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) : base(camera, color, texture, onComplete) { }
		public override string TextureName => "Distortion/Diamond";
		protected override bool FitToScreenRatio => false;
	}


	/*
	==========================================
		Behaviour-specific
		Distortions
	==========================================
	*/
	public class DistortionLinearHorizontal : DistortionTransition
	{
		/// <summary>
		/// This constructor is public, unlike every constructor in the basic group above, so code
		/// outside the assembly can create this transition directly.
		/// </summary>
		public DistortionLinearHorizontal(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) : base(camera, color, texture, onComplete) { }
		public override string TextureName => "Distortion/Horizontal";
		protected override bool DistortTextureY => false;
	}

	public class DistortionCenterLockHorizontal : DistortionTransition
	{
		public DistortionCenterLockHorizontal(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) : base(camera, color, texture, onComplete) { }
		/// <summary>
		/// The centre-lock and opposite-centre horizontal variants keep X distortion only, and the
		/// opposite-centre vertical one keeps Y only.
		/// </summary>
		public override string TextureName => "Distortion/CenterLock-Horizontal";
		protected override bool DistortTextureY => false;
	}

	public class DistortionOppositeCenterHorizontal : DistortionTransition
	{
		public DistortionOppositeCenterHorizontal(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) : base(camera, color, texture, onComplete) { }
		public override string TextureName => "Distortion/OppositeCenter-Horizontal";
		protected override bool DistortTextureY => false;
	}

	public class DistortionOppositeCenterVertical : DistortionTransition
	{
		public DistortionOppositeCenterVertical(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) : base(camera, color, texture, onComplete) { }
		public override string TextureName => "Distortion/OppositeCenter-Vertical";
		protected override bool DistortTextureX => false;
	}

	public class DistortionStairsHorizontal : DistortionTransition
	{
		public DistortionStairsHorizontal(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) : base(camera, color, texture, onComplete) { }
		/// <summary>
		/// The stairs pair splits by axis: horizontal keeps X distortion and vertical keeps Y.
		/// </summary>
		public override string TextureName => "Distortion/Stairs-Horizontal";
		protected override bool DistortTextureY => false;
	}

	public class DistortionStairsVertical : DistortionTransition
	{
		public DistortionStairsVertical(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) : base(camera, color, texture, onComplete) { }
		public override string TextureName => "Distortion/Stairs-Vertical";
		protected override bool DistortTextureX => false;
	}

	public class DistortionZigZagHorizontal : DistortionTransition
	{
		public DistortionZigZagHorizontal(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) : base(camera, color, texture, onComplete) { }
		public override string TextureName => "Distortion/ZigZag-Horizontal";
		protected override bool DistortTextureY => false;
		protected override void Update(ITransitionRender transitionRender)
		{
			base.Update(transitionRender);
			// Runs after the base update, so this fixed 2 is sent on every update along with the
			// standard values; the vertical zigzag does the same.
			transitionRender.SetInt("_DelayMultiplicator", 2);
		}
	}

	public class DistortionZigZagVertical : DistortionTransition
	{
		public DistortionZigZagVertical(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) : base(camera, color, texture, onComplete) { }
		public override string TextureName => "Distortion/ZigZag-Vertical";
		protected override bool DistortTextureX => false;
		protected override void Update(ITransitionRender transitionRender)
		{
			base.Update(transitionRender);
			transitionRender.SetInt("_DelayMultiplicator", 2);
		}
	}

	public class DistortionLinearVertical : DistortionTransition
	{
		public DistortionLinearVertical(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) : base(camera, color, texture, onComplete) { }
		/// <summary>
		/// Vertical counterpart of the linear horizontal transition, with only Y distortion left
		/// on.
		/// </summary>
		public override string TextureName => "Distortion/Vertical";
		protected override bool DistortTextureX => false;
	}

	public class DistortionHorizontalBanding : DistortionTransition
	{
		public DistortionHorizontalBanding(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) : base(camera, color, texture, onComplete) { }
		/// <summary>
		/// Banding follows the same axis rule: horizontal turns off Y and vertical turns off X.
		/// </summary>
		public override string TextureName => "Distortion/HorizontalBanding";
		protected override bool DistortTextureY => false;
	}

	public class DistortionVerticalBanding : DistortionTransition
	{
		public DistortionVerticalBanding(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) : base(camera, color, texture, onComplete) { }
		public override string TextureName => "Distortion/VerticalBanding";
		protected override bool DistortTextureX => false;
	}

	public class DistortionCrossingLinesThinVertical : DistortionTransition
	{
		/// <summary>
		/// Although it sits in the behaviour group, this constructor is internal, as is the one for
		/// the horizontal closing lines below.
		/// </summary>
		internal DistortionCrossingLinesThinVertical(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) : base(camera, color, texture, onComplete) { }
		public override string TextureName => "Distortion/CrossingLinesThin-Vertical";
		protected override bool DistortTextureX => false;
		protected override void Update(ITransitionRender transitionRender)
		{
			base.Update(transitionRender);
			// Runs after the base update and replaces the progress-based _Fade with a constant 1,
			// so only _Cutoff follows progress.
			TransitionMaterial.SetFloat("_Fade", 1f);
		}
	}

	public class DistortionClosingLinesHorizontal : DistortionTransition
	{
		internal DistortionClosingLinesHorizontal(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) : base(camera, color, texture, onComplete) { }
		/// <summary>
		/// Horizontal closing lines turn off Y distortion; the vertical class below turns off X and
		/// has a public constructor.
		/// </summary>
		public override string TextureName => "Distortion/ClosingLines-Horizontal";
		protected override bool DistortTextureY => false;
	}

	public class DistortionClosingLinesVertical : DistortionTransition
	{
		public DistortionClosingLinesVertical(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) : base(camera, color, texture, onComplete) { }
		public override string TextureName => "Distortion/ClosingLines-Vertical";
		protected override bool DistortTextureX => false;
	}
}
