// Stand-in for DOTween's DOTween: creates tweens and sequences and runs the playing ones each
// frame, over game time or, for tweens set to independent update, unscaled time. Like the
// library, it runs itself from a hidden object it creates on first use (DOTweenComponent).
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>Creates and runs tweens.</summary>
    public static class DOTween
    {
        internal static Ease defaultEaseType = Ease.OutQuad;
        static readonly List<Tween> tweens = new List<Tween>();
        static DOTweenComponent driver;

        public static Sequence Sequence() { return Add(new Sequence()); }

        public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Add(new TweenerCore<float, float, FloatOptions>(getter, setter, endValue, duration,
                v => v, (a, b, t) => a + (b - a) * t, (a, b) => Math.Abs(b - a)));
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return Add(new TweenerCore<Vector3, Vector3, VectorOptions>(getter, setter, endValue, duration,
                v => v, Vector3.LerpUnclamped, Vector3.Distance));
        }

        public static TweenerCore<Color, Color, ColorOptions> To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return Add(new TweenerCore<Color, Color, ColorOptions>(getter, setter, endValue, duration,
                v => v, Color.LerpUnclamped, null));
        }

        /// <summary>Kills the tweens at the root with the given target.</summary>
        internal static int Kill(object target, bool complete)
        {
            int count = 0;
            foreach (var t in tweens.ToArray())
            {
                if (!t.active || !Equals(t.target, target)) continue;
                t.Kill(complete);
                count++;
            }
            return count;
        }

        internal static T Add<T>(T t) where T : Tween
        {
            if (driver == null)
            {
                // A new player (or the first use): the tweens of the old one went with it.
                tweens.Clear();
                var go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                driver = go.AddComponent<DOTweenComponent>();
            }
            tweens.Add(t);
            return t;
        }

        internal static void Remove(Tween t) { tweens.Remove(t); }

        /// <summary>
        /// One frame for every playing tween at the root; a tween whose target was destroyed is
        /// killed, and one whose callback fails is killed with a warning, as in safe mode.
        /// </summary>
        internal static void Update()
        {
            foreach (var t in tweens.ToArray())
            {
                if (!t.active || !t.isPlaying) continue;
                if (t.target is UnityEngine.Object o && o == null) { t.Kill(false); continue; }
                try
                {
                    t.Step((t.isIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime) );
                }
                catch (Exception e) when (!(e is EngineException))
                {
                    Debug.LogWarning("An error inside a tween callback was taken care of: " + e.Message);
                    t.Kill(false);
                }
            }
            tweens.RemoveAll(t => !t.active);
        }
    }
}
