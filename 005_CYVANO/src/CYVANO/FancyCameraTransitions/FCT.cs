using CYVANO.FancyCameraTransitions.Transitions;
using UnityEngine;

namespace CYVANO.FancyCameraTransitions
{
    /// <summary>
    /// Static entry point with one factory per effect. Each factory only builds and returns a new
    /// Transition object, or a new Sequence for Sequence(). A null camera is handed on as it is.
    /// Manager.LoadCamera later swaps it for Camera.main, and Unity's null check makes a destroyed
    /// camera fall back to Camera.main too. When the color argument is left out, it is
    /// default(Color), which is all zeros, that is black with zero alpha, not opaque black.
    /// Pixelate takes no texture, and Negative takes neither a color nor a texture.
    /// FramedTransition puts numColumns, numRows, speed and texture first and makes them required,
    /// so its camera comes fourth rather than first. Labyrinth and Flash call their callback
    /// parameter fctCallback, while every other factory calls it onComplete. Callers that pass the
    /// callback by name must use the name of that specific factory.
    /// </summary>
    public static class FCT
    {
        /// <summary>
        /// This is a const, so the compiler copies the value into every assembly that reads it.
        /// Code built against an earlier value keeps that value until it is rebuilt. Use a static
        /// readonly field instead if the version must be read at runtime.
        /// </summary>
        public const string VERSION = "1.0.0";

        /// <summary>
        ///  Returns a new sequence of transitions.
        /// </summary>
        /// <param name="camera">The optional camera object. If no camera is provided, the transition will apply to the Camera.main instance.</param>
        public static Sequence Sequence(Camera camera = null) => new Sequence(camera);

        /// <summary>
        ///  Labyrinth transition.
        /// </summary>
        /// <param name="camera">The optional camera object. If no camera is provided, the transition will apply to the Camera.main instance.</param>
        /// <param name="color">The color of the screen when it's fully faded off.</param>
        /// <param name="texture">The Texture2D to apply to the transition if you wish to overlap a custom image to the transition.</param>
        public static Transition Labyrinth(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback fctCallback = null) => new Labyrinth(camera, color, texture, fctCallback);

        /// <summary>
        ///  Flash transition.
        /// </summary>
        /// <param name="camera">The optional camera object. If no camera is provided, the transition will apply to the Camera.main instance.</param>
        /// <param name="color">The color of the screen when it's fully faded off.</param>
        /// <param name="texture">The Texture2D to apply to the transition if you wish to overlap a custom image to the transition.</param>
        public static Transition Flash(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback fctCallback = null) => new Flash(camera, color, texture, fctCallback);

        /// <summary>
        ///  Pixelate transition.
        /// </summary>
        /// <param name="camera">The optional camera object. If no camera is provided, the transition will apply to the Camera.main instance.</param>
        /// <param name="color">The color of the screen when it's fully faded off.</param>
        public static Transition Pixelate(Camera camera = null, Color color = default, FCTCallback onComplete = null) => new Pixelate(camera, color, onComplete);

        /// <summary>
        ///  Negative transition.
        /// </summary>
        /// <param name="camera">The optional camera object. If no camera is provided, the transition will apply to the Camera.main instance.</param>
        public static Transition Negative(Camera camera = null, FCTCallback onComplete = null) => new Negative(camera, onComplete);

        /// <summary>
        ///  Clock transition.
        /// </summary>
        /// <param name="camera">The optional camera object. If no camera is provided, the transition will apply to the Camera.main instance.</param>
        /// <param name="color">The color of the screen when it's fully faded off.</param>
        /// <param name="texture">The Texture2D to apply to the transition if you wish to overlap a custom image to the transition.</param>
        public static Transition Clock(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) => new Clock(camera, color, texture, onComplete);

        /// <summary>
        ///  Spiral transition.
        /// </summary>
        /// <param name="camera">The optional camera object. If no camera is provided, the transition will apply to the Camera.main instance.</param>
        /// <param name="color">The color of the screen when it's fully faded off.</param>
        /// <param name="texture">The Texture2D to apply to the transition if you wish to overlap a custom image to the transition.</param>
        public static Transition Spiral(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) => new Spiral(camera, color, texture, onComplete);

        /// <summary>
        ///  Horizontal Linear transition.
        /// </summary>
        /// <param name="camera">The optional camera object. If no camera is provided, the transition will apply to the Camera.main instance.</param>
        /// <param name="color">The color of the screen when it's fully faded off.</param>
        /// <param name="texture">The Texture2D to apply to the transition if you wish to overlap a custom image to the transition.</param>
        public static Transition LinearHorizontal(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) => new LinearHorizontal(camera, color, texture, onComplete);

        /// <summary>
        ///  Vertical Linear transition.
        /// </summary>
        /// <param name="camera">The optional camera object. If no camera is provided, the transition will apply to the Camera.main instance.</param>
        /// <param name="color">The color of the screen when it's fully faded off.</param>
        /// <param name="texture">The Texture2D to apply to the transition if you wish to overlap a custom image to the transition.</param>
        public static Transition LinearVertical(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) => new LinearVertical(camera, color, texture, onComplete);

