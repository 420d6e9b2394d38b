// Stand-in for DOTween's ShortcutExtensions: tweens of a Transform's position and scale, a Material's float, jumps and
// shakes, with the transform as their target, and DOKill for a component's tweens.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>The DO* shortcuts on engine types.</summary>
    public static class ShortcutExtensions
    {
        /// <summary>Sets the tween's target, which DOKill and the destroyed-target check look at.</summary>
        internal static T On<T>(T t, object target) where T : Tween
        {
            t.target = target;
            return t;
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return On(DOTween.To(() => target.position, v => target.position = v, endValue, duration), target);
        }

        public static TweenerCore<float, float, FloatOptions> DOMoveX(this Transform target, float endValue, float duration)
        {
            return On(DOTween.To(() => target.position.x, x => { var p = target.position; p.x = x; target.position = p; }, endValue, duration), target);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return On(DOTween.To(() => target.localPosition, v => target.localPosition = v, endValue, duration), target);
        }

        public static TweenerCore<float, float, FloatOptions> DOFloat(this Material target, float endValue, int propertyID, float duration)
        {
            return On(DOTween.To(() => target.GetFloat(propertyID), v => target.SetFloat(propertyID, v), endValue, duration), target);
        }

        public static TweenerCore<float, float, FloatOptions> DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return On(DOTween.To(() => target.localPosition.x, x => { var p = target.localPosition; p.x = x; target.localPosition = p; }, endValue, duration), target);
        }

        public static TweenerCore<float, float, FloatOptions> DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return On(DOTween.To(() => target.localPosition.y, y => { var p = target.localPosition; p.y = y; target.localPosition = p; }, endValue, duration), target);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return On(DOTween.To(() => target.localScale, v => target.localScale = v, endValue, duration), target);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static TweenerCore<float, float, FloatOptions> DOScaleY(this Transform target, float endValue, float duration)
        {
            return On(DOTween.To(() => target.localScale.y, y => { var s = target.localScale; s.y = y; target.localScale = s; }, endValue, duration), target);
        }

        /// <summary>Moves to endValue in numJumps parabolic jumps of jumpPower height.</summary>
        public static Sequence DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration)
        {
            return Jump(target, () => target.position, v => target.position = v, endValue, jumpPower, numJumps, duration);
        }

        public static Sequence DOLocalJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration)
        {
            return Jump(target, () => target.localPosition, v => target.localPosition = v, endValue, jumpPower, numJumps, duration);
        }

        static Sequence Jump(Transform target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float jumpPower, int numJumps, float duration)
        {
            var start = Vector3.zero;
            numJumps = Mathf.Max(1, numJumps);
            var path = DOTween.To(() => { start = getter(); return 0f; }, p =>
            {
                float u = p * numJumps % 1f;
                if (p >= 1f) u = 0f;
                setter(Vector3.LerpUnclamped(start, endValue, p) + Vector3.up * (jumpPower * 4f * u * (1f - u)));
            }, 1f, duration).SetEase(Ease.Linear);
            return On(DOTween.Sequence().Append(path), target);
        }

        /// <summary>Shakes the local position with a strength that fades to nothing, vibrato times a second.</summary>
        public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato = 10)
        {
            return Shake(target, () => target.localPosition, v => target.localPosition = v, duration, strength, vibrato);
        }

        public static Tweener DOShakeScale(this Transform target, float duration, float strength = 1f, int vibrato = 10)
        {
            return Shake(target, () => target.localScale, v => target.localScale = v, duration, new Vector3(strength, strength, strength), vibrato);
        }

        /// <summary>Random offsets within the strength, smaller at each point, back to the start at the end.</summary>
        static Tweener Shake(Transform target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, float duration, Vector3 strength, int vibrato)
        {
            // With vibrato 10 and duration 0.5, count is 5; offsets[0] and offsets[5] stay zero,
            // so the shake starts and ends at the origin.
            int count = Mathf.Max(1, (int)(vibrato * duration));
            var offsets = new Vector3[count + 1];
            for (int i = 1; i < count; i++)
            {
                float fade = 1f - (float)i / count;
                offsets[i] = new Vector3(Random.Range(-1f, 1f) * strength.x, Random.Range(-1f, 1f) * strength.y, Random.Range(-1f, 1f) * strength.z) * fade;
            }
            var origin = Vector3.zero;
            return On(DOTween.To(() => { origin = getter(); return 0f; }, p =>
            {
                float x = Mathf.Clamp01(p) * count;
                // The index is capped at count - 1, so p = 1 reads offsets[count] through the lerp
                // without running past the array.
                int i = Mathf.Min((int)x, count - 1);
                setter(origin + Vector3.LerpUnclamped(offsets[i], offsets[i + 1], x - i));
            }, 1f, duration).SetEase(Ease.Linear), target);
        }

        /// <summary>Kills the tweens whose target is this component, first completing them when complete is true.</summary>
        public static int DOKill(this Component target, bool complete = false) { return DOTween.Kill(target, complete); }
    }
}
