/*
 * Represents one grid cell. Its state sets the sprite colour through a fixed table and the
 * sprite's local height through an elevation table. CurrentState and SetCurrent tween the height,
 * while SetCurrentStateWithoutAnimation snaps it. The entrance and exit methods return tweens for
 * the game states to place in their sequences. A static flag shared by all nodes allows only one
 * landing sound per entrance until it is reset.
 */
using System.Collections.Generic;
using DG.Tweening;
using Services.Audio;
using UnityEngine;

namespace Game.Terminal.Hacking
{
    [SelectionBase]
    public class Node : MonoBehaviour, INode
    {
        public enum State
        {
            NOT_CONQUERED,
            CONQUERED,
            BLOCKER,
            CURRENT,
            TARGET
        }
        
        private Vector3 _initialPos;
        /// <summary>
        /// Static, so every Node shares the same flag.
        /// </summary>
        private static bool _audioAlreadyTriggered;
        private SpriteRenderer _sprite;
        private static readonly Dictionary<State, Color> _colors = new Dictionary<State, Color> { {State.CURRENT, Color.blue}, {State.NOT_CONQUERED, Color.red}, {State.CONQUERED, Color.green}, {State.BLOCKER, Color.yellow}, {State.TARGET, Color.magenta} }; 
        /// <summary>
        /// NOT_CONQUERED has no entry, so Elevate reads the default 0 for it. CURRENT and TARGET
        /// sit at 1, and BLOCKER at 0.3.
        /// </summary>
        private static readonly Dictionary<State, float> _elevation = new Dictionary<State, float> { {State.CURRENT, 1f}, {State.BLOCKER, 0.3f}, {State.CONQUERED, 0f}, {State.TARGET, 1f} }; 

        /// <summary>
        /// Lazily fetches the SpriteRenderer on the first child. Unity's object test triggers a
        /// fresh lookup if the cached one was destroyed.
        /// </summary>
        private SpriteRenderer Sprite
        {
            get
            {
                if (!_sprite)
                {
                    _sprite = transform.GetChild(0).GetComponent<SpriteRenderer>();
                }

                return _sprite;
            }
        }

        public State state;

        private void OnValidate()
        {
            // Inspector edits re-apply the colour and elevation for the chosen state.
            AdjustProperties(true);
        }

        public static void ResetAudioTriggerFlag()
        {
            _audioAlreadyTriggered = false;
        }

        public State CurrentState
        {
            get => state;
            set
            {
                state = value;
                AdjustProperties(true);
            }
        }
        
        public void SetCurrentStateWithoutAnimation(State newState)
        {
            state = newState;
            AdjustProperties(false);
        }

        public bool IsConquered => state == State.CONQUERED;
        public bool IsCurrent => state == State.CURRENT;
        public bool IsBlocker => state == State.BLOCKER;
        public bool IsTarget => state == State.TARGET;

        public void SetLocalPosition(Vector3 position)
        {
            transform.localPosition = position;
        }

        public void SetSortingOrder(int sortingOrder)
        {
            Sprite.sortingOrder = sortingOrder;
        }

        public bool Conquer()
        {
            // Returns true only when the state actually changes, so conquering the same node a
            // second time reports false.
            if (this.state != State.CONQUERED)
            {
                this.state = State.CONQUERED;

                #region Debug
                Sprite.color = _colors[State.CONQUERED];
                #endregion Debug

                // The conquered elevation is 0, so the sprite tweens down.
                Elevate();

                return true;                
            }

            return false;
        }

        public void UnConquer()
        {
            #region Debug
            // Only the colour changes; the state and the height stay as they are.
            Sprite.color = _colors[State.NOT_CONQUERED];
            #endregion Debug
        }
        
        public void SetCurrent()
        {
            state = State.CURRENT;
            AdjustProperties();
        }
        
        public void PrepareForEntranceAnimation()
        {
            var spriteTransform = Sprite.transform;
            // Stores the resting sprite position. Both entrance tweens return to it and
            // ExitAnimation moves 20 units above it, so this method must run before any of them.
            _initialPos = spriteTransform.localPosition;
            spriteTransform.localPosition = new Vector3(_initialPos.x, _initialPos.y + 20f, _initialPos.z);
        }

        public Tweener EntranceAnimation()
        {
            void PlayLandSound()
            {
                // The first node to finish plays the sound and sets the shared flag. Later nodes
                // stay silent until ResetAudioTriggerFlag is called.
                if (_audioAlreadyTriggered) return;
                _audioAlreadyTriggered = true;
                AudioService.PlaySound("UIT_Hack_Load");
            }
            
            var spriteTransform = Sprite.transform;
            // Despite its name, this is the tween duration, a random 0.1 to 1 s, so nodes land at
            // staggered times.
            var delay = Random.Range(0.1f, 1f);

            return spriteTransform.DOLocalMove(_initialPos, delay).OnComplete(PlayLandSound);
        }
        
        public Tweener ExitAnimation()
        {
            void PlayLandSound()
            {
                if (_audioAlreadyTriggered) return;
                _audioAlreadyTriggered = true;
                AudioService.PlaySound("UIT_Hack_Load");
            }
            
            var spriteTransform = Sprite.transform;
            var delay = Random.Range(0.1f, 1f);

            return spriteTransform.DOLocalMove(_initialPos + new Vector3(0f, 20f), delay).OnComplete(PlayLandSound);
        }
        
        public Tweener EntranceAnimationAsInitial()
        {
            void PlayLandSound()
            {
                // The initial node always plays its start sound, regardless of the shared flag.
                AudioService.PlaySound("UIT_Hack_Start");
            }
            
            var spriteTransform = Sprite.transform;
            var delay = Random.Range(0.1f, 1f);

            return spriteTransform.DOLocalMove(_initialPos, delay).OnComplete(PlayLandSound);
        }
        
        private void AdjustProperties(bool animate = true)
        {
            Sprite.color = _colors[state];
            Elevate(animate);
        }

        private void Elevate(bool animated = true)
        {
            // TryGetValue leaves value at 0 when the state is missing from the table.
            _elevation.TryGetValue(state, out var value);
            ElevateTo(value, animated);
        }

        private void ElevateTo(float localYPosition, bool animated)
        {
            var spriteTransform = Sprite.transform;

            if (animated)
            {
                // A 0.2 s tween to the target height that the node does not keep track of.
                spriteTransform.DOLocalMoveY(localYPosition, 0.2f);
            }
            else
            {
                SetLocalPositionWithoutAnimation(localYPosition);
            }
        }

        private void SetLocalPositionWithoutAnimation(float localYPosition)
        {
            var spriteTransform = Sprite.transform;
            Vector3 position = spriteTransform.localPosition;
            position.y = localYPosition;
            spriteTransform.localPosition = position;
        }
    }
}