        /// <summary>
        ///  Box transition.
        /// </summary>
        /// <param name="camera">The optional camera object. If no camera is provided, the transition will apply to the Camera.main instance.</param>
        /// <param name="color">The color of the screen when it's fully faded off.</param>
        /// <param name="texture">The Texture2D to apply to the transition if you wish to overlap a custom image to the transition.</param>
        public static Transition Box(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) => new Box(camera, color, texture, onComplete);

        /// <summary>
        ///  Angular transition.
        /// </summary>
        /// <param name="camera">The optional camera object. If no camera is provided, the transition will apply to the Camera.main instance.</param>
        /// <param name="color">The color of the screen when it's fully faded off.</param>
        /// <param name="texture">The Texture2D to apply to the transition if you wish to overlap a custom image to the transition.</param>
        public static Transition Angular(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) => new Angular(camera, color, texture, onComplete);

        /// <summary>
        ///  Dissolve1 transition.
        /// </summary>
        /// <param name="camera">The optional camera object. If no camera is provided, the transition will apply to the Camera.main instance.</param>
        /// <param name="color">The color of the screen when it's fully faded off.</param>
        /// <param name="texture">The Texture2D to apply to the transition if you wish to overlap a custom image to the transition.</param>
        public static Transition Dissolve1(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) => new Dissolve1(camera, color, texture, onComplete);

        /// <summary>
        ///  Dissolve2 transition.
        /// </summary>
        /// <param name="camera">The optional camera object. If no camera is provided, the transition will apply to the Camera.main instance.</param>
        /// <param name="color">The color of the screen when it's fully faded off.</param>
        /// <param name="texture">The Texture2D to apply to the transition if you wish to overlap a custom image to the transition.</param>
        public static Transition Dissolve2(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) => new Dissolve2(camera, color, texture, onComplete);

        /// <summary>
        ///  Pixelated Dissolve transition.
        /// </summary>
        /// <param name="camera">The optional camera object. If no camera is provided, the transition will apply to the Camera.main instance.</param>
        /// <param name="color">The color of the screen when it's fully faded off.</param>
        /// <param name="texture">The Texture2D to apply to the transition if you wish to overlap a custom image to the transition.</param>
        public static Transition PixelatedDissolve(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) => new PixelatedDissolve(camera, color, texture, onComplete);

        /// <summary>
        ///  Pixelated Twirl transition.
        /// </summary>
        /// <param name="camera">The optional camera object. If no camera is provided, the transition will apply to the Camera.main instance.</param>
        /// <param name="color">The color of the screen when it's fully faded off.</param>
        /// <param name="texture">The Texture2D to apply to the transition if you wish to overlap a custom image to the transition.</param>
        public static Transition PixelatedTwirl(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) => new PixelatedTwirl(camera, color, texture, onComplete);

        /// <summary>
        ///  Pixelated SawTooth transition.
        /// </summary>
        /// <param name="camera">The optional camera object. If no camera is provided, the transition will apply to the Camera.main instance.</param>
        /// <param name="color">The color of the screen when it's fully faded off.</param>
        /// <param name="texture">The Texture2D to apply to the transition if you wish to overlap a custom image to the transition.</param>
        public static Transition PixelatedSawTooth(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) => new PixelatedSawTooth(camera, color, texture, onComplete);

        /// <summary>
        ///  Pixelated Spiral transition.
        /// </summary>
        /// <param name="camera">The optional camera object. If no camera is provided, the transition will apply to the Camera.main instance.</param>
        /// <param name="color">The color of the screen when it's fully faded off.</param>
        /// <param name="texture">The Texture2D to apply to the transition if you wish to overlap a custom image to the transition.</param>
        public static Transition PixelatedSpiral(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) => new PixelatedSpiral(camera, color, texture, onComplete);

        /// <summary>
        ///  Saw Tooth transition.
        /// </summary>
        /// <param name="camera">The optional camera object. If no camera is provided, the transition will apply to the Camera.main instance.</param>
        /// <param name="color">The color of the screen when it's fully faded off.</param>
        /// <param name="texture">The Texture2D to apply to the transition if you wish to overlap a custom image to the transition.</param>
        public static Transition SawTooth(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) => new SawTooth(camera, color, texture, onComplete);

        /// <summary>
        ///  Circular transition.
        /// </summary>
        /// <param name="camera">The optional camera object. If no camera is provided, the transition will apply to the Camera.main instance.</param>
        /// <param name="color">The color of the screen when it's fully faded off.</param>
        /// <param name="texture">The Texture2D to apply to the transition if you wish to overlap a custom image to the transition.</param>
        public static Transition Circular(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) => new Circular(camera, color, texture, onComplete);

