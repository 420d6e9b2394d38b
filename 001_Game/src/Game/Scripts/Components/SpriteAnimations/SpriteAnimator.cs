using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using Random = UnityEngine.Random;

namespace Game.Scripts.Components.SpriteAnimations
{
    /// <summary>
    /// Allows a Sprite Renderer to have multiple SpriteAnimations.
    /// </summary>
    public class SpriteAnimator : MonoBehaviour
    {
        public delegate void OnAnimationEnded(SpriteAnimator animator, Animation animation);

        public delegate void OnAnimationTrigger(int frame, AnimationTrigger trigger);

        public bool IsPlaying { get; private set; }
        public bool IsPaused { get; private set; }

        public SpriteRenderer spriteRenderer;
        public AnimationsCollection collection;

        [Tooltip("Initial animation, to be used with Play() without parameters")]
        public string initialAnimation;
        public string playAnimationOnStart;

        /// <summary>Triggered when an animation frame has some event trigger flagged to be used in development.</summary>
        public OnAnimationTrigger onAnimationTrigger;

        /// <summary>Triggered when an animation that does not loop finishes playing.</summary>
        public OnAnimationEnded onAnimationEnded;

        public Animation currentAnimation { get; private set; }
        public int currentFrame { get; private set; }

        private int _currentFps;
        private float _currentFrameDelay;

        #region MonoBehaviour

        private void Awake()
        {
            if (!spriteRenderer)
            {
                spriteRenderer = GetComponent<SpriteRenderer>();
            }
        }

        /// <summary>
        /// Re-check if previously had an animation played and have to be played again
        /// </summary>
        private void OnEnable()
        {
            // Without a collection nothing can be looked up, so enabling does nothing.
            if (!collection)
            {
                return;
            }

            // Runs on every enable, so re-enabling restarts the start animation from frame 0.
            if (!string.IsNullOrEmpty(initialAnimation))
            {
                SetCurrentAnimation(initialAnimation);
            }

            if (!string.IsNullOrEmpty(playAnimationOnStart))
            {
                // A name stored here by PlayCurrentAnimation while inactive is played once the
                // object becomes active.
                Play(playAnimationOnStart, 0, -1, true);
            }
        }

        /// <summary>
        /// Reset current animation
        /// </summary>
        private void OnDisable()
        {
            // Cleared so the next Play of the same animation after re-enable counts as a new one
            // and restarts.
            currentAnimation = null;
        }

        #endregion

        #region Public members

        /// <summary>
        /// Sets an animation by name
        /// </summary>
        /// <param name="animationName">Animation name to be used to pick the animation from collection</param>
        public void SetCurrentAnimation(string animationName)
        {
            if (!collection)
            {
                Debug.LogError("No animation collection set, cannot set the current animation");
                return;
            }
            
            var desiredAnimation = collection.GetAnimationByName(animationName);
            if (desiredAnimation == null)
            {
                Debug.LogError($"Invalid animation name {animationName}, cannot set the current animation in {name}");
                return;
            }

            currentAnimation = desiredAnimation;

            RefreshSpriteRendererFromEditor();
        }

        public void RefreshSpriteRendererFromEditor()
        {
        }

        /// <summary>
        /// Play the current SpriteAnimation (most recent via SetCurrentAnimation) with default frame, fps and animation
        /// speed. This is the closest thing that allows being called with no parameters.
        /// </summary>
        /// <param name="restart">
        /// Pass as false for having the animation continue from current frame and not restart from the beginning
        /// </param>
        public void Play(bool restart = true)
        {
            if (currentAnimation == null)
            {
                Debug.LogWarning($"Called `Play()` without parameters on {name}, but this SpriteAnimator does not have a currents-animation");
                return;
            }
            
            // Starts at frame 0 with the animation's own fps.
            Play(currentAnimation, 0, -1, restart);
        }

        /// <summary>
        /// Play an animation fromm the given SpriteAnimation object. This repetitive frame play prevention or
        /// forceful restart depends on restart param. Consider using the method with string (name) if you
        /// don't have direct reference to the animation object or its name.
        /// </summary>
        /// <param name="animation">SpriteAnimation object from the collection of this sprite animator.</param>
        /// <param name="startFrame">Which frame the animation will start.</param>
        /// <param name="fps">Animation speed, if not value is passed, will use animation object property.</param>
        /// <param name="restart">Passing true will play from startFrame disregard of whether an still playing is the same
        /// as desired one.</param>
        public void Play(Animation animation, int startFrame = 0, int fps = -1, bool restart = false)
        {
            // set and update existing animation case
            if (animation == currentAnimation && !restart)
            {
                UpdateFps(fps);
                return;
            }

            // Looked up again by name, so an animation not in the collection is silently ignored.
            ForcePlay(animation.name, startFrame, fps);
        }

