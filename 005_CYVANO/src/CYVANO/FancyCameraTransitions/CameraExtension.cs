using UnityEngine;

namespace CYVANO.FancyCameraTransitions
{
	/// <summary>
	/// Extension methods that let a transition be started from a camera, each forwarding to the
	/// matching FCT factory with the same arguments.
	/// </summary>
	public static class CameraExtension
	{
		/// <summary>
		/// Builds a sequence whose transitions run on this camera.
		/// </summary>
		public static Sequence FCT_Sequence(this Camera camera) { return FCT.Sequence(camera); }

		/// <summary>
		/// Clock Wipe effect
		/// </summary>
		public static Transition FCT_Clock(this Camera camera, Color color = default(Color), Texture2D texture = null, FCTCallback onComplete = null)
		{
			// The default Color is all channels zero, so leaving color out passes transparent
			// black on to FCT.
			return FCT.Clock(camera, color, texture, onComplete);
		}

		/// <summary>
		/// Linear labyrinth effect
		/// </summary>
		public static Transition FCT_Labyrinth(this Camera camera, Color color = default(Color), Texture2D texture = null, FCTCallback onComplete = null)
		{
			return FCT.Labyrinth(camera, color, texture, onComplete);
		}

		/// <summary>
		/// Spiral effect
		/// </summary>
		public static Transition FCT_Spiral(this Camera camera, Color color = default(Color), Texture2D texture = null, FCTCallback onComplete = null)
		{
			return FCT.Spiral(camera, color, texture, onComplete);
		}
		/// <summary>
		/// Linear horizontal effect
		/// </summary>
		public static Transition FCT_LinearHorizontal(this Camera camera, Color color = default(Color), Texture2D texture = null, FCTCallback onComplete = null)
		{
			return FCT.LinearHorizontal(camera, color, texture, onComplete);
		}

		/// <summary>
		/// Linear vertical effect
		/// </summary>
		public static Transition FCT_LinearVertical(this Camera camera, Color color = default(Color), Texture2D texture = null, FCTCallback onComplete = null)
		{
			return FCT.LinearVertical(camera, color, texture, onComplete);
		}

		/// <summary>
		/// Closing horizontal linear effect
		/// </summary>
		public static Transition FCT_ClosingHorizontalLinear(this Camera camera, Color color = default(Color), Texture2D texture = null, FCTCallback onComplete = null)
		{
			return FCT.ClosingHorizontalLinear(camera, color, texture, onComplete);
		}

		/// <summary>
		/// Closing vertical linear effect
		/// </summary>
		public static Transition FCT_ClosingVerticalLinear(this Camera camera, Color color = default(Color), Texture2D texture = null, FCTCallback onComplete = null)
		{
			return FCT.ClosingVerticalLinear(camera, color, texture, onComplete);
		}

		/// <summary>
		/// Box effect
		/// </summary>
		public static Transition FCT_Box(this Camera camera, Color color = default(Color), Texture2D texture = null, FCTCallback onComplete = null)
		{
			return FCT.Box(camera, color, texture, onComplete);
		}

		/// <summary>
		/// Filling blocks effect
		/// </summary>
		public static Transition FCT_FillingBlocks(this Camera camera, Color color = default(Color), Texture2D texture = null, FCTCallback onComplete = null)
		{
			return FCT.FillingBlocks(camera, color, texture, onComplete);
		}

		/// <summary>
		/// Angular effect
		/// </summary>
		public static Transition FCT_Angular(this Camera camera, Color color = default(Color), Texture2D texture = null, FCTCallback onComplete = null)
		{
			return FCT.Angular(camera, color, texture, onComplete);
		}

		/// <summary>
		/// Dissolve Effect 1
		/// </summary>
		public static Transition FCT_Dissolve1(this Camera camera, Color color = default(Color), Texture2D texture = null, FCTCallback onComplete = null)
		{
			return FCT.Dissolve1(camera, color, texture, onComplete);
		}

		/// <summary>
		/// Dissolve Effect 2
		/// </summary>
		public static Transition FCT_Dissolve2(this Camera camera, Color color = default(Color), Texture2D texture = null, FCTCallback onComplete = null)
		{
			return FCT.Dissolve2(camera, color, texture, onComplete);
		}

