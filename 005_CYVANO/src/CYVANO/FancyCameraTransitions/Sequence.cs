using System.ComponentModel;
using CYVANO.FancyCameraTransitions.Transitions;
using CYVANO.FancyCameraTransitions.Transitions.LoadSceneAsyncComponents;
using CYVANO.FancyCameraTransitions.Transitions.LoadSceneSyncComponents;
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using System.Collections.Generic;

namespace CYVANO.FancyCameraTransitions
{
  /// <summary>
  /// A sequence is a timeline that allow to queue multiple actions one after the another one.
  /// It's partially inspired by Dotween sequence.
  /// 
  /// Public methods need to be chainable as much as possible
  /// The behaviour of this class is similar than a transition but, as it will manages multiple transitions, and as each
  /// of these have a duration, the total duration of the sequence will be calculated from them.
  /// </summary>
  public class Sequence : Transition
  {
    bool _withDynamicCamera = false;
    CameraSettings _cameraSettings;

    /// <summary>
    /// Steps run strictly in list order; CurrentIndex points into this list and Finished means it
    /// has run past the last entry.
    /// </summary>
    readonly List<Transition> _transitions = new List<Transition>();

    internal Sequence(Camera camera = null) : base(camera)
    {
      // Resolved here as well as in the base constructor so the field holds whatever
      // Manager.LoadCamera returns for a null argument before any step is appended.
      _camera = Manager.LoadCamera(camera);
    }

    /// <summary>
    /// A flag-type method that allow to signalise that this sequence can be played with its own camera settings.
    /// It will create a new camera. 
    /// </summary>
    /// <returns></returns>
    public Sequence WithNewCamera(CameraSettings cameraSettings = null)
    {
      // A null settings value is passed on as is to Manager.CreateNewCamera when Play runs.
      _cameraSettings = cameraSettings;
      _withDynamicCamera = true;
      return this;
    }

    /// <summary>
    /// Wait a given amount of seconds, just a useful method to prevent having to create a custom transition with a duration.
    /// </summary>
    /// <param name="seconds"></param>
    /// <returns></returns>
    public Sequence AppendInterval(float seconds)
    {
      // The interval gets its length both from its constructor and from Append, so the two stay
      // equal here.
      Append(new Transitions.Interval(seconds), seconds);
      return this;
    }

    /// <summary>
    /// Call a method/Action/Lambda at some point in the sequence
    /// </summary>
    /// <param name="callback"></param>
    /// <returns></returns>
    public Sequence AppendCallback(FCTCallback callback)
    {
      var transition = new Transitions.Callback(callback);
      // Zero duration: the callback step fires and completes on its first tick.
      Append(transition, 0);
      return this;
    }

    /// <summary>
    /// Append a sync loading of a scene in the provided index of the sequence
    /// </summary>
    /// <param name="sceneName"></param>
    /// <param name="loadSceneMode"></param>
    public Sequence LoadScene(string sceneName, LoadSceneMode loadSceneMode = LoadSceneMode.Single)
    {
      // Sync loads take the sequence's camera at creation time; Append assigns it again anyway.
      var transition = new LoadSceneSync(sceneName, new SyncSceneLoader(), loadSceneMode) { Camera = Camera };
      Append(transition, 0);
      return this;
    }

    /// <summary>
    /// Append a sync loading of a scene in the provided index of the sequence
    /// </summary>
    /// <param name="sceneIndex"></param>
    /// <param name="loadSceneMode"></param>
    public Sequence LoadScene(int sceneIndex, LoadSceneMode loadSceneMode = LoadSceneMode.Single)
    {
      var transition = new LoadSceneSync(sceneIndex, new SyncSceneLoader(), loadSceneMode) { Camera = Camera };
      Append(transition, 0);
      return this;
    }

