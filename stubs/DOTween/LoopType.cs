// Stand-in for DOTween's LoopType: Restart starts each loop over, Yoyo runs every other loop backwards.
namespace DG.Tweening
{
    /// <summary>How a tween loops.</summary>
    public enum LoopType { Restart, Yoyo }
}
