// Stand-in for DOTween's TweenExtensions: controlling a tween once made (play, pause, restart,
// kill) and asking about its state.
namespace DG.Tweening
{
    /// <summary>Control and state of a tween.</summary>
    public static class TweenExtensions
    {
        public static T Play<T>(this T t) where T : Tween
        {
            if (t.active && !t.isComplete) t.isPlaying = true;
            return t;
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            if (t.active) t.isPlaying = false;
            return t;
        }

        /// <summary>Back to the start and playing again.</summary>
        public static void Restart(this Tween t)
        {
            if (!t.active || t.sequenceParent != null) return;
            t.Rewind();
            t.isPlaying = true;
        }

        /// <summary>Stops the tween for good, first sending it to its end when complete is true.</summary>
        public static void Kill(this Tween t, bool complete = false) { t.Kill(complete); }

        public static bool IsPlaying(this Tween t) { return t.active && t.isPlaying; }
        public static bool IsComplete(this Tween t) { return t.active && t.isComplete; }
    }
}
