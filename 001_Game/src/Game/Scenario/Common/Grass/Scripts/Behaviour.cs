/*
 * Decorative grass whose trigger child plays the sprite animation when feet enter it. In the
 * editor, the chosen GrassType picks which animation in the collection the sprite starts with.
 */
using Game.Scripts.Components.SpriteAnimations;
using Game.Scripts.Helpers;
using UnityEngine;
namespace Game.Scenario.Common.Grass.Scripts
{
    public class Behaviour : MonoBehaviour
    {
        public GrassType grassType = GrassType.One;

        private SpriteAnimator _animator;

        private void Awake()
        {
            _animator = transform.Find("Sprite").GetComponent<SpriteAnimator>();
            transform.Find("Trigger").GetComponent<CollidingWithFeet>().onTriggerEnter += OnCollidedWithFeet;
        }

        private void OnCollidedWithFeet(Game.Scripts.Components.Feet feet)
        {
            _animator.Play(true);
        }

        private void OnValidate()
        {
            var c = transform.Find("Sprite").GetComponent<SpriteAnimator>();

            // The enum value is used as an index, so the GrassType order must match the
            // collection's animation order: WhiteFlower1 is 6, giving animations[6].
            var animation = c.collection.animations[(int) grassType];
            c.initialAnimation = animation.name;

            c.RefreshSpriteRendererFromEditor();
        }

        public enum GrassType
        {
            One,
            Two,
            Three,
            Four,
            Five,
            Six,
            WhiteFlower1,
            WhiteFlower2,
            WhiteFlower3,
            WhiteFlower4,
            WhiteFlower5,
        }
    }
}