		/// <summary>
		/// Pixelated Dissolve
		/// </summary>
		public static Transition FCT_PixelatedDissolve(this Camera camera, Color color = default(Color), Texture2D texture = null, FCTCallback onComplete = null)
		{
			return FCT.PixelatedDissolve(camera, color, texture, onComplete);
		}

		/// <summary>
		/// Twirl effect
		/// </summary>
		public static Transition FCT_Twirl(this Camera camera, Color color = default(Color), Texture2D texture = null, FCTCallback onComplete = null)
		{
			return FCT.Twirl(camera, color, texture, onComplete);
		}

		/// <summary>
		/// Pixelated Twirl Effect
		/// </summary>
		public static Transition FCT_PixelatedTwirl(this Camera camera, Color color = default(Color), Texture2D texture = null, FCTCallback onComplete = null)
		{
			return FCT.PixelatedTwirl(camera, color, texture, onComplete);
		}

		/// <summary>
		/// Pixelated Saw Tooth Effect
		/// </summary>
		public static Transition FCT_PixelatedSawTooth(this Camera camera, Color color = default(Color), Texture2D texture = null, FCTCallback onComplete = null)
		{
			return FCT.PixelatedSawTooth(camera, color, texture, onComplete);
		}

		/// <summary>
		/// Pixelated Spiral Effect
		/// </summary>
		public static Transition FCT_PixelatedSpiral(this Camera camera, Color color = default(Color), Texture2D texture = null, FCTCallback onComplete = null)
		{
			return FCT.PixelatedSpiral(camera, color, texture, onComplete);
		}

		/// <summary>
		/// Saw Tooth Effect
		/// </summary>
		public static Transition FCT_SawTooth(this Camera camera, Color color = default(Color), Texture2D texture = null, FCTCallback onComplete = null)
		{
			return FCT.SawTooth(camera, color, texture, onComplete);
		}

		/// <summary>
		/// Squares Circle Gradient Effect
		/// </summary>
		public static Transition FCT_SquaresCircleGradient(this Camera camera, Color color = default(Color), Texture2D texture = null, FCTCallback onComplete = null)
		{
			return FCT.SquaresCircleGradient(camera, color, texture, onComplete);
		}

		/// <summary>
		/// Squares Linear Gradient Effect
		/// </summary>
		public static Transition FCT_SquaresLinearGradient(this Camera camera, Color color = default(Color), Texture2D texture = null, FCTCallback onComplete = null)
		{
			return FCT.SquaresLinearGradient(camera, color, texture, onComplete);
		}

		/// <summary>
		/// Circular Effect
		/// </summary>
		public static Transition FCT_Circular(this Camera camera, Color color = default(Color), Texture2D texture = null, FCTCallback onComplete = null)
		{
			return FCT.Circular(camera, color, texture, onComplete);
		}

		/// <summary>
		/// Diagonal Lines Effect
		/// </summary>
		public static Transition FCT_DiagonalLines(this Camera camera, Color color = default(Color), Texture2D texture = null, FCTCallback onComplete = null)
		{
			return FCT.DiagonalLines(camera, color, texture, onComplete);
		}

		/// <summary>
		/// Box Steps Effect
		/// </summary>
		public static Transition FCT_BoxSteps(this Camera camera, Color color = default(Color), Texture2D texture = null, FCTCallback onComplete = null)
		{
			return FCT.BoxSteps(camera, color, texture, onComplete);
		}

		/// <summary>
		/// Diagonal Boxes Left to Right Effect
		/// </summary>
		public static Transition FCT_DiagonalBoxesLeftToRight(this Camera camera, Color color = default(Color), Texture2D texture = null, FCTCallback onComplete = null)
		{
			return FCT.DiagonalBoxesLeftToRight(camera, color, texture, onComplete);
		}

		/// <summary>
		/// Diagonal Boxes Right to Left Effect
		/// </summary>
		public static Transition FCT_DiagonalBoxesRightToLeft(this Camera camera, Color color = default(Color), Texture2D texture = null, FCTCallback onComplete = null)
		{
			return FCT.DiagonalBoxesRightToLeft(camera, color, texture, onComplete);
		}

		/// <summary>
		/// Boxed Spiral Effect
		/// </summary>
		public static Transition FCT_BoxedSpiral(this Camera camera, Color color = default(Color), Texture2D texture = null, FCTCallback onComplete = null)
		{
			return FCT.BoxedSpiral(camera, color, texture, onComplete);
		}

