/*
 * Adapts a SpriteAnimator to the IClipAnimator interface. Playing pushes the stored animation
 * collection into the animator first, so a collection swap takes effect on the next play. Trigger
 * and finish listeners are wrapped in animator delegates. The returned Action unsubscribes that
 * exact wrapper, and callers must keep it because the wrapper cannot be reached any other way.
 */
using System;
using Game.Scripts.Components.ClipAnimators;
using Game.Scripts.Components.SpriteAnimations;
using Object = UnityEngine.Object;

namespace Game.Scripts.Components {
  public class SpriteClipAnimator : IClipAnimator {
    public class SpriteClip : IClip {
      public SpriteClip(string clipName, int fps, int frames) {
        Name = clipName;
        Fps = fps;
        Frames = frames;
      }

      public string Name { get; }

      public int Fps { get; }

      public int Frames { get; }
    }

    private readonly SpriteAnimator _animator;

    private AnimationsCollection _collection;

    public SpriteAnimator Animator => _animator;

    public AnimationsCollection collection => _collection;

    public int CurrentFrame => Animator.currentFrame;

    public string CurrentClipName => Animator.currentAnimation.name;

    public SpriteClipAnimator(SpriteAnimator animator, AnimationsCollection collection = null) {
      _animator = animator;
      // Uses Unity object truthiness, so a missing collection argument falls back to the
      // animator's own.
      _collection = collection ? collection : _animator.collection;
    }

    public void UpdateAnimationCollection(AnimationsCollection collection) {
      _collection = collection;
    }

    public void PlayAnimation(IClip clip, int frame = 0, float fps = -1, bool restart = false) {
      _animator.collection = _collection;
      // fps is truncated to int, so 12.7 plays at 12, and the default -1 stays -1.
      _animator.Play(clip.Name, frame, (int)fps, restart);
    }

    public void PlayAnimation(string clipName, int frame = 0, float fps = -1, bool restart = false) {
      _animator.collection = _collection;
      _animator.Play(clipName, frame, (int)fps, restart);
    }

    public bool IsCurrentClipFinished {
      // True from the last frame index on, so an 8-frame clip reports finished at frame 7.
      get => _animator.currentFrame >= _animator.currentAnimation.frames.Length - 1;
    }

    public Action AddTriggerListener(Action<int, string, int, float> callback) {
      var animatorCallback = new SpriteAnimator.OnAnimationTrigger(((frame, trigger) => { callback?.Invoke(frame, trigger.stringValue, trigger.intValue, trigger.floatValue); }));
      _animator.onAnimationTrigger += animatorCallback;

      return UnsubscribeAction(animatorCallback);
    }

    public Action AddTriggerListener(OnTriggerDelegate callback) {
      var animatorCallback = new SpriteAnimator.OnAnimationTrigger((frame, trigger) => {
        // The animation name is read when the trigger fires, and the struct is passed by ref to
        // the callback.
        var eventParams = new TriggerCallback {
          frameIndex = frame,
          strValue = trigger.stringValue,
          intValue = trigger.intValue,
          floatValue = trigger.floatValue,
          boolValue = trigger.boolValue,
          vector3Value = trigger.vector3Value,
          animationName = _animator.currentAnimation.name
        };

        callback?.Invoke(ref eventParams);
      });

      _animator.onAnimationTrigger += animatorCallback;

      return UnsubscribeAction(animatorCallback);
    }

    private Action UnsubscribeAction(SpriteAnimator.OnAnimationTrigger callback) {
      return () => { _animator.onAnimationTrigger -= callback; };
    }

    public Action AddOnFinishListener(Action<string> onFinished) {
      var animatorCallback = new SpriteAnimator.OnAnimationEnded((animator, animation) => { onFinished(animation.name); });
      _animator.onAnimationEnded += animatorCallback;

      return UnsubscribeFinishedAnimationAction(animatorCallback);
    }

    private Action UnsubscribeFinishedAnimationAction(SpriteAnimator.OnAnimationEnded callback) {
      return () => { _animator.onAnimationEnded -= callback; };
    }

    public IClip GetClipByName(string name) {
      // Looks in the animator's current collection; an unknown name gives a clip with 12 fps and 0
      // frames.
      SpriteAnimator.Animation animationByName = _animator.collection.GetAnimationByName(name);
      int fps = animationByName?.fps ?? 12;
      int frames = animationByName?.frames.Length ?? 0;

      return new SpriteClip(name, fps, frames);
    }

    /// <summary>
    /// Returns no unsubscribe action, so removal needs the same delegate.
    /// </summary>
    public void AddOnFinishListener(SpriteAnimator.OnAnimationEnded callback) {
      _animator.onAnimationEnded += callback;
    }
  }
}
