/*
 * Adapts a tk2d sprite animator to the IClipAnimator interface, so callers can look up clips, play
 * them by clip object or by name, and react to frame events and clip completion. Clips come from
 * an explicit library or, when none is given, from the animator's own library. Each listener
 * method wraps the caller's callback in a handler that turns the raw tk2d event into plain values.
 * It subscribes that handler and returns an Action that detaches the same handler, so the caller
 * must keep and invoke that Action to stop receiving events.
 */
using System;
using Game.Scripts.Components.ClipAnimators;
using UnityEngine;

namespace Game.Components
{
    public class ClipAnimator : IClipAnimator
    {
        /// <summary>
        /// Wraps a raw tk2d clip so interface users see only its name, speed and frame count.
        /// Instances are created by the explicit IClipAnimator.GetClipByName below.
        /// </summary>
        public class tk2dClip : IClip
        {
            public tk2dSpriteAnimationClip clip;

            public tk2dClip(tk2dSpriteAnimationClip clip)
            {
                this.clip = clip;
            }
            public string Name => clip.name;
            /// <summary>
            /// Truncates the clip's float rate, so a 12.5 fps clip reports 12.
            /// </summary>
            public int Fps => (int)clip.fps;
            public int Frames => clip.frames.Length;
        }

        public tk2dSpriteAnimator Animator { get; }
        public int CurrentFrame => Animator.CurrentFrame;

        private readonly tk2dSpriteAnimation _spriteAnimation;
        
        public ClipAnimator(tk2dSpriteAnimator animator, tk2dSpriteAnimation animationLibrary = null)
        {
            Animator = animator;
            // A null library argument falls back to the animator's Library, read once here.
            _spriteAnimation = animationLibrary == null ? Animator.Library : animationLibrary;
        }

        public tk2dSpriteAnimationClip GetClipByName(string name) => _spriteAnimation.GetClipByName(name);


        public void PlayAnimation(tk2dSpriteAnimationClip clip, float fps = -1)
        {
            Animator.Play(clip, 0f, fps);
        }

        public void PlayAnimationFromFrame(tk2dSpriteAnimationClip clip, int frame)
        {
            Animator.PlayFromFrame(clip, frame);            
        }


        public Action AddTriggerListener(Action<int, string, int, float> callback)
        {
            // Reads the event payload stored on the triggering frame and forwards it as frame
            // index, string, int and float.
            void CallbackIntermediate(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip, int frameNumber)
            {
                var frame = clip.GetFrame(frameNumber);
                callback?.Invoke(frameNumber, frame.eventInfo, frame.eventInt, frame.eventFloat);
            }
            
            Animator.AnimationEventTriggered += CallbackIntermediate;

            return UnsubscribeAction(CallbackIntermediate);
        }

        public Action AddTriggerListener(OnTriggerDelegate callback)
        {
            void CallbackIntermediate(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip, int frameNumber)
            {
                var frame = clip.GetFrame(frameNumber);
                // Fields with no tk2d source get fixed values, false and Vector3.zero. The struct
                // is then passed by ref to the callback.
                var data = new TriggerCallback
                {
                    frameIndex = frameNumber,
                    strValue = frame.eventInfo, 
                    intValue = frame.eventInt,
                    floatValue = frame.eventFloat,
                    boolValue = false, 
                    vector3Value = Vector3.zero,
                    animationName = clip.name
                };

                callback?.Invoke(ref data);
            }
            
            Animator.AnimationEventTriggered += CallbackIntermediate;
            return UnsubscribeAction(CallbackIntermediate);
        }

        private Action UnsubscribeAction(Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip, int> callback)
        {
            // Removes only the handler built for this caller, so other subscribers stay attached.
            return () => Animator.AnimationEventTriggered -= callback;
        }
        
        public Action AddOnFinishListener(Action<string> onFinished)
        {
            void IntermediateCallback(tk2dSpriteAnimator self, tk2dSpriteAnimationClip clip)
            {
                onFinished.Invoke(clip.name);
            }
            
            Animator.AnimationCompleted += IntermediateCallback;
            return () => Animator.AnimationCompleted -= IntermediateCallback;
        }

        IClip IClipAnimator.GetClipByName(string clipName)
        {
            return new tk2dClip(GetClipByName(clipName));
        }

        public void PlayAnimation(IClip clip, int frame = 0, float fps = -1, bool restart = false)
        {
            // Only clips wrapped by tk2dClip can be played here. Without restart, the frame and
            // fps arguments are not used.
            var tk2dclip = clip as tk2dClip;
            if (restart)
            {
                Animator.PlayFromFrame(tk2dclip.clip, frame);
            }
            else
            {
                Animator.Play(tk2dclip.clip);
            }
        }

        public void PlayAnimation(string clipName, int frame = 0, float fps = -1, bool restart = false)
        {
            var clip = GetClipByName(clipName);

            if (restart)
            {
                Animator.PlayFromFrame(clip, frame);
            }
            else
            {
                Animator.Play(clip, frame, fps);
            }
        }

        /// <summary>
        /// True once the current frame index reaches the clip's frame count.
        /// </summary>
        public bool IsCurrentClipFinished => Animator.CurrentFrame >= Animator.CurrentClip.frames.Length;
        public string CurrentClipName => Animator.CurrentClip.name;
    }
}
