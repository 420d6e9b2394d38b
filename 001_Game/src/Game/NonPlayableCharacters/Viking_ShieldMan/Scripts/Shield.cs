/*
 * Tracks wear on a shield sprite and plays its crack animations. Each counted hit removes one
 * point of a four-point level life. Emptying it advances the level, and reaching the third level
 * marks the shield broken and raises onBreak with the hit direction. Reset, run on every enable,
 * restores a fresh shield.
 */
using Game.Combat;
using Game.Scripts.Components.SpriteAnimations;
using UnityEngine;

namespace Game.NonPlayableCharacters.Viking_ShieldMan.Scripts
{
    public class Shield : MonoBehaviour
    {
        public Sprite initialSprite;
        /// <summary>
        /// Raised from OnHit only, on the hit that breaks the shield; Break does not raise it.
        /// </summary>
        public System.Action<int> onBreak;
        private const int LEVEL_LIFE = 4;
        private const int MAX_LEVEL = 3;
        private SpriteAnimator _spriteAnimator;
        private int _currentLevel;
        private int _levelLife = LEVEL_LIFE;
        private Transform _tr;

        /// <summary>
        /// A fresh shield breaks on its twelfth counted hit: four hits empty the life for level 1,
        /// four more for level 2 and four more for level 3.
        /// </summary>
        public bool IsBroken => _currentLevel >= MAX_LEVEL;

        private void Awake()
        {
            _tr = transform;
            var visuals = _tr.Find("Sprite");
            _spriteAnimator = visuals.GetComponent<SpriteAnimator>();
        }

        /// <summary>
        /// So reactivating the shield after Disable, as Enable does, also restores full durability
        /// and the initial sprite.
        /// </summary>
        private void OnEnable()
        {
            Reset();
        }

        public void Enable()
        {
            // A broken shield is not reactivated here, so the reset in OnEnable cannot restore it
            // through this call.
            if(IsBroken) return;
            gameObject.SetActive(true);
        }

        public void Disable()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Jumps straight to the last level and plays its animation, without firing onBreak.
        /// </summary>
        public void Break()
        {
            _currentLevel = MAX_LEVEL;
            _levelLife = 0;
            PlayAnimationBasedOnLevel();
        }

        public void ResetPos() => MoveTo(Vector3.zero);

        public void MoveTo(Vector3 localPosition)
        {
            _tr.localPosition = localPosition;
        }

        public void Reset()
        {
            _currentLevel = 0;
            _levelLife = LEVEL_LIFE;
            _spriteAnimator.StopPlaying();
            _spriteAnimator.playAnimationOnStart = string.Empty;
            _spriteAnimator.spriteRenderer.sprite = initialSprite;
            ResetPos();
            gameObject.SetActive(true);
        }

        public void OnHit(ref HitDescriptor hit)
        {
            if (IsBroken) return;
            // Clamped at zero, though reaching zero resets it to four through IncreaseLevel
            // straight away.
            _levelLife = Mathf.Max(0, _levelLife - 1);
            
            if (_levelLife == 0)
                IncreaseLevel();
            else
                Shake();
            
            if (IsBroken)
                onBreak?.Invoke(hit.direction);
        }

        private void IncreaseLevel()
        {
            _currentLevel++;
            _levelLife = LEVEL_LIFE;
            PlayAnimationBasedOnLevel();
        }

        private void PlayAnimationBasedOnLevel()
        {
            switch (_currentLevel)
            {
                case 1:
                    _spriteAnimator.Play("Level_1_to_2", 0, -1, false);
                    break;
                case 2:
                    _spriteAnimator.Play("Level_2_to_3", 0, -1, false);
                    break;
                case 3:
                    _spriteAnimator.Play("Level_3_to_4", 0, -1, false);
                    // The final crack also returns the shield to its local origin, discarding any
                    // offset set by MoveTo.
                    ResetPos();
                    break;
            }
        }

        private void Shake()
        {
            Combat.Feedback.Shake(_spriteAnimator.transform, 0.1f, 0.0f, 2, 100);
        }
    }
}