        /// <summary>
        ///  Square Twirl transition.
        /// </summary>
        /// <param name="camera">The optional camera object. If no camera is provided, the transition will apply to the Camera.main instance.</param>
        /// <param name="color">The color of the screen when it's fully faded off.</param>
        /// <param name="texture">The Texture2D to apply to the transition if you wish to overlap a custom image to the transition.</param>
        public static Transition SquareTwirl(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) => new SquareTwirl(camera, color, texture, onComplete);

        /// <summary>
        ///  Vortex transition.
        /// </summary>
        /// <param name="camera">The optional camera object. If no camera is provided, the transition will apply to the Camera.main instance.</param>
        /// <param name="color">The color of the screen when it's fully faded off.</param>
        /// <param name="texture">The Texture2D to apply to the transition if you wish to overlap a custom image to the transition.</param>
        public static Transition Vortex(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) => new Vortex(camera, color, texture, onComplete);

        /// <summary>
        ///  Closing Vertical Linear transition.
        /// </summary>
        /// <param name="camera">The optional camera object. If no camera is provided, the transition will apply to the Camera.main instance.</param>
        /// <param name="color">The color of the screen when it's fully faded off.</param>
        /// <param name="texture">The Texture2D to apply to the transition if you wish to overlap a custom image to the transition.</param>
        public static Transition ClosingVerticalLinear(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) => new ClosingVerticalLinear(camera, color, texture, onComplete);

        /// <summary>
        ///  Closing Horizontal Linear transition.
        /// </summary>
        /// <param name="camera">The optional camera object. If no camera is provided, the transition will apply to the Camera.main instance.</param>
        /// <param name="color">The color of the screen when it's fully faded off.</param>
        /// <param name="texture">The Texture2D to apply to the transition if you wish to overlap a custom image to the transition.</param>
        public static Transition ClosingHorizontalLinear(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) => new ClosingHorizontalLinear(camera, color, texture, onComplete);

        /// <summary>
        ///  Diagonal Lines transition.
        /// </summary>
        /// <param name="camera">The optional camera object. If no camera is provided, the transition will apply to the Camera.main instance.</param>
        /// <param name="color">The color of the screen when it's fully faded off.</param>
        /// <param name="texture">The Texture2D to apply to the transition if you wish to overlap a custom image to the transition.</param>
        public static Transition DiagonalLines(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) => new DiagonalLines(camera, color, texture, onComplete);

        /// <summary>
        ///  Zig Zag Vertical transition.
        /// </summary>
        /// <param name="camera">The optional camera object. If no camera is provided, the transition will apply to the Camera.main instance.</param>
        /// <param name="color">The color of the screen when it's fully faded off.</param>
        /// <param name="texture">The Texture2D to apply to the transition if you wish to overlap a custom image to the transition.</param>
        public static Transition ZigZagVertical(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) => new ZigZagVertical(camera, color, texture, onComplete);

        /// <summary>
        ///  Zig Zag Horizontal transition.
        /// </summary>
        /// <param name="camera">The optional camera object. If no camera is provided, the transition will apply to the Camera.main instance.</param>
        /// <param name="color">The color of the screen when it's fully faded off.</param>
        /// <param name="texture">The Texture2D to apply to the transition if you wish to overlap a custom image to the transition.</param>
        public static Transition ZigZagHorizontal(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) => new ZigZagHorizontal(camera, color, texture, onComplete);

        /// <summary>
        ///  Diagonal Boxes Left to Right transition.
        /// </summary>
        /// <param name="camera">The optional camera object. If no camera is provided, the transition will apply to the Camera.main instance.</param>
        /// <param name="color">The color of the screen when it's fully faded off.</param>
        /// <param name="texture">The Texture2D to apply to the transition if you wish to overlap a custom image to the transition.</param>
        public static Transition DiagonalBoxesLeftToRight(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) => new DiagonalBoxesLeftToRight(camera, color, texture, onComplete);

        /// <summary>
        ///  Wave transition.
        /// </summary>
        /// <param name="camera">The optional camera object. If no camera is provided, the transition will apply to the Camera.main instance.</param>
        /// <param name="color">The color of the screen when it's fully faded off.</param>
        /// <param name="texture">The Texture2D to apply to the transition if you wish to overlap a custom image to the transition.</param>
        public static Transition Wave(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) => new Wave(camera, color, texture, onComplete);

        /// <summary>
        ///  Diagonal Boxes Right to Left transition.
        /// </summary>
        /// <param name="camera">The optional camera object. If no camera is provided, the transition will apply to the Camera.main instance.</param>
        /// <param name="color">The color of the screen when it's fully faded off.</param>
        /// <param name="texture">The Texture2D to apply to the transition if you wish to overlap a custom image to the transition.</param>
        public static Transition DiagonalBoxesRightToLeft(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) => new DiagonalBoxesRightToLeft(camera, color, texture, onComplete);

