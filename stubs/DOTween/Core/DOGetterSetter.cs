// Stand-in for DOTween's DOGetter and DOSetter: how a tween reads and writes its value.
namespace DG.Tweening.Core
{
    /// <summary>Reads the tweened value.</summary>
    public delegate T DOGetter<out T>();

    /// <summary>Writes the tweened value.</summary>
    public delegate void DOSetter<in T>(T pNewValue);
}