		/// <summary>
		/// Gate Effect
		/// </summary>
		public static Transition FCT_Gate(this Camera camera, Color color = default(Color), Texture2D texture = null, FCTCallback onComplete = null)
		{
			return FCT.Gate(camera, color, texture, onComplete);
		}

		/// <summary>
		/// Diagonal Gate Effect
		/// </summary>
		public static Transition FCT_DiagonalGate(this Camera camera, Color color = default(Color), Texture2D texture = null, FCTCallback onComplete = null)
		{
			return FCT.DiagonalGate(camera, color, texture, onComplete);
		}

		/// <summary>
		/// Diamond Effect
		/// </summary>
		public static Transition FCT_Diamond(this Camera camera, Color color = default(Color), Texture2D texture = null, FCTCallback onComplete = null)
		{
			return FCT.Diamond(camera, color, texture, onComplete);
		}

		/// <summary>
		/// Inverse Lines Effect
		/// </summary>
		public static Transition FCT_InverseLines(this Camera camera, Color color = default(Color), Texture2D texture = null, FCTCallback onComplete = null)
		{
			return FCT.InverseLines(camera, color, texture, onComplete);
		}

		/// <summary>
		/// Fade Effect
		/// </summary>
		public static Transition FCT_Fade(this Camera camera, Color color = default(Color), Texture2D texture = null, FCTCallback onComplete = null)
		{
			return FCT.Fade(camera, color, texture, onComplete);
		}

		/// <summary>
		/// Flash Effect
		/// </summary>
		public static Transition FCT_Flash(this Camera camera, Color color = default(Color), Texture2D texture = null, FCTCallback onComplete = null)
		{
			return FCT.Flash(camera, color, texture, onComplete);
		}

		/// <summary>
		/// Distortion Columns Effect
		/// </summary>
		public static Transition FCT_DistortionColumns(this Camera camera, Color color = default(Color), Texture2D texture = null, FCTCallback onComplete = null)
		{
			return FCT.DistortionColumns(camera, color, texture, onComplete);
		}

		/// <summary>
		/// Distortion Circular Effect
		/// </summary>
		public static Transition FCT_DistortionCircular(this Camera camera, Color color = default(Color), Texture2D texture = null, FCTCallback onComplete = null)
		{
			return FCT.DistortionCircular(camera, color, texture, onComplete);
		}

		/// <summary>
		/// Distortion Diamond Effect
		/// </summary>
		public static Transition FCT_DistortionDiamond(this Camera camera, Color color = default(Color), Texture2D texture = null, FCTCallback onComplete = null)
		{
			return FCT.DistortionDiamond(camera, color, texture, onComplete);
		}

		/// <summary>
		/// Distortion Closing Lines Horizontal
		/// </summary>
		public static Transition FCT_DistortionClosingLinesHorizontal(this Camera camera, Color color = default(Color), Texture2D texture = null, FCTCallback onComplete = null)
		{
			return FCT.DistortionClosingLinesHorizontal(camera, color, texture, onComplete);
		}

		/// <summary>
		/// Distortion Closing Lines Vertical
		/// </summary>
		public static Transition FCT_DistortionClosingLinesVertical(this Camera camera, Color color = default(Color), Texture2D texture = null, FCTCallback onComplete = null)
		{
			return FCT.DistortionClosingLinesVertical(camera, color, texture, onComplete);
		}

		/// <summary>
		/// Distortion 2 Rows Effect
		/// </summary>
		public static Transition FCT_Distortion2Rows(this Camera camera, Color color = default(Color), Texture2D texture = null, FCTCallback onComplete = null)
		{
			return FCT.Distortion2Rows(camera, color, texture, onComplete);
		}

		/// <summary>
		/// Crossing Lines Thin Vertical Effect
		/// </summary>
		public static Transition FCT_DistortionCrossingLinesThinVertical(this Camera camera, Color color = default(Color), Texture2D texture = null, FCTCallback onComplete = null)
		{
			return FCT.DistortionCrossingLinesThinVertical(camera, color, texture, onComplete);
		}

		/// <summary>
		/// Distortion Diagonal Effect
		/// </summary>
		public static Transition FCT_DistortionDiagonal(this Camera camera, Color color = default(Color), Texture2D texture = null, FCTCallback onComplete = null)
		{
			return FCT.DistortionDiagonal(camera, color, texture, onComplete);
		}