    /// <summary>
    /// Append a async loading of a scene in the provided index of the sequence
    /// </summary>
    /// <param name="sceneName"></param>
    /// <param name="loadSceneMode"></param>
    /// <param name="allowSceneActivation"></param>
    /// <param name="OnProgress">Action called on progress</param>
    /// <param name="OnFinish">Action called on finish</param>
    public Sequence LoadSceneAsync(
      string sceneName,
      LoadSceneMode loadSceneMode = LoadSceneMode.Single,
      bool allowSceneActivation = true,
      Action<float> OnProgress = null,
      Action<SceneActivator> OnFinish = null)
    {
      var sceneLoader = new AsyncSceneLoader(sceneName, loadSceneMode, allowSceneActivation);
      var transition = new LoadSceneAsync(sceneName, sceneLoader, OnProgress, OnFinish);
      Append(transition, 0);
      return this;
    }

    /// <summary>
    /// Append a async loading of a scene in the provided index of the sequence
    /// </summary>
    /// <param name="sceneName"></param>
    /// <param name="progressHandler"></param>
    /// <param name="loadSceneMode"></param>
    /// <param name="allowSceneActivation"></param>
    public Sequence LoadSceneAsync(
      string sceneName,
      IProgressHandler progressHandler,
      LoadSceneMode loadSceneMode = LoadSceneMode.Single,
      bool allowSceneActivation = true)
    {
      var sceneLoader = new AsyncSceneLoader(sceneName, loadSceneMode, allowSceneActivation);
      var transition = new LoadSceneAsync(sceneName, progressHandler, sceneLoader);
      Append(transition, 0);
      return this;
    }

    /// <summary>
    /// Append a async loading of a scene in the provided index of the sequence
    /// </summary>
    /// <param name="sceneBuildIndex"></param>
    /// <param name="loadSceneMode"></param>
    /// <param name="allowSceneActivation"></param>
    /// <param name="OnProgress">Action called on progress</param>
    /// <param name="OnFinish">Action called on finish</param>
    public Sequence LoadSceneAsync(
      int sceneBuildIndex,
      LoadSceneMode loadSceneMode = LoadSceneMode.Single,
      bool allowSceneActivation = true,
      Action<float> OnProgress = null,
      Action<SceneActivator> OnFinish = null)
    {
      var sceneLoader = new AsyncSceneLoader(sceneBuildIndex, loadSceneMode, allowSceneActivation);
      var transition = new LoadSceneAsync(sceneBuildIndex, sceneLoader, OnProgress, OnFinish);
      Append(transition, 0);
      return this;
    }

    /// <summary>
    /// Append a async loading of a scene in the provided index of the sequence
    /// </summary>
    /// <param name="buildIndex"></param>
    /// <param name="progressHandler"></param>
    /// <param name="loadSceneMode"></param>
    /// <param name="allowSceneActivation"></param>
    public Sequence LoadSceneAsync(
      int buildIndex,
      IProgressHandler progressHandler,
      LoadSceneMode loadSceneMode = LoadSceneMode.Single,
      bool allowSceneActivation = true)
    {
      var sceneLoader = new AsyncSceneLoader(buildIndex, loadSceneMode, allowSceneActivation);
      var transition = new LoadSceneAsync(buildIndex, progressHandler, sceneLoader);
      Append(transition, 0);
      return this;
    }

    /// <summary>
    /// Add a new Transition to the sequence
    /// </summary>
    public Sequence Append(Transition transition, float duration)
    {
      // A transition can belong to only one sequence, because its OnComplete is wired to that
      // sequence's Next.
      if (transition.Parent != null)
      {
        Debug.LogWarning("This transition has already a parent sequence, skipping it ...");
        return this;
      }

      transition.Parent = this;
      // The duration given here overrides any duration the transition was built with.
      transition.Duration = duration;
      transition.Camera = Camera;
      // Completion of each step drives the sequence forward; without this the sequence would stall
      // on the first step.
      transition.OnComplete(Next);
      // Steps stay paused until Next or Play restarts them, so appending never starts a step
      // early.
      transition.Pause();
      _transitions.Add(transition);
      return this;
    }

