// Stand-in for DOTween's TweenSettingsExtensions: the chained settings of a tween and the building
// of a sequence.
namespace DG.Tweening
{
    /// <summary>Settings of tweens and sequences, each returning the tween for chaining.</summary>
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.easeType = ease;
            return t;
        }

        /// <summary>Loops: -1 loops for ever.</summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            t.loops = loops == 0 ? 1 : loops;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loopType = loopType;
            return t.SetLoops(loops);
        }

        /// <summary>With isIndependentUpdate the tween runs on unscaled time, so a timeScale of 0 does not stop it.</summary>
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.isIndependentUpdate = isIndependentUpdate;
            return t;
        }

        public static T SetUpdate<T>(this T t, UpdateType updateType, bool isIndependentUpdate) where T : Tween
        {
            return t.SetUpdate(isIndependentUpdate);
        }

        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween
        {
            t.autoKill = autoKillOnCompletion;
            return t;
        }

        /// <summary>The duration becomes a speed in units a second, for a tween not nested in a sequence.</summary>
        public static T SetSpeedBased<T>(this T t) where T : Tween
        {
            t.isSpeedBased = true;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onUpdate = action;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t) { return s.Insert(s.duration, t); }
        public static Sequence Join(this Sequence s, Tween t) { return s.Join(t); }
        public static Sequence AppendInterval(this Sequence s, float interval) { return s.AppendInterval(interval); }
        public static Sequence AppendCallback(this Sequence s, TweenCallback callback) { return s.InsertCallback(s.duration, callback); }
    }
}
