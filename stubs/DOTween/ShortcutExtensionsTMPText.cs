// Stand-in for DOTween's TextMesh Pro shortcuts: fading a text.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using TMPro;

namespace DG.Tweening
{
    /// <summary>Tweens of a TextMesh Pro text.</summary>
    public static class ShortcutExtensionsTMPText
    {
        public static TweenerCore<float, float, FloatOptions> DOFade(this TMP_Text target, float endValue, float duration)
        {
            return ShortcutExtensions.On(DOTween.To(() => target.color.a, a => { var c = target.color; c.a = a; target.color = c; }, endValue, duration), target);
        }
    }
}