    /// <summary>
    /// Remove a transitions from the sequence
    /// </summary>
    /// <param name="transition"></param>
    /// <returns></returns>
    public Sequence Detach(Transition transition)
    {
      if (transition.Parent != this)
      {
        Debug.LogError("This sequence does not contain the provided transition");
        return this;
      }

      // Unhooked before removal so a step that is later reused does not advance this sequence.
      transition.RemoveOnComplete(Next);
      _transitions.Remove(transition);
      // Removing a step shifts the indexes after it, so the sequence is reset to the start and
      // paused.
      Rewind();
      return this;
    }

    /// <summary>
    /// Replace a transition of the sequence by other in place
    /// </summary>
    /// <param name="transition"></param>
    /// <param name="position"></param>
    /// <param name="duration"></param>
    public void ReplaceStep(Transition transition, int position, float duration = 0)
    {
      if (transition.Parent != null)
      {
        Debug.LogError("This transition has already a parent sequence, skipping it ...");
        return;
      }

      // Only an upper bound is checked; a negative position reaches the list indexer.
      if (position > _transitions.Count - 1)
      {
        Debug.LogError("The provided index is higher than the transition count");
        return;
      }

      // The replaced step is unhooked from Next and the new step is wired to advance the sequence.
      _transitions[position].RemoveOnComplete(Next);
      transition.OnComplete(Next);
      transition.Duration = duration;
      transition.Camera = Camera;
      transition.Parent = this;
      transition.Pause();
      _transitions[position] = transition;
    }

    /// <summary>
    /// Workaround to allow nested Sequence (nested Sequence uses to frozen the game)
    /// </summary>
    /// <param name="deltaTime"></param>
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal override void Tick(float deltaTime)
    {
      // Only the current step is ticked, so a nested sequence advances through its parent's tick
      // instead of registering with the manager itself.
      if (Finished || !IsPlaying) return;
      Current.Tick(deltaTime);
    }

    public int Count => _transitions.Count;

    private class Step
    {
      public Transition transition;
      public float duration;
    }

    /// <summary>
    /// With steps present this throws once CurrentIndex has run past the end, so callers check
    /// Finished first.
    /// </summary>
    public Transition Current => _transitions.Count == 0 ? null : _transitions[CurrentIndex];
    public int CurrentIndex { get; private set; }

    /// <summary>
    /// Works specifying a normalized progress between 0 - 1 over the sequence
    /// </summary>
    /// <param name="progress"></param>
    /// <returns></returns>
    public override Transition SetProgress(float progress) => this;

    /// <summary>
    /// Call a method when the sequence finishes
    /// </summary>
    /// <param name="onComplete"></param>
    /// <returns></returns>
    public new Sequence OnComplete(FCTCallback onComplete)
    {
      base.OnComplete(onComplete);
      return this;
    }

    /// <summary>
    /// Keep the sequence in the actual progress
    /// </summary>
    /// <returns></returns>
    public Sequence Pause()
    {
      // Empty sequence: nothing to pause and the playing flag is left untouched.
      if (_transitions.Count == 0) return this;

      Current.Pause();
      _playing = false;
      return this;
    }

    public Sequence Resume()
    {
      if (_transitions.Count == 0) return this;

      Current.Resume();
      _playing = true;
      return this;
    }

    /// <summary>
    /// Play the sequence from the actual Step
    /// </summary>
    /// <returns></returns>
    public Sequence Play()
    {
      // An empty or finished sequence completes right away, so OnComplete callbacks still run.
      if (_transitions.Count == 0 || Finished)
      {
        FinishSequence();
        return this;
      }

      // A temporary camera is created only once; if one is already in use it is kept.
      if (_withDynamicCamera && !IsCurrentCameraIsATemporaryOne)
        Camera = Manager.CreateNewCamera(_cameraSettings);

      _playing = true;

      // Allow nested sequence
      if (Parent == null)
      {
        // Only the top-level sequence is registered; nested ones are driven by Tick from their
        // parent.
        Manager.Instance.Add(this, _camera);
      }

      // Restarting the current step resumes from CurrentIndex, not from zero; Restart resets the
      // index first.
      Current.Restart();
      return this;
    }

    /// <summary>
    /// Play the sequence from the start
    /// </summary>
    /// <returns></returns>
    public Sequence Restart()
    {
      CurrentIndex = 0;
      Play();
      return this;
    }