		/// <summary>
		/// Distortion Split Horizontal Effect
		/// </summary>
		public static Transition FCT_DistortionSplitHorizontal(this Camera camera, Color color = default(Color), Texture2D texture = null, FCTCallback onComplete = null)
		{
			return FCT.DistortionSplitHorizontal(camera, color, texture, onComplete);
		}

		/// <summary>
		/// Distortion Split Diagonal Effect
		/// </summary>
		public static Transition FCT_DistortionSplitDiagonal(this Camera camera, Color color = default(Color), Texture2D texture = null, FCTCallback onComplete = null)
		{
			return FCT.DistortionSplitDiagonal(camera, color, texture, onComplete);
		}

		/// <summary>
		/// Distortion Split Diagonal Only Y Effect
		/// </summary>
		public static Transition FCT_DistortionSplitDiagonalOnlyY(this Camera camera, Color color = default(Color), Texture2D texture = null, FCTCallback onComplete = null)
		{
			return FCT.DistortionSplitDiagonalOnlyY(camera, color, texture, onComplete);
		}

		/// <summary>
		/// Distortion Split Diagonal Only X Effect
		/// </summary>
		public static Transition FCT_DistortionSplitDiagonalOnlyX(this Camera camera, Color color = default(Color), Texture2D texture = null, FCTCallback onComplete = null)
		{
			return FCT.DistortionSplitDiagonalOnlyX(camera, color, texture, onComplete);
		}

		/// <summary>
		/// Distortion Linear Horizontal Effect
		/// </summary>
		public static Transition FCT_DistortionLinearHorizontal(this Camera camera, Color color = default(Color), Texture2D texture = null, FCTCallback onComplete = null)
		{
			return FCT.DistortionLinearHorizontal(camera, color, texture, onComplete);
		}

		/// <summary>
		/// Distortion Spike Horizontal Effect
		/// </summary>
		public static Transition FCT_DistortionSpikeHorizontal(this Camera camera, Color color = default(Color), Texture2D texture = null, FCTCallback onComplete = null)
		{
			return FCT.DistortionSpikeHorizontal(camera, color, texture, onComplete);
		}

		/// <summary>
		/// Distortion Spike Vertical Effect
		/// </summary>
		public static Transition FCT_DistortionSpikeVertical(this Camera camera, Color color = default(Color), Texture2D texture = null, FCTCallback onComplete = null)
		{
			return FCT.DistortionSpikeVertical(camera, color, texture, onComplete);
		}

		/// <summary>
		/// Distortion Louver Horizontal Effect
		/// </summary>
		public static Transition FCT_DistortionLouverHorizontal(this Camera camera, Color color = default(Color), Texture2D texture = null, FCTCallback onComplete = null)
		{
			return FCT.DistortionLouverHorizontal(camera, color, texture, onComplete);
		}

		/// <summary>
		/// Distortion Louver Thin Horizontal Effect
		/// </summary>
		public static Transition FCT_DistortionLouverThinHorizontal(this Camera camera, Color color = default(Color), Texture2D texture = null, FCTCallback onComplete = null)
		{
			return FCT.DistortionLouverThinHorizontal(camera, color, texture, onComplete);
		}

		/// <summary>
		/// Distortion Louver Vertical Effect
		/// </summary>
		public static Transition FCT_DistortionLouverVertical(this Camera camera, Color color = default(Color), Texture2D texture = null, FCTCallback onComplete = null)
		{
			return FCT.DistortionLouverVertical(camera, color, texture, onComplete);
		}

		/// <summary>
		/// Distortion Louver Thin Vertical Effect
		/// </summary>
		public static Transition FCT_DistortionLouverThinVertical(this Camera camera, Color color = default(Color), Texture2D texture = null, FCTCallback onComplete = null)
		{
			return FCT.DistortionLouverThinVertical(camera, color, texture, onComplete);
		}

		/// <summary>
		/// Distortion Linear Vertical Effect
		/// </summary>
		public static Transition FCT_DistortionLinearVertical(this Camera camera, Color color = default(Color), Texture2D texture = null, FCTCallback onComplete = null)
		{
			return FCT.DistortionLinearVertical(camera, color, texture, onComplete);
		}

		/// <summary>
		/// Distortion Opposite Center Horizontal
		/// </summary>
		public static Transition FCT_DistortionOppositeCenterHorizontal(this Camera camera, Color color = default(Color), Texture2D texture = null, FCTCallback onComplete = null)
		{
			return FCT.DistortionOppositeCenterHorizontal(camera, color, texture, onComplete);
		}

