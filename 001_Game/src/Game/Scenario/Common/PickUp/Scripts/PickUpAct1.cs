/*
 * Breakable pickup deposit that listens to a child ExploitableElement. An explosion plays an
 * explosion clip on whichever sprite animator type the Sprite child has. A hit that does not
 * explode it can shake the sprite and play a sound. When disableOnExplodeAnimationEnded is set,
 * the object deactivates itself as soon as an animation on its Sprite ends.
 */
using DG.Tweening;
using Game.Audio;
using Game.Combat;
using Game.Combat.ExploitableElement;
using Game.Scripts.Components.SpriteAnimations;
using UnityEngine;
namespace Game.Scenario.Common.PickUp.Scripts
{
    public class PickUpAct1 : MonoBehaviour, IExploitableElementListener
    {
        public bool disableOnExplodeAnimationEnded;
        public bool shakeOnHitButNotExploding = true;

        private bool _depositExploded;

        private Tweener _shakeAnimation;
        private Transform _spriteTr;
        public AudioEventDescriptor onHitButNotExplodingSound;

        private void Awake()
        {
            _spriteTr = transform.Find("Sprite");
        }

        private void Start()
        {
            var exploitableElement = transform.GetComponentInChildren<ExploitableElement>();
            // Registered in Start, after every Awake has run, by assigning this object as the
            // element's single listener.
            exploitableElement.explosionListener = this;

            if (!disableOnExplodeAnimationEnded) return;

            var componentSprite = transform.Find("Sprite").GetComponent<SpriteAnimator>();
            if (!componentSprite) return;

            // Any clip that ends on the Sprite animator runs this handler.
            componentSprite.onAnimationEnded += (animator, clip) =>
            {
                gameObject.SetActive(false);
            };
        }

        private void Update()
        {
            if (!_depositExploded)
            {
                return;
            }

            var playerPos = SelectorsManager.Player.transform.position;
            var backgroundDeco = new Vector3(transform.position.x, playerPos.y, playerPos.z);

            var z = Vector3.Distance(playerPos, backgroundDeco);
            
        }

        public void OnExplosion()
        {
            _depositExploded = true;

            // Both animator types are tried, so the Sprite may carry either a tk2d animator or the
            // project's SpriteAnimator.
            var spriteAnimator = _spriteTr.GetComponent<tk2dSpriteAnimator>();
            if (spriteAnimator)
            {
                spriteAnimator.Play("PickUpExplosion");
            }

            var animator = _spriteTr.GetComponent<SpriteAnimator>();
            if (animator)
            {
                animator.Play("Explode");
            }
        }

        public void OnHitNotCausingExplosion()
        {
            if (!shakeOnHitButNotExploding)
            {
                return;
            }

            // Killing the running shake and resetting the local offset before a new shake keeps
            // repeated hits from drifting the sprite.
            _shakeAnimation?.Kill();
            _spriteTr.localPosition = Vector3.zero;
            onHitButNotExplodingSound.Play();
            _shakeAnimation = Feedback.Shake(_spriteTr, 0.2f, 0.1f);
        }
    }
}