        /// <summary>
        ///  Concentric Circles transition.
        /// </summary>
        /// <param name="camera">The optional camera object. If no camera is provided, the transition will apply to the Camera.main instance.</param>
        /// <param name="color">The color of the screen when it's fully faded off.</param>
        /// <param name="texture">The Texture2D to apply to the transition if you wish to overlap a custom image to the transition.</param>
        public static Transition ConcentricCircles(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) => new ConcentricCircles(camera, color, texture, onComplete);

        /// <summary>
        ///  Zig Zag Circle transition.
        /// </summary>
        /// <param name="camera">The optional camera object. If no camera is provided, the transition will apply to the Camera.main instance.</param>
        /// <param name="color">The color of the screen when it's fully faded off.</param>
        /// <param name="texture">The Texture2D to apply to the transition if you wish to overlap a custom image to the transition.</param>
        public static Transition ZigZagCircle(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) => new ZigZagCircle(camera, color, texture, onComplete);

        /// <summary>
        ///  Tsunami transition.
        /// </summary>
        /// <param name="camera">The optional camera object. If no camera is provided, the transition will apply to the Camera.main instance.</param>
        /// <param name="color">The color of the screen when it's fully faded off.</param>
        /// <param name="texture">The Texture2D to apply to the transition if you wish to overlap a custom image to the transition.</param>
        public static Transition Tsunami(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) => new Tsunami(camera, color, texture, onComplete);

        /// <summary>
        ///  Boxed Spiral transition.
        /// </summary>
        /// <param name="camera">The optional camera object. If no camera is provided, the transition will apply to the Camera.main instance.</param>
        /// <param name="color">The color of the screen when it's fully faded off.</param>
        /// <param name="texture">The Texture2D to apply to the transition if you wish to overlap a custom image to the transition.</param>
        public static Transition BoxedSpiral(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) => new BoxedSpiral(camera, color, texture, onComplete);

        /// <summary>
        ///  Twirl transition.
        /// </summary>
        /// <param name="camera">The optional camera object. If no camera is provided, the transition will apply to the Camera.main instance.</param>
        /// <param name="color">The color of the screen when it's fully faded off.</param>
        /// <param name="texture">The Texture2D to apply to the transition if you wish to overlap a custom image to the transition.</param>
        public static Transition Twirl(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) => new Twirl(camera, color, texture, onComplete);

        /// <summary>
        ///  Squares Circle Gradient transition.
        /// </summary>
        /// <param name="camera">The optional camera object. If no camera is provided, the transition will apply to the Camera.main instance.</param>
        /// <param name="color">The color of the screen when it's fully faded off.</param>
        /// <param name="texture">The Texture2D to apply to the transition if you wish to overlap a custom image to the transition.</param>
        public static Transition SquaresCircleGradient(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) => new SquaresCircleGradient(camera, color, texture, onComplete);

        /// <summary>
        ///  Square transition that grows bit to bit.
        /// </summary>
        /// <param name="camera">The optional camera object. If no camera is provided, the transition will apply to the Camera.main instance.</param>
        /// <param name="color">The color of the screen when it's fully faded off.</param>
        /// <param name="texture">The Texture2D to apply to the transition if you wish to overlap a custom image to the transition.</param>
        public static Transition BoxSteps(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) => new BoxSteps(camera, color, texture, onComplete);

        /// <summary>
        ///  Squares Linear Gradient transition.
        /// </summary>
        /// <param name="camera">The optional camera object. If no camera is provided, the transition will apply to the Camera.main instance.</param>
        /// <param name="color">The color of the screen when it's fully faded off.</param>
        /// <param name="texture">The Texture2D to apply to the transition if you wish to overlap a custom image to the transition.</param>
        public static Transition SquaresLinearGradient(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) => new SquaresLinearGradient(camera, color, texture, onComplete);

        /// <summary>
        ///  Filling Blocks transition.
        /// </summary>
        /// <param name="camera">The optional camera object. If no camera is provided, the transition will apply to the Camera.main instance.</param>
        /// <param name="color">The color of the screen when it's fully faded off.</param>
        /// <param name="texture">The Texture2D to apply to the transition if you wish to overlap a custom image to the transition.</param>
        public static Transition FillingBlocks(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) => new FillingBlocks(camera, color, texture, onComplete);

        /// <summary>
        ///  Fade transition.
        /// </summary>
        /// <param name="camera">The optional camera object. If no camera is provided, the transition will apply to the Camera.main instance.</param>
        /// <param name="color">The color of the screen when it's fully faded off.</param>
        /// <param name="texture">The Texture2D to apply to the transition if you wish to overlap a custom image to the transition.</param>
        public static Transition Fade(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) => new Fade(camera, color, texture, onComplete);

        /// <summary>
        ///  Fade Blur transition.
        /// </summary>
        /// <param name="camera">The optional camera object. If no camera is provided, the transition will apply to the Camera.main instance.</param>
        /// <param name="color">The color of the screen when it's fully faded off.</param>
        /// <param name="texture">The Texture2D to apply to the transition if you wish to overlap a custom image to the transition.</param>
        public static Transition FadeBlur(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) => new FadeBlur(camera, color, texture, onComplete);