		/// <summary>
		/// Distortion Opposite Center Vertical
		/// </summary>
		public static Transition FCT_DistortionOppositeCenterVertical(this Camera camera, Color color = default(Color), Texture2D texture = null, FCTCallback onComplete = null)
		{
			return FCT.DistortionOppositeCenterVertical(camera, color, texture, onComplete);
		}

		/// <summary>
		/// Distortion Stairs Vertical
		/// </summary>
		public static Transition FCT_DistortionStairsVertical(this Camera camera, Color color = default(Color), Texture2D texture = null, FCTCallback onComplete = null)
		{
			return FCT.DistortionStairsVertical(camera, color, texture, onComplete);
		}

		/// <summary>
		/// Distortion Stairs Horizontal
		/// </summary>
		public static Transition FCT_DistortionStairsHorizontal(this Camera camera, Color color = default(Color), Texture2D texture = null, FCTCallback onComplete = null)
		{
			return FCT.DistortionStairsHorizontal(camera, color, texture, onComplete);
		}

		/// <summary>
		/// Distortion Horizontal Banding
		/// </summary>
		public static Transition FCT_DistortionHorizontalBanding(this Camera camera, Color color = default(Color), Texture2D texture = null, FCTCallback onComplete = null)
		{
			return FCT.DistortionHorizontalBanding(camera, color, texture, onComplete);
		}

		/// <summary>
		/// Distortion Vertical Banding
		/// </summary>
		public static Transition FCT_DistortionVerticalBanding(this Camera camera, Color color = default(Color), Texture2D texture = null, FCTCallback onComplete = null)
		{
			return FCT.DistortionVerticalBanding(camera, color, texture, onComplete);
		}

		/// <summary>
		/// Square Twirl Effect
		/// </summary>
		public static Transition FCT_SquareTwirl(this Camera camera, Color color = default(Color), Texture2D texture = null, FCTCallback onComplete = null)
		{
			return FCT.SquareTwirl(camera, color, texture, onComplete);
		}

		/// <summary>
		/// Concentric Circles
		/// </summary>
		public static Transition FCT_ConcentricCircles(this Camera camera, Color color = default(Color), Texture2D texture = null, FCTCallback onComplete = null)
		{
			return FCT.ConcentricCircles(camera, color, texture, onComplete);
		}

		/// <summary>
		/// Zig Zag Circle Effect
		/// </summary>
		public static Transition FCT_ZigZagCircle(this Camera camera, Color color = default(Color), Texture2D texture = null, FCTCallback onComplete = null)
		{
			return FCT.ZigZagCircle(camera, color, texture, onComplete);
		}

		/// <summary>
		/// Zig Zag Vertical Effect
		/// </summary>
		public static Transition FCT_ZigZagVertical(this Camera camera, Color color = default(Color), Texture2D texture = null, FCTCallback onComplete = null)
		{
			return FCT.ZigZagVertical(camera, color, texture, onComplete);
		}

		/// <summary>
		/// Zig Zag Horizontal Effect
		/// </summary>
		public static Transition FCT_ZigZagHorizontal(this Camera camera, Color color = default(Color), Texture2D texture = null, FCTCallback onComplete = null)
		{
			return FCT.ZigZagHorizontal(camera, color, texture, onComplete);
		}

		/// <summary>
		/// Wave Effect
		/// </summary>
		public static Transition FCT_Wave(this Camera camera, Color color = default(Color), Texture2D texture = null, FCTCallback onComplete = null)
		{
			return FCT.Wave(camera, color, texture, onComplete);
		}

		/// <summary>
		/// Vortex Effect
		/// </summary>
		public static Transition FCT_Vortex(this Camera camera, Color color = default(Color), Texture2D texture = null, FCTCallback onComplete = null)
		{
			return FCT.Vortex(camera, color, texture, onComplete);
		}

		/// <summary>
		/// Tsunami Effect
		/// </summary>
		public static Transition FCT_Tsunami(this Camera camera, Color color = default(Color), Texture2D texture = null, FCTCallback onComplete = null)
		{
			return FCT.Tsunami(camera, color, texture, onComplete);
		}

		/// <summary>
		/// Pixelate Effect
		/// </summary>
		public static Transition FCT_Pixelate(this Camera camera, Color color = default(Color), FCTCallback onComplete = null)
		{
			// This effect takes no texture, so there is none to pass on.
			return FCT.Pixelate(camera, color, onComplete);
		}