    /// <summary>
    /// Rewind the sequence to the start
    /// </summary>
    /// <returns></returns>
    public Sequence Rewind()
    {
      CurrentIndex = 0;
      // Pause is called after the reset, so the first step is the one paused.
      Pause();
      return this;
    }

    /// <summary>
    /// Progress as a normalized number
    /// </summary>
    /// <returns></returns>
    public float Progress =>
      CurrentIndex / (float)_transitions.Count;

    public float Duration
    {
      get
      {
        float duration = 0;
        // Sum of the durations stored on each step, e.g. 1 + 0.5 + 0 gives 1.5 seconds; an empty
        // sequence gives 0.
        for (int i = _transitions.Count - 1; i >= 0; i--)
        {
          duration += _transitions[i].Duration;
        }

        return duration;
      }
    }

    public bool Finished => CurrentIndex > _transitions.Count - 1;

    /// <summary>
    /// Clean the sequence to reuse it from the scratch
    /// </summary>
    public void Clear()
    {
      _transitions.Clear();
      CurrentIndex = 0;
      // Completion callbacks are dropped too, so a cleared sequence starts with no listeners.
      _onComplete = null;
    }

    /// <summary>
    /// Get the transition of generic type of the provided position
    /// </summary>
    public T At<T>(int position) => (T)Convert.ChangeType(At(position), typeof(T));

    /// <summary>
    /// Get the transition of the provided position
    /// </summary>
    public Transition At(int position)
    {
      if (position > _transitions.Count - 1)
      {
        Debug.LogError("Invalid index");
        return null;
      }

      return _transitions[position];
    }

    /// <summary>
    /// The camera where how the sequence will be render
    /// </summary>
    public new Camera Camera
    {
      get => _camera;
      set
      {
        // Setting the same camera again must not destroy it as a temporary one.
        if (_camera == value) return;

        // The temporary camera is destroyed before the field is overwritten; afterwards there
        // would be no reference to it.
        if (IsCurrentCameraIsATemporaryOne)
          DestroyCurrentCamera();

        _camera = value;

        // Every step follows the sequence camera so all of them render on the same one.
        for (int i = _transitions.Count - 1; i >= 0; i--)
        {
          _transitions[i].Camera = _camera;
        }

        // Assigning a non-temporary camera turns off dynamic-camera mode so Play will not replace
        // it.
        if (CameraIsTemporary(value)) return;

        _withDynamicCamera = false;
        _cameraSettings = null;
      }
    }

    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    internal override void OnSceneChanged(string sceneName, int buildIndex, LoadSceneMode mode)
    {
      // Only the running step hears about scene changes; nothing is forwarded once the sequence
      // has finished.
      if (_transitions.Count == 0 ||Finished) return;
      _transitions[CurrentIndex].OnSceneChanged(sceneName, buildIndex, mode);
    }

    // Helpers
    void Next()
    {
      // Guards against a late completion after the last step that would push the index further.
      if (Finished) return;

      CurrentIndex += 1;

      if (Finished)
      {
        FinishSequence();
        return;
      }

      // Each step restarts from zero progress when it becomes current.
      Current.Restart();
    }

    void FinishSequence()
    {
      // The temporary camera is destroyed before callbacks run, so callbacks no longer see it as
      // the current camera.
      if (IsCurrentCameraIsATemporaryOne)
        DestroyCurrentCamera();

      _playing = false;
      _onComplete?.Invoke();
    }

    /// <summary>
    /// DestroyImmediate removes the camera object at once, so it is gone within the same frame.
    /// </summary>
    void DestroyCurrentCamera() => UnityEngine.Object.DestroyImmediate(_camera.gameObject);

    bool IsCurrentCameraIsATemporaryOne
    {
      get
      {
        if (_camera == null) return false;
        if (!_withDynamicCamera) return false;

        return CameraIsTemporary(_camera);
      }
    }

    /// <summary>
    /// A camera counts as temporary when it is parented under the manager object.
    /// </summary>
    static bool CameraIsTemporary(UnityEngine.Component camera) => camera.transform.parent == Manager.Instance.transform;
  }
}
