using Game.Combat;
using Game.Combat.Player.Scripts.AutoHandled;
using Game.Scripts.Components.ClipAnimators;
using Game.Scripts.Components.SpriteAnimations;

using UnityEngine;

namespace Game.Common.States.ExternalHandlers
{
    /// <summary>
    /// The constructor is not called when Unity adds a MonoBehaviour, so _clipAnimator stays null
    /// unless the object is built through it.
    /// </summary>
    public class WaitHandler : MonoBehaviour, IHandler
    {
        private readonly SpriteAnimator _clipAnimator;
        
        public WaitHandler(SpriteAnimator clipAnimator)
        {
            _clipAnimator = clipAnimator;
        }

        public void OnEnter(Selector selector, IClipAnimator clipAnimator)
        {
            // The "Wait" animation loops only if its own loop settings say so. The animator argument
            // is ignored in favour of the one stored at construction.
            _clipAnimator.Play("Wait");
        }

        public void OnUpdate(Selector selector, IClipAnimator clipAnimator)
        {
            
        }

        public void OnExit(Selector selector, IClipAnimator clipAnimator)
        {
            
        }
    }
}