        /// <summary>
        ///  Distortion2 Rows transition.
        /// </summary>
        /// <param name="camera">The optional camera object. If no camera is provided, the transition will apply to the Camera.main instance.</param>
        /// <param name="color">The color of the screen when it's fully faded off.</param>
        /// <param name="texture">The Texture2D to apply to the transition if you wish to overlap a custom image to the transition.</param>
        public static Transition Distortion2Rows(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) => new Distortion2Rows(camera, color, texture, onComplete);

        /// <summary>
        ///  Distortion Closing Lines Vertical transition.
        /// </summary>
        /// <param name="camera">The optional camera object. If no camera is provided, the transition will apply to the Camera.main instance.</param>
        /// <param name="color">The color of the screen when it's fully faded off.</param>
        /// <param name="texture">The Texture2D to apply to the transition if you wish to overlap a custom image to the transition.</param>
        public static Transition DistortionClosingLinesVertical(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) => new DistortionClosingLinesVertical(camera, color, texture, onComplete);

        /// <summary>
        ///  Distortion Crossing Lines Thin transition.
        /// </summary>
        /// <param name="camera">The optional camera object. If no camera is provided, the transition will apply to the Camera.main instance.</param>
        /// <param name="color">The color of the screen when it's fully faded off.</param>
        /// <param name="texture">The Texture2D to apply to the transition if you wish to overlap a custom image to the transition.</param>
        public static Transition DistortionCrossingLinesThin(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) => new DistortionCrossingLinesThin(camera, color, texture, onComplete);

        /// <summary>
        ///  Distortion Crossing Lines Super Thin Horizontal transition.
        /// </summary>
        /// <param name="camera">The optional camera object. If no camera is provided, the transition will apply to the Camera.main instance.</param>
        /// <param name="color">The color of the screen when it's fully faded off.</param>
        /// <param name="texture">The Texture2D to apply to the transition if you wish to overlap a custom image to the transition.</param>
        public static Transition DistortionCrossingLinesSuperThinHorizontal(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) => new DistortionCrossingLinesSuperThinHorizontal(camera, color, texture, onComplete);

        /// <summary>
        ///  Distortion Crossing Lines Super Thin Vertical transition.
        /// </summary>
        /// <param name="camera">The optional camera object. If no camera is provided, the transition will apply to the Camera.main instance.</param>
        /// <param name="color">The color of the screen when it's fully faded off.</param>
        /// <param name="texture">The Texture2D to apply to the transition if you wish to overlap a custom image to the transition.</param>
        public static Transition DistortionCrossingLinesSuperThinVertical(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) => new DistortionCrossingLinesSuperThinVertical(camera, color, texture, onComplete);

        /// <summary>
        ///  Distortion Linear Horizontal transition.
        /// </summary>
        /// <param name="camera">The optional camera object. If no camera is provided, the transition will apply to the Camera.main instance.</param>
        /// <param name="color">The color of the screen when it's fully faded off.</param>
        /// <param name="texture">The Texture2D to apply to the transition if you wish to overlap a custom image to the transition.</param>
        public static Transition DistortionLinearHorizontal(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) => new DistortionLinearHorizontal(camera, color, texture, onComplete);

        /// <summary>
        ///  Distortion Opposite Center Horizontal transition.
        /// </summary>
        /// <param name="camera">The optional camera object. If no camera is provided, the transition will apply to the Camera.main instance.</param>
        /// <param name="color">The color of the screen when it's fully faded off.</param>
        /// <param name="texture">The Texture2D to apply to the transition if you wish to overlap a custom image to the transition.</param>
        public static Transition DistortionOppositeCenterHorizontal(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) => new DistortionOppositeCenterHorizontal(camera, color, texture, onComplete);

        /// <summary>
        ///  Distortion Opposite Center Vertical transition.
        /// </summary>
        /// <param name="camera">The optional camera object. If no camera is provided, the transition will apply to the Camera.main instance.</param>
        /// <param name="color">The color of the screen when it's fully faded off.</param>
        /// <param name="texture">The Texture2D to apply to the transition if you wish to overlap a custom image to the transition.</param>
        public static Transition DistortionOppositeCenterVertical(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) => new DistortionOppositeCenterVertical(camera, color, texture, onComplete);

        /// <summary>
        ///  Distortion Stairs Horizontal transition.
        /// </summary>
        /// <param name="camera">The optional camera object. If no camera is provided, the transition will apply to the Camera.main instance.</param>
        /// <param name="color">The color of the screen when it's fully faded off.</param>
        /// <param name="texture">The Texture2D to apply to the transition if you wish to overlap a custom image to the transition.</param>
        public static Transition DistortionStairsHorizontal(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) => new DistortionStairsHorizontal(camera, color, texture, onComplete);

