/*
 * Defines a three-step lifecycle (enter, update and exit) for handlers; every step receives the
 * same Selector and IClipAnimator as arguments.
 */
using Game.Scripts.Components.ClipAnimators;

namespace Game.Combat.Player.Scripts.AutoHandled
{
    public interface IHandler
    {
        void OnEnter(Selector selector, IClipAnimator clipAnimator);

        void OnUpdate(Selector selector, IClipAnimator clipAnimator);

        void OnExit(Selector selector, IClipAnimator clipAnimator);
    }
}
