// Stand-in for DOTween's Tweener: a tween of one value, from where it is when it starts to its end
// value.
namespace DG.Tweening
{
    /// <summary>A tween of one value; TweenerCore holds the value's type.</summary>
    public abstract class Tweener : Tween
    {
        internal Tweener() { easeType = DOTween.defaultEaseType; }
    }
}
