using System.ComponentModel;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace CYVANO.FancyCameraTransitions
{
  /// <summary>
  /// Defines the base class for all Transition types, it uses to manage:
  /// 1 - Camera transition
  /// 2 - Applying custom transitions to the render result (WIP)
  /// 3 - Manual scene loading (Useful for sequences)
  /// </summary>
  public abstract class Transition
  {
    // Core
    protected float _durationSeconds;
    protected float _progress;
    protected bool _playing;

    // Inheritable modifiers to the transition effect
    protected bool _reversed;
    protected bool _finished;
    protected bool _backward;
    protected bool _unescaled;
    protected bool _adjustToScreenRatio;
    protected bool _flipX;
    protected bool _flipY;

    // Only these are "editable"
    protected Color _color;
    protected Camera _camera;
    protected FCTCallback _onComplete;
    protected ISceneChangeBehaviour _sceneChangeBehaviour;
    
    // Checker to prevent manual progress
    protected bool _manualMode = true;

    /// <summary>
    /// Do not remove, needs to call manually the transition, otherwise does not work
    /// </summary>
    protected Transition() { }

    /// <param name="camera">Camera where the transition will be applied</param>
    /// <param name="color">Color of the mask / overlay</param>
    /// <param name="onComplete">Method/Callback when the transition has finished</param>
    /// <param name="sceneChangeBehaviour"></param>
    protected Transition(Camera camera, Color color = default, FCTCallback onComplete = null, ISceneChangeBehaviour sceneChangeBehaviour = null)
    {
      // The default color is treated as unset and replaced with white.
      _color = color == default ? Color.white : color;
      _camera = Manager.LoadCamera(camera);
      // Combined with += so later OnComplete calls add to this callback instead of replacing it.
      _onComplete += onComplete;
      _sceneChangeBehaviour = sceneChangeBehaviour;
    }

    /// <summary>
    /// Each transition must specify the underlying shader that is going to use
    /// </summary>
    protected virtual Shader Shader => null;

    /// <summary>
    /// Only manual play and masked transition (not distortion) uses this texture
    /// </summary>
    public virtual string TextureName => string.Empty;

    internal Transition Parent { get; set; }

    public bool IsPlaying => _playing;

    /// <summary>
    /// Determines if the transition is returning from the final state -> source transitionSource
    /// </summary>
    public bool IsInverted => _reversed;

    public bool IsBackWard => _backward;

    public bool IsUnscaled => _unescaled;

    public bool IsInManualMode => _manualMode;

    public bool IsFlippedX => _flipX;

    public bool IsFlippedY => _flipY;

    public float Progress => _progress;

    public float Duration
    {
      get => _durationSeconds;
      set => _durationSeconds = value;
    }

    public bool Finished => _finished;

    public Camera Camera { get => _camera; set => _camera = value; }

    /// <summary>
    /// Transition color
    /// </summary>
    /// <param name="color"></param>
    /// <returns></returns>
    public Transition SetColor(Color color)
    {
      _color = color;
      return this;
    }

    public Transition SetInverted(bool inverted)
    {
      _reversed = inverted;
      return this;
    }

    /// <summary>
    /// This will flip horizontally the image
    /// </summary>
    /// <param name="flipX"></param>
    /// <returns></returns>
    public Transition SetFlipX(bool flipX)
    {
      _flipX = flipX;
      return this;
    }

    /// <summary>
    /// This will flip vertically the image
    /// </summary>
    /// <param name="flipY"></param>
    /// <returns></returns>
    public Transition SetFlipY(bool flipY)
    {
      _flipY = flipY;
      return this;
    }

    public Transition SetAdjustToScreenratio(bool adjustToScreenRatio)
    {
      _adjustToScreenRatio = adjustToScreenRatio;
      return this;
    }

    /// <summary>
    /// Plays the transition (and if it's masked, the mask too) backwards, independently of the inverted flag
    /// </summary>
    /// <param name="backward"></param>
    /// <returns></returns>
    public Transition SetBackwards(bool backward)
    {
      _backward = backward;
      return this;
    }

    public Transition SetUnscaled(bool unscaled)
    {
      _unescaled = unscaled;
      return this;
    }

    /// <summary>
    /// Pause the transition
    /// </summary>
    /// <returns></returns>
    public virtual Transition Pause()
    {
      _playing = false;
      return this;
    }

    /// <summary>
    /// Resume the transition
    /// </summary>
    /// <returns></returns>
    public Transition Resume()
    {
      // Resuming leaves manual mode, otherwise Tick would keep ignoring the transition.
      _manualMode = false;
      _playing = true;
      return this;
    }

    /// <summary>
    /// Play the transition
    /// </summary>
    /// <returns></returns>
    public virtual Transition Play(float duration)
    {
      _manualMode = false;
      _durationSeconds = duration;
      _progress = 0;

      // Allow nested sequence
      if (Parent == null)
      {
        Manager.Instance.Add(this, Manager.LoadCamera(_camera));
      }

      _playing = true;
      return this;
    }

    public virtual Transition Restart()
    {
      _progress = 0f;
      Play(_durationSeconds);
      return this;
    }

    /// <summary>
    /// Rewind the transition
    /// </summary>
    /// <returns></returns>
    public virtual Transition Rewind()
    {
      // Children of a sequence cannot rewind themselves; the sequence owns their state.
      if (Parent != null) return this;

      _progress = 0;
      Pause();
      return this;
    }

    public Transition OnComplete(FCTCallback callback)
    {
      _onComplete += callback;
      return this;
    }

    public Transition RemoveOnComplete(FCTCallback callback)
    {
      _onComplete -= callback;
      return this;
    }

    /// <summary>
    /// Set the progress manually, by default the buit-in scripts expects a normalized value between
    /// zero and one to determine the completion percentage of the request transition
    /// i.e: [0.5 = 50%] [1 = 100%] [>=1 = you decide]
    /// </summary>
    public virtual Transition SetProgress(float progress)
    {
      // Manual progress is refused for children, so it cannot fight the parent's ticking.
      if (Parent != null) return this;

      _manualMode = true;
      Manager.Instance.Add(this, Manager.LoadCamera(_camera));
      // Clamped to 0–1, so the "greater than 1" case in the summary never reaches Update.
      _progress = Mathf.Clamp(progress, 0, 1);
      Pause();

      TransitionRender transitionRender = _camera.GetComponent<TransitionRender>();

      if (Shader)
        transitionRender.TransitionMaterial.shader = Shader;

      Update(transitionRender);

      // Make the transition ends
      if (_progress < 1f) return this;

      _onComplete?.Invoke();
      return this;
    }

    // Workaround to allow nested Sequence (nested Sequence uses to frozen the game)
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    internal virtual void Tick(float deltaTime)
    {
      // A paused or manual transition takes no time steps.
      if (!_playing || _manualMode) return;

      TransitionRender transitionRender = _camera.GetComponent<TransitionRender>();
      // Normalized step, e.g. a 0.016 s frame in a 2 s transition adds 0.008. A zero duration
      // gives infinity, which completes on the first tick.
      _progress += deltaTime / _durationSeconds;

      if (Shader)
        transitionRender.TransitionMaterial.shader = Shader;

      Update(transitionRender);

      // Don't do anything if the transition has not been completed yet
      if (_progress < 1f) return;

      // Stopped before invoking so a callback that restarts the transition is not undone
      // afterwards.
      _playing = false;
      _onComplete?.Invoke();
    }
    
    /// <summary>
    /// Scene manager change scene event trigger
    /// </summary>
    /// <param name="sceneName"></param>
    /// <param name="buildIndex"></param>
    /// <param name="mode"></param>
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    internal virtual void  OnSceneChanged(string sceneName, int buildIndex, LoadSceneMode mode)
    {
      if (_sceneChangeBehaviour == null) return;
      _sceneChangeBehaviour.OnSceneChanged(sceneName, buildIndex, mode);
    }

    /// <summary>
    /// Inherit here to apply the transition behaviour
    /// <param name="transitionRender"></param>
    /// </summary>
    protected virtual void Update(ITransitionRender transitionRender) { }

    // Helpers
    protected ITransitionRender TransitionMaterial =>
        _camera.GetComponent<TransitionRender>();
  }
}
