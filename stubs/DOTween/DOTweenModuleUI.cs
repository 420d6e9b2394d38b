// Stand-in for DOTween's UI module: fade and fill tweens on UI images.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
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
    }
}
