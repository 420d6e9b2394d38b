// Stand-in for DOTween's UI module: fade and fill tweens on UI images, anchored position tweens.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>Tweens of UI graphics.</summary>
    public static class DOTweenModuleUI
    {
        public static TweenerCore<float, float, FloatOptions> DOFade(this Image target, float endValue, float duration)
        {
            return ShortcutExtensions.On(DOTween.To(() => target.color.a, a => { var c = target.color; c.a = a; target.color = c; }, endValue, duration), target);
        }

        public static TweenerCore<float, float, FloatOptions> DOFillAmount(this Image target, float endValue, float duration)
        {
            return ShortcutExtensions.On(DOTween.To(() => target.fillAmount, f => target.fillAmount = f, endValue, duration), target);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
        {
            // Unlike DOTween, whose DOAnchorPos returns a Vector2 tweener, this stub tweens a
            // Vector3 and drops its z on assignment.
            return ShortcutExtensions.On(DOTween.To(() => (Vector3)target.anchoredPosition, p => target.anchoredPosition = p, endValue, duration), target);
        }

        public static TweenerCore<float, float, FloatOptions> DOAnchorPosX(this RectTransform target, float endValue, float duration)
        {
            return ShortcutExtensions.On(DOTween.To(() => target.anchoredPosition.x, x => { var p = target.anchoredPosition; p.x = x; target.anchoredPosition = p; }, endValue, duration), target);
        }
    }
}
