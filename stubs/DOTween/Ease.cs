// Stand-in for DOTween's Ease: the eases the game uses, evaluated by EaseManager.
namespace DG.Tweening
{
    /// <summary>The curve a tween's time follows.</summary>
    public enum Ease { Linear, InSine, OutSine, InOutSine, OutQuad, InQuint, OutQuint, InBack, Flash, InFlash, OutFlash }
}
