using System;
using UnityEngine;
using UnityEngine.Serialization;
using Object = UnityEngine.Object;

namespace Game.Scripts.Components.SpriteAnimations
{
    /// <summary>
    /// Scriptable object that holds a list of SpriteAnimations. <br/>
    /// This lets you create multiple Sprite Animator with the same sprite animations.
    /// </summary>
    /// <remarks>
    /// Generating asset menu <br/>
    /// File name: SpriteAnimationsCollection <br/>
    /// Asset name: Sprite Animations/Collection <br/>
    /// Menu ordering index: 1
    /// </remarks>
    [CreateAssetMenu(fileName = "SpriteAnimationsCollection", menuName = "ScrapRiders/Sprite Animations/Collection", order = 1)]
    [Serializable, AddComponentMenu("ScrapRiders/Sprite Animations/Collection")]
    public class AnimationsCollection : ScriptableObject
    {
        public SpriteAnimator.Animation[] animations;

        /// <summary>
        /// New assets start with one placeholder animation so the list is never empty.
        /// </summary>
        public AnimationsCollection()
        {
            animations = new SpriteAnimator.Animation[]{ new SpriteAnimator.Animation("Animation1") };
        }

        /// <summary>
        /// Linear search by exact name; the first match wins when names repeat, and null is
        /// returned when none match.
        /// </summary>
        public SpriteAnimator.Animation GetAnimationByName(string animationName)
        {
            foreach (var animation in animations)
            {
                if (animation.name == animationName)
                {
                    return animation;
                }
            }
            
            return null;
        }
    }
}