        /// <summary>
        ///  Distortion Stairs Vertical transition.
        /// </summary>
        /// <param name="camera">The optional camera object. If no camera is provided, the transition will apply to the Camera.main instance.</param>
        /// <param name="color">The color of the screen when it's fully faded off.</param>
        /// <param name="texture">The Texture2D to apply to the transition if you wish to overlap a custom image to the transition.</param>
        public static Transition DistortionStairsVertical(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) => new DistortionStairsVertical(camera, color, texture, onComplete);

        /// <summary>
        ///  Distortion Zig Zag Horizontal transition.
        /// </summary>
        /// <param name="camera">The optional camera object. If no camera is provided, the transition will apply to the Camera.main instance.</param>
        /// <param name="color">The color of the screen when it's fully faded off.</param>
        /// <param name="texture">The Texture2D to apply to the transition if you wish to overlap a custom image to the transition.</param>
        public static Transition DistortionZigZagHorizontal(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) => new DistortionZigZagHorizontal(camera, color, texture, onComplete);

        /// <summary>
        ///  Distortion Zig Zag Vertical transition.
        /// </summary>
        /// <param name="camera">The optional camera object. If no camera is provided, the transition will apply to the Camera.main instance.</param>
        /// <param name="color">The color of the screen when it's fully faded off.</param>
        /// <param name="texture">The Texture2D to apply to the transition if you wish to overlap a custom image to the transition.</param>
        public static Transition DistortionZigZagVertical(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) => new DistortionZigZagVertical(camera, color, texture, onComplete);

        /// <summary>
        ///  Distortion Linear Vertical transition.
        /// </summary>
        /// <param name="camera">The optional camera object. If no camera is provided, the transition will apply to the Camera.main instance.</param>
        /// <param name="color">The color of the screen when it's fully faded off.</param>
        /// <param name="texture">The Texture2D to apply to the transition if you wish to overlap a custom image to the transition.</param>
        public static Transition DistortionLinearVertical(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) => new DistortionLinearVertical(camera, color, texture, onComplete);

        /// <summary>
        ///  Distortion Horizontal Banding transition.
        /// </summary>
        /// <param name="camera">The optional camera object. If no camera is provided, the transition will apply to the Camera.main instance.</param>
        /// <param name="color">The color of the screen when it's fully faded off.</param>
        /// <param name="texture">The Texture2D to apply to the transition if you wish to overlap a custom image to the transition.</param>
        public static Transition DistortionHorizontalBanding(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) => new DistortionHorizontalBanding(camera, color, texture, onComplete);

        /// <summary>
        ///  Distortion Vertical Banding transition.
        /// </summary>
        /// <param name="camera">The optional camera object. If no camera is provided, the transition will apply to the Camera.main instance.</param>
        /// <param name="color">The color of the screen when it's fully faded off.</param>
        /// <param name="texture">The Texture2D to apply to the transition if you wish to overlap a custom image to the transition.</param>
        public static Transition DistortionVerticalBanding(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) => new DistortionVerticalBanding(camera, color, texture, onComplete);

        /// <summary>
        ///  Distortion Spike Horizontal transition.
        /// </summary>
        /// <param name="camera">The optional camera object. If no camera is provided, the transition will apply to the Camera.main instance.</param>
        /// <param name="color">The color of the screen when it's fully faded off.</param>
        /// <param name="texture">The Texture2D to apply to the transition if you wish to overlap a custom image to the transition.</param>
        public static Transition DistortionSpikeHorizontal(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) => new DistortionSpikeHorizontal(camera, color, texture, onComplete);

        /// <summary>
        ///  Distortion Spike Vertical transition.
        /// </summary>
        /// <param name="camera">The optional camera object. If no camera is provided, the transition will apply to the Camera.main instance.</param>
        /// <param name="color">The color of the screen when it's fully faded off.</param>
        /// <param name="texture">The Texture2D to apply to the transition if you wish to overlap a custom image to the transition.</param>
        public static Transition DistortionSpikeVertical(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) => new DistortionSpikeVertical(camera, color, texture, onComplete);

        /// <summary>
        ///  Distortion Center Lock Horizontal transition.
        /// </summary>
        /// <param name="camera">The optional camera object. If no camera is provided, the transition will apply to the Camera.main instance.</param>
        /// <param name="color">The color of the screen when it's fully faded off.</param>
        /// <param name="texture">The Texture2D to apply to the transition if you wish to overlap a custom image to the transition.</param>
        public static Transition DistortionCenterLockHorizontal(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) => new DistortionCenterLockHorizontal(camera, color, texture, onComplete);

        /// <summary>
        ///  Distortion Horizontal Closing Lines transition.
        /// </summary>
        /// <param name="camera">The optional camera object. If no camera is provided, the transition will apply to the Camera.main instance.</param>
        /// <param name="color">The color of the screen when it's fully faded off.</param>
        /// <param name="texture">The Texture2D to apply to the transition if you wish to overlap a custom image to the transition.</param>
        public static Transition DistortionClosingLinesHorizontal(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) => new DistortionClosingLinesHorizontal(camera, color, texture, onComplete);

