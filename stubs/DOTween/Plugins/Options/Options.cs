// Stand-in for DOTween's plugin options: the third type argument of TweenerCore for each kind of value.
namespace DG.Tweening.Plugins.Options
{
    /// <summary>Options of a float tween.</summary>
    public struct FloatOptions { }

    /// <summary>Options of a vector tween.</summary>
    public struct VectorOptions { }

    /// <summary>Options of a colour tween.</summary>
    public struct ColorOptions { }
}
