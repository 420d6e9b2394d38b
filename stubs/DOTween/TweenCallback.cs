// Stand-in for DOTween's TweenCallback: what a tween calls back.
namespace DG.Tweening
{
    /// <summary>A callback without arguments.</summary>
    public delegate void TweenCallback();
}