        /// <summary>
        ///  Distortion Louver Horizontal transition.
        /// </summary>
        /// <param name="camera">The optional camera object. If no camera is provided, the transition will apply to the Camera.main instance.</param>
        /// <param name="color">The color of the screen when it's fully faded off.</param>
        /// <param name="texture">The Texture2D to apply to the transition if you wish to overlap a custom image to the transition.</param>
        public static Transition DistortionLouverHorizontal(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) => new DistortionLouverHorizontal(camera, color, texture, onComplete);

        /// <summary>
        ///  Distortion Louver Thin Horizontal transition.
        /// </summary>
        /// <param name="camera">The optional camera object. If no camera is provided, the transition will apply to the Camera.main instance.</param>
        /// <param name="color">The color of the screen when it's fully faded off.</param>
        /// <param name="texture">The Texture2D to apply to the transition if you wish to overlap a custom image to the transition.</param>
        public static Transition DistortionLouverThinHorizontal(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) => new DistortionLouverThinHorizontal(camera, color, texture, onComplete);

        /// <summary>
        ///  Distortion Louver Vertical transition.
        /// </summary>
        /// <param name="camera">The optional camera object. If no camera is provided, the transition will apply to the Camera.main instance.</param>
        /// <param name="color">The color of the screen when it's fully faded off.</param>
        /// <param name="texture">The Texture2D to apply to the transition if you wish to overlap a custom image to the transition.</param>
        public static Transition DistortionLouverVertical(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) => new DistortionLouverVertical(camera, color, texture, onComplete);

        /// <summary>
        ///  Distortion Louver Thin Vertical transition.
        /// </summary>
        /// <param name="camera">The optional camera object. If no camera is provided, the transition will apply to the Camera.main instance.</param>
        /// <param name="color">The color of the screen when it's fully faded off.</param>
        /// <param name="texture">The Texture2D to apply to the transition if you wish to overlap a custom image to the transition.</param>
        public static Transition DistortionLouverThinVertical(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) => new DistortionLouverThinVertical(camera, color, texture, onComplete);

        /// <summary>
        ///  Distortion Crossing Lines Thin Vertical transition.
        /// </summary>
        /// <param name="camera">The optional camera object. If no camera is provided, the transition will apply to the Camera.main instance.</param>
        /// <param name="color">The color of the screen when it's fully faded off.</param>
        /// <param name="texture">The Texture2D to apply to the transition if you wish to overlap a custom image to the transition.</param>
        public static Transition DistortionCrossingLinesThinVertical(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) => new DistortionCrossingLinesThinVertical(camera, color, texture, onComplete);

        /// <summary>
        ///  Distortion Diagonal transition.
        /// </summary>
        /// <param name="camera">The optional camera object. If no camera is provided, the transition will apply to the Camera.main instance.</param>
        /// <param name="color">The color of the screen when it's fully faded off.</param>
        /// <param name="texture">The Texture2D to apply to the transition if you wish to overlap a custom image to the transition.</param>
        public static Transition DistortionDiagonal(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) => new DistortionDiagonal(camera, color, texture, onComplete);

        /// <summary>
        ///  Distortion Circular transition.
        /// </summary>
        /// <param name="camera">The optional camera object. If no camera is provided, the transition will apply to the Camera.main instance.</param>
        /// <param name="color">The color of the screen when it's fully faded off.</param>
        /// <param name="texture">The Texture2D to apply to the transition if you wish to overlap a custom image to the transition.</param>
        public static Transition DistortionCircular(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) => new DistortionCircular(camera, color, texture, onComplete);

        /// <summary>
        ///  Distortion Diamond transition.
        /// </summary>
        /// <param name="camera">The optional camera object. If no camera is provided, the transition will apply to the Camera.main instance.</param>
        /// <param name="color">The color of the screen when it's fully faded off.</param>
        /// <param name="texture">The Texture2D to apply to the transition if you wish to overlap a custom image to the transition.</param>
        public static Transition DistortionDiamond(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) => new DistortionDiamond(camera, color, texture, onComplete);

        /// <summary>
        ///  Distortion Split Horizontal transition.
        /// </summary>
        /// <param name="camera">The optional camera object. If no camera is provided, the transition will apply to the Camera.main instance.</param>
        /// <param name="color">The color of the screen when it's fully faded off.</param>
        /// <param name="texture">The Texture2D to apply to the transition if you wish to overlap a custom image to the transition.</param>
        public static Transition DistortionSplitHorizontal(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) => new DistortionSplitHorizontal(camera, color, texture, onComplete);

        /// <summary>
        ///  Distortion Split Vertical transition.
        /// </summary>
        /// <param name="camera">The optional camera object. If no camera is provided, the transition will apply to the Camera.main instance.</param>
        /// <param name="color">The color of the screen when it's fully faded off.</param>
        /// <param name="texture">The Texture2D to apply to the transition if you wish to overlap a custom image to the transition.</param>
        public static Transition DistortionSplitVertical(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) => new DistortionSplitVertical(camera, color, texture, onComplete);