        /// <summary>
        /// Plays an animation stored in the animations collection. Pass false to restart for animations already playing
        /// that shall be played yet again in desired position and fps.
        /// </summary>
        /// <param name="animationName"></param>
        /// <param name="startFrame"></param>
        /// <param name="fps"></param>
        /// <param name="restart">Defaults to false. If animation being played is the same of desiredAnimation
        /// and you want restarted it, then pass true.</param>
        public void Play(string animationName, int startFrame = 0, int fps = -1, bool restart = false)
        {
            var desiredAnimation = GetAnimation(animationName);

            if (desiredAnimation != null)
            {
                // set and update existing animation case
                if (desiredAnimation != currentAnimation || restart)
                {
                    // works only for one sprite animator 
                    ForcePlay(animationName, startFrame, fps);
                    return;
                }

                UpdateFps(fps);
                
                return;
            }

            // Assumes the animator has a parent transform.
            Debug.Log(transform.parent.name);
            Debug.LogError($"Animation {animationName} not found in {name}");
        }

        private void ForcePlay(string animationName, int startFrame, int fps)
        {
            var desiredAnimation = GetAnimation(animationName);
            
            if (desiredAnimation == null)
            {
                return;
            }
            
            // Stops any running coroutine so two loops never advance the same animator.
            StopPlaying();
            
            currentAnimation = desiredAnimation;
            // startFrame must be a valid index into frames.
            currentFrame = startFrame;
            
            spriteRenderer.sprite = desiredAnimation.frames[currentFrame].sprite;
            
            UpdateFps(fps);
            RefreshFrameDelay();
            
            PlayCurrentAnimation();
        }

        private void UpdateFps(int fps)
        {
            // -1 means use the animation's own fps; UpdateFps needs currentAnimation already set.
            _currentFps = fps == -1 ? currentAnimation.fps : fps;
        }

        private void PlayCurrentAnimation()
        {
            // Coroutines cannot start on inactive objects, so the name is saved for OnEnable.
            if (gameObject.activeInHierarchy)
            {
                IsPlaying = true;
                StartCoroutine(AnimationCoroutine());

                return;
            }

            playAnimationOnStart = currentAnimation != null ? currentAnimation.name : string.Empty;
            Debug.LogWarning($"Sprite Animator gameObject ({name}) is not active, " +
                             $"setting: {currentAnimation?.name} animation for play on activation");
        }

        /// <summary>
        /// Pauses the current animation.
        /// </summary>
        public void Pause()
        {
            // Pausing only holds the coroutine; the current frame and timer are kept.
            IsPaused = true;
        }

        /// <summary>
        /// Resume playing the current paused animation.
        /// </summary>
        public void Resume()
        {
            IsPaused = false;
        }

        /// <summary>
        /// Stops all processes related with playing animations and leaves the sprite renderer with last sprite.
        /// You can play another animation with or without resetting current frame. However, choose to pass true
        /// restart parameter in desired Play() method version or Play() will consider already an animation from stopped
        /// animation to be a current playing one so it won't be restarted on given start frame. </br>
        /// Stopped means: <code>IsPlaying = false;</code> and clear stop coroutines.
        /// </summary>
        public void StopPlaying()
        {
            IsPlaying = false;
            StopAllCoroutines();
        }

        #endregion

        #region Private members

        /// <summary>
        /// Actual updates current frame and calculate its duration, and also process triggers and loops.
        /// Follows the loop type of the animation (Once, Loop, LoopSection and RandomLoop).
        /// </summary>
        private bool NextFrame()
        {
            // picks next frame if exists
            if (currentFrame < currentAnimation.frames.Length - 1)
            {
                currentFrame++;
                
                ProcessTriggerForFrame(currentFrame);
                RefreshFrameDelay();

                return true;
            }

            // all this algorithm relies to the fact the animation is finished since theirs no more frames
            // based on its loopType calculates next frame
            if (currentAnimation.IsPlayingInLoop)
            {
                // Loop restarts at 0, LoopSection at loopStart and RandomLoop at a random frame;
                // triggers of the new frame fire too.
                currentFrame = currentAnimation.loopSettings.GetFrameAfterAnimationFinished(currentAnimation);

                ProcessTriggerForFrame(currentFrame);
                RefreshFrameDelay();
                
                return true;
            }

            IsPlaying = false;
            
            return false;
        }

        private void ProcessTriggerForFrame(int frame)
        {
            if (onAnimationTrigger == null)
            {
                return;
            }

            // Fires every trigger on the frame in order, passing the frame index.
            var triggers = currentAnimation.frames[frame].triggers;
            foreach (var trigger in triggers)
            {
                onAnimationTrigger(frame, trigger);
            }
        }

        /// <summary>
        /// Returns an animation in the animation collection from its name.
        /// </summary>
        /// <param name="animationName"></param>
        /// <returns></returns>
        private Animation GetAnimation(string animationName)
        {
            return collection.GetAnimationByName(animationName);
        }

        private void RefreshFrameDelay()
        {
            // Delay: (1 / fps) * frame duration
            _currentFrameDelay = (1f / _currentFps) *  currentAnimation.frames[currentFrame].duration;
        }

        #endregion
        