		/// <summary>
		/// Fade Blur Effect
		/// </summary>
		public static Transition FCT_FadeBlur(this Camera camera, Color color = default(Color), Texture2D texture = null, FCTCallback onComplete = null)
		{
			return FCT.FadeBlur(camera, color, texture, onComplete);
		}

		/// <summary>
		/// Negative Effect
		/// </summary>
		public static Transition FCT_Negative(this Camera camera, FCTCallback onComplete = null)
		{
			// Takes neither color nor texture; only the camera and callback reach FCT.
			return FCT.Negative(camera, onComplete);
		}

		/// <summary>
		/// Framed Transition (Warning: This effect will be rendered on all cameras from the scene, even if they are not the main camera)
		/// </summary>
		public static Transition FCT_FramedTransition(int numColumns, int numRows, float speed, Texture2D texture,
						Camera camera = null, Color color = default(Color), FCTCallback onComplete = null)
		{
			// Arguments are passed in FCT.FramedTransition's own order, with the frame layout and
			// speed first.
			return FCT.FramedTransition(numColumns, numRows, speed, texture, camera, color, onComplete);
		}

		/// <summary>
		/// Distortion Crossing Lines Super Thin Horizontal Effect
		/// </summary>
		public static Transition FCT_DistortionCrossingLinesSuperThinHorizontal(float speed, Texture2D texture,
						Camera camera = null, Color color = default(Color), FCTCallback onComplete = null)
		{
			// speed is accepted but never forwarded, so it has no effect here.
			return FCT.DistortionCrossingLinesSuperThinHorizontal(camera, color, texture, onComplete);
		}

		/// <summary>
		/// Distortion Center Lock Horizontal Effect
		/// </summary>
		public static Transition FCT_DistortionCenterLockHorizontal(float speed, Texture2D texture,
						Camera camera = null, Color color = default(Color), FCTCallback onComplete = null)
		{
			// speed is accepted but never forwarded; like the others in this group this is a plain
			// static method, not an extension.
			return FCT.DistortionCenterLockHorizontal(camera, color, texture, onComplete);
		}

		/// <summary>
		/// Distortion Crossing Lines Super Thin Vertical Effect
		/// </summary>
		public static Transition FCT_DistortionCrossingLinesSuperThinVertical(float speed, Texture2D texture,
							Camera camera = null, Color color = default(Color), FCTCallback onComplete = null)
		{
			// speed is accepted but never forwarded, so it has no effect here.
			return FCT.DistortionCrossingLinesSuperThinVertical(camera, color, texture, onComplete);
		}

		/// <summary>
		/// Distortion Crossing Lines Thin Effect
		/// </summary>
		public static Transition FCT_DistortionCrossingLinesThin(float speed, Texture2D texture,
						Camera camera = null, Color color = default(Color), FCTCallback onComplete = null)
		{
			// speed is accepted but never forwarded, so it has no effect here.
			return FCT.DistortionCrossingLinesThin(camera, color, texture, onComplete);
		}

		/// <summary>
		/// Distortion Split Vertical Effect
		/// </summary>
		public static Transition FCT_DistortionSplitVertical(float speed, Texture2D texture,
						Camera camera = null, Color color = default(Color), FCTCallback onComplete = null)
		{
			// speed is accepted but never forwarded, so it has no effect here.
			return FCT.DistortionSplitVertical(camera, color, texture, onComplete);
		}

		/// <summary>
		/// Distortion Zig Zag Horizontal Effect
		/// </summary>
		public static Transition FCT_DistortionZigZagHorizontal(float speed, Texture2D texture,
						Camera camera = null, Color color = default(Color), FCTCallback onComplete = null)
		{
			// speed is accepted but never forwarded, so it has no effect here.
			return FCT.DistortionZigZagHorizontal(camera, color, texture, onComplete);
		}

		/// <summary>
		/// Distortion Zig Zag Vertical Effect
		/// </summary>
		public static Transition FCT_DistortionZigZagVertical(float speed, Texture2D texture,
						Camera camera = null, Color color = default(Color), FCTCallback onComplete = null)
		{
			// speed is accepted but never forwarded, so it has no effect here.
			return FCT.DistortionZigZagVertical(camera, color, texture, onComplete);
		}
	}
}
