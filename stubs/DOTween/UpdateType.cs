// Stand-in for DOTween's UpdateType: tweens run in the engine's Update.
namespace DG.Tweening
{
    /// <summary>Where in the frame a tween runs.</summary>
    public enum UpdateType { Normal }
}