        #region Coroutines
        /// <summary>
        /// Playa next current animation following fps and frames with its own durations.
        /// </summary>
        private IEnumerator AnimationCoroutine()
        {
            var timer = 0f;
            // The first frame's triggers fire here, since NextFrame only handles the following
            // frames.
            ProcessTriggerForFrame(currentFrame);

            while (IsPlaying)
            {
                while (IsPaused)
                {
                    yield return null;
                }
                
                // Time builds up over render frames until the current sprite frame is due.
                while (timer < _currentFrameDelay)
                {
                    timer += Time.deltaTime;
                    yield return null;
                }

                // if playing at 60 fps and target is 12, next frame represents 1/5, so when the frame gets 1 it will
                // advanced 5 frames, with the subtraction below it doesn't restart the playing from the beginning,
                // and preserves the frame rate because it will automatically updates the frame quantity that must be
                // played based on the current frame rate
                while (timer >= _currentFrameDelay)
                {
                    // Leftover time is kept so the next frame is not delayed by frame-time
                    // rounding.
                    timer -= _currentFrameDelay;
                    if (NextFrame())
                    {
                        // Stops after one advance, so at most one animation frame passes per wait.
                        break;
                    }
                }
                
                // the while does change current frame, this guarantee a frame will have its own duration for
                // skipping unit _currentFrameDelay is achieved, and only then set the sprite to renderer
                spriteRenderer.sprite = currentAnimation.frames[currentFrame].sprite;
            }

            // on completed playing
            onAnimationEnded?.Invoke(this, currentAnimation);
        }
        #endregion

        #region Inner classes

        [Serializable]
        public class Animation
        {
            public string name;
            public AnimationFrame[] frames;
            public int fps = 12;
            public LoopSettings loopSettings;

            public bool IsPlayingInLoop =>
                loopSettings.loopType == LoopSettings.LoopType.Loop ||
                loopSettings.loopType == LoopSettings.LoopType.LoopSection ||
                loopSettings.loopType == LoopSettings.LoopType.RandomLoop;

            public Animation(string name = "")
            {
                this.name = name;
                frames = new[] {
                    new AnimationFrame { duration = 1, sprite = null, triggers = new AnimationTrigger[] {} }
                };
            }

            public Animation Copy(string newName = "")
            {
                var framesCopy = new AnimationFrame[frames.Length];

                // Deep copy: frames and triggers are new objects, and the sprite reference is
                // shared.
                for (var i = framesCopy.Length - 1; i >= 0; i--)
                {
                    framesCopy[i] = frames[i].Copy();
                }
                
                var animationCopy = new Animation(string.Empty)
                {
                    name = newName != string.Empty ? newName : name,
                    fps = fps,
                    frames = framesCopy,
                    loopSettings = new LoopSettings
                    {
                        loopStart = loopSettings.loopStart,
                        loopType = loopSettings.loopType
                    }
                };

                return animationCopy;
            }

            public int GetTotalDuration()
            {
                return GetTotalDuration(fps);
            }

            /// <summary>
            /// In seconds, rounded up: 5 frames of duration 1 at 12 fps is 0.42 s, returned as 1.
            /// </summary>
            public int GetTotalDuration(int desiredFps)
            {
                var total = 0f;
                
                foreach (var frame in frames)
                {
                    total += (1f / desiredFps) * frame.duration;
                }

                return Mathf.RoundToInt(Mathf.Ceil(total));
            }
        }

        [Serializable]
        public class LoopSettings
        {
            public enum LoopType
            {
                Once,
                Loop,
                LoopSection,
                RandomLoop
            }

            public LoopType loopType;
            public int loopStart;

            public int GetFrameAfterAnimationFinished(Animation animation)
            {
                switch (loopType)
                {
                    case LoopType.Once:
                        // Once also returns 0, but NextFrame never calls this for Once.
                        return 0;
                    case LoopType.Loop:
                        return 0;
                    case LoopType.LoopSection:
                        return loopStart;
                    case LoopType.RandomLoop:
                        // Upper bound is exclusive, so any existing frame can be picked.
                        return Random.Range(0, animation.frames.Length);
                    default:
                        return 0;
                }
            }
        }

        [Serializable]
        public class AnimationFrame
        {
            public Sprite sprite;

            public AnimationFrame Copy()
            {
                var triggersCopy = new AnimationTrigger[triggers.Length];
                for (var i = triggersCopy.Length - 1; i >= 0; i--)
                {
                    triggersCopy[i] = triggers[i].Copy();
                }
                
                var copy = new AnimationFrame()
                {
                    sprite = sprite,
                    triggers = triggersCopy,
                    duration = duration
                };

                return copy;
            }
                
            public AnimationTrigger[] triggers = Array.Empty<AnimationTrigger>();
            public int duration = 1;
        }

        [Serializable]
        public class AnimationTrigger
        {
            public int frame;
            public string stringValue;
            public int intValue;
            public float floatValue;
            public bool boolValue;
            public Vector3 vector3Value;

            public AnimationTrigger Copy()
            {
                var copy = new AnimationTrigger()
                {
                    frame = frame,
                    stringValue = stringValue,
                    intValue = intValue,
                    floatValue = floatValue,
                    boolValue = boolValue,
                    vector3Value = vector3Value
                };

                return copy;
            }
        }

        #endregion
    }
}