        /// <summary>
        ///  Distortion Split Diagonal transition.
        /// </summary>
        /// <param name="camera">The optional camera object. If no camera is provided, the transition will apply to the Camera.main instance.</param>
        /// <param name="color">The color of the screen when it's fully faded off.</param>
        /// <param name="texture">The Texture2D to apply to the transition if you wish to overlap a custom image to the transition.</param>
        public static Transition DistortionSplitDiagonal(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) => new DistortionSplitDiagonal(camera, color, texture, onComplete);

        /// <summary>
        ///  Distortion Split Diagonal Only Y transition.
        /// </summary>
        /// <param name="camera">The optional camera object. If no camera is provided, the transition will apply to the Camera.main instance.</param>
        /// <param name="color">The color of the screen when it's fully faded off.</param>
        /// <param name="texture">The Texture2D to apply to the transition if you wish to overlap a custom image to the transition.</param>
        public static Transition DistortionSplitDiagonalOnlyY(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) => new DistortionSplitDiagonalOnlyY(camera, color, texture, onComplete);

        /// <summary>
        ///  Distortion Split Diagonal Only X transition.
        /// </summary>
        /// <param name="camera">The optional camera object. If no camera is provided, the transition will apply to the Camera.main instance.</param>
        /// <param name="color">The color of the screen when it's fully faded off.</param>
        /// <param name="texture">The Texture2D to apply to the transition if you wish to overlap a custom image to the transition.</param>
        public static Transition DistortionSplitDiagonalOnlyX(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) => new DistortionSplitDiagonalOnlyX(camera, color, texture, onComplete);

        /// <summary>
        ///  Distortion Columns transition.
        /// </summary>
        /// <param name="camera">The optional camera object. If no camera is provided, the transition will apply to the Camera.main instance.</param>
        /// <param name="color">The color of the screen when it's fully faded off.</param>
        /// <param name="texture">The Texture2D to apply to the transition if you wish to overlap a custom image to the transition.</param>
        public static Transition DistortionColumns(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) => new DistortionColumns(camera, color, texture, onComplete);

        /// <summary>
        ///  Gate transition.
        /// </summary>
        /// <param name="camera">The optional camera object. If no camera is provided, the transition will apply to the Camera.main instance.</param>
        /// <param name="color">The color of the screen when it's fully faded off.</param>
        /// <param name="texture">The Texture2D to apply to the transition if you wish to overlap a custom image to the transition.</param>
        public static Transition Gate(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) => new Gate(camera, color, texture, onComplete);

        /// <summary>
        ///  Framed transition.
        /// </summary>
        /// <param name="numColumns">How many columns should the framed effect generates.</param>
        /// <param name="numRows">How many rows should the framed effect generates.</param>
        /// <param name="speed">The speed of the transition.</param>
        /// <param name="camera">The optional camera object. If no camera is provided, the transition will apply to the Camera.main instance.</param>
        /// <param name="color">The color of the screen when it's fully faded off.</param>
        /// <param name="texture">The Texture2D to apply to the transition if you wish to overlap a custom image to the transition.</param>
        public static Transition FramedTransition(int numColumns, int numRows, float speed, Texture2D texture, Camera camera = null, Color color = default, FCTCallback onComplete = null) => new FramedTransition(numColumns, numRows, speed, texture, camera, color, onComplete);

        /// <summary>
        ///  Diagonal Gate transition.
        /// </summary>
        /// <param name="camera">The optional camera object. If no camera is provided, the transition will apply to the Camera.main instance.</param>
        /// <param name="color">The color of the screen when it's fully faded off.</param>
        /// <param name="texture">The Texture2D to apply to the transition if you wish to overlap a custom image to the transition.</param>
        public static Transition DiagonalGate(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) => new DiagonalGate(camera, color, texture, onComplete);

        /// <summary>
        ///  Diamond transition.
        /// </summary>
        /// <param name="camera">The optional camera object. If no camera is provided, the transition will apply to the Camera.main instance.</param>
        /// <param name="color">The color of the screen when it's fully faded off.</param>
        /// <param name="texture">The Texture2D to apply to the transition if you wish to overlap a custom image to the transition.</param>
        public static Transition Diamond(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) => new Diamond(camera, color, texture, onComplete);

        /// <summary>
        ///  Inverse Lines transition.
        /// </summary>
        /// <param name="camera">The optional camera object. If no camera is provided, the transition will apply to the Camera.main instance.</param>
        /// <param name="color">The color of the screen when it's fully faded off.</param>
        /// <param name="texture">The Texture2D to apply to the transition if you wish to overlap a custom image to the transition.</param>
        public static Transition InverseLines(Camera camera = null, Color color = default, Texture2D texture = null, FCTCallback onComplete = null) => new InverseLines(camera, color, texture, onComplete);
    }
}
