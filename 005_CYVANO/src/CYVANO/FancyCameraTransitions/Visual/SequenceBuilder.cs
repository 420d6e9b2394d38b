/*
 * Turns a serialized list of steps into a Sequence without writing code. BuildSequence runs in
 * Awake and walks the steps in order. It compares each step's typeSelected with indexes into
 * TransitionTypes' list: callback and scene-load steps go through the matching Sequence methods,
 * and any other type is built by reflection and appended. Start plays the result when playOnStart
 * is set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CYVANO.FancyCameraTransitions.Transitions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace CYVANO.FancyCameraTransitions.Visual
{
  /// <summary>
  /// It's a ViewModel for the Transition class allowing to do complex composition in a single Component without
  /// writing any code.
  /// </summary>
  public class SequenceBuilder : MonoBehaviour
  {
    /// <summary>
    /// Only BuildSequence reads this, so changing it later has no effect until RebuildSequence
    /// runs.
    /// </summary>
    public Camera sequenceCamera;
    public bool playOnStart = true;
    public List<Step> steps;

    public void Play()
    {
      Sequence.Play();
    }

    /// <summary>
    /// Replaces Sequence with a new one; the previous instance is neither paused nor cleared here.
    /// </summary>
    public void RebuildSequence()
    {
      BuildSequence();
    }

    public void RestartSequence()
    {
      Sequence.Restart();
    }

    // Don't hardcode indexes
    private static int _loadSceneIndex = -1;
    /// <summary>
    /// For all three cached indexes, -1 means not looked up yet. FindIndex also returns -1 for a
    /// missing type, so in that case the lookup repeats on every access.
    /// </summary>
    private static int _loadSceneAsyncIndex = -1;
    private static int _callbackType = -1;

    private static int LoadSceneType
    {
      get
      {
        if (_loadSceneIndex == -1)
        {
          _loadSceneIndex = FindTransitionTypeIndex(typeof(LoadSceneSync));
        }

        return _loadSceneIndex;
      }
    }

    private static int LoadSceneAsyncType
    {
      get
      {
        if (_loadSceneAsyncIndex == -1)
        {
          _loadSceneAsyncIndex = FindTransitionTypeIndex(typeof(LoadSceneAsync));
        }

        return _loadSceneAsyncIndex;
      }
    }

    private static int CallbackType
    {
      get
      {
        if (_callbackType == -1)
        {
          _callbackType = FindTransitionTypeIndex(typeof(Callback));
        }

        return _callbackType;
      }
    }

    // The sequence is build in Awake so it's not needed to wait the initial frame to play it
    private void Awake()
    {
      // Building here means Sequence exists before any Start method, including this one, calls
      // Play.
      BuildSequence();
    }

    private void Start()
    {
      if (!playOnStart) return;

      Play();
    }

    /// <summary>
    /// Null until Awake has run; Play and RestartSequence use it directly.
    /// </summary>
    public Sequence Sequence { get; private set; }

    // Helpers
    private void BuildSequence()
    {
      Sequence = new Sequence(sequenceCamera);

      // The count is read once, so steps must be non-null and must keep the same length while
      // building.
      for (int i = 0, count = steps.Count; i < count; i++)
      {
        if (steps[i].typeSelected == CallbackType)
        {
          // Copied on each iteration because the loop variable i is shared, and a lambda that
          // captured it would read its final value.
          var stepIndex = i;
          Sequence.AppendCallback(() => { steps[stepIndex].callback.Invoke(); });
        }
        else if (steps[i].typeSelected == LoadSceneType)
        {
          // Only the name and mode are used; duration, flags and color are ignored, and the step
          // is appended with duration 0.
          Sequence.LoadScene(steps[i].sceneName, steps[i].loadSceneMode);
        }
        else if (steps[i].typeSelected == LoadSceneAsyncType)
        {
          // A local made on each iteration, so each pair of lambdas keeps its own step; the events
          // are read when the loader reports, not now.
          Step loadSceneAsyncStep = steps[i];
          Sequence.LoadSceneAsync(
            loadSceneAsyncStep.sceneName,
            loadSceneAsyncStep.loadSceneMode, 
            loadSceneAsyncStep.allowSceneActivation,
            (progress) => { loadSceneAsyncStep.floatCallback.Invoke(progress); },
            (sceneActivator) => { loadSceneAsyncStep.sceneActivatorCallback.Invoke(sceneActivator); }
          );
        }
        else
        {
          // Built by reflection and appended with the step's duration; a null result is skipped.
          Transition transition = steps[i].GetTransition();
          
          if (transition != null)
            Sequence.Append(transition, steps[i].duration);
        }
      }
    }

    // Extracted to not call Linq more time than needed in the inspector (constructor)
    private static int FindTransitionTypeIndex(Type type)
    { 
      return TransitionTypes.GetList().FindIndex(x => x == type);
    }
  }

  /// <summary>
  /// Define how should be instantiated a Transition (i.e, specifying colors, textures, etc)
  /// </summary>
  [Serializable]
  [EditorBrowsable(EditorBrowsableState.Never)]
  public class Step
  {
    /// <summary>
    /// Used as the Append duration for reflected types and as the Interval constructor argument.
    /// </summary>
    public float duration = 1f;

    // Framed
    public float framedSpeed = 12f;
    
    // Load scene steps 
    public string sceneName;
    public LoadSceneMode loadSceneMode;
    public bool allowSceneActivation;

    // Custom logic steps
    public UnityEvent callback;
    public FloatEvent floatCallback;
    public SceneActivatorEvent sceneActivatorCallback;

    /// <summary>
    /// Index into TransitionTypes.GetList(), which is sorted by class name. Adding a Transition
    /// class whose name sorts earlier shifts the meaning of stored values.
    /// </summary>
    public int typeSelected;
    public bool playBackwards;
    public bool inverted;
    public bool flipX;
    public bool flipY;
    public Color color;
    public Texture2D texture;
    public int framedNumColumns;
    public int framedNumRows;

    public Transition GetTransition()
    {
      Type type = TransitionTypes.GetList()[typeSelected];
      return InstantiateType(type);
    }

    // Hardcoded
    Transition InstantiateType(Type type)
    {
      // Types that match none of the branches keep null, which Invoke accepts only for a
      // parameterless constructor.
      object[] args = null;

      // Argument arrays must match the constructor picked below for each type exactly, in order and
      // count.
      if (type.BaseType == typeof(MaskedTransition))
        args = new object[] { null, color, texture, null };
      else if (type.BaseType == typeof(DistortionTransition))
        args = new object[] { null, color, texture, null };
      else if (type == typeof(Transitions.Interval))
        args = new object[] { duration };
      else if (type == typeof(Transitions.Flash) || type == typeof(Transitions.FadeBlur))
        args = new object[] { null, color, texture, null };
      else if (type == typeof(Transitions.Pixelate))
        args = new object[] { null, color, null};
      else if (type == typeof(Transitions.Negative))
        args = new object[2];
      else if (type == typeof(Transitions.Callback))
        args = new object[] { new Action(() => { callback.Invoke(); }) };
      else if ((type == typeof(Transitions.FramedTransition)))
        args = new object[] { framedNumColumns, framedNumRows, framedSpeed, texture, null, color, null };

      // Takes the first public constructor found (or the first non-public one when none is public);
      // types with several of them depend on that order.
      var constructors = type
        .GetConstructors(
        System.Reflection.BindingFlags.Instance |
        System.Reflection.BindingFlags.Public |
        System.Reflection.BindingFlags.Static);
      // Callback's constructor is protected internal and Interval's is internal, so neither is
      // public, and both come from this non-public lookup.
      if (constructors.Length == 0)
        constructors = type.GetConstructors(
          System.Reflection.BindingFlags.Instance |
          System.Reflection.BindingFlags.NonPublic);
      var instance = (Transition)constructors[0]
        .Invoke(args);

      if (instance == null) return null;

      // Flags are applied after construction; color and texture reach the instance only through
      // the constructor arguments.
      instance
        .SetBackwards(playBackwards)
        .SetFlipX(flipX)
        .SetFlipY(flipY)
        .SetInverted(inverted);

      return instance;
    }
  }

  /// <summary>
  /// Concrete subclasses give the inspector a non-generic event type it can serialize.
  /// </summary>
  [Serializable]
  public class FloatEvent : UnityEvent<float>
  {
  }

  [Serializable]
  public class SceneActivatorEvent : UnityEvent<Transitions.LoadSceneAsyncComponents.SceneActivator>
  {
  }

  [EditorBrowsable(EditorBrowsableState.Never)]
  public static class TransitionTypes
  {
    private static List<Type> _list;

    public static List<Type> GetList()
    {
      // Built on the first call and reused afterwards.
      if (_list != null) return _list;

      var ns = typeof(MaskedTransition).Namespace;

      // Keeps concrete classes that derive from Transition and share MaskedTransition's namespace,
      // ordered by Name so that indexes stay stable between runs.
      _list = (from t in typeof(MaskedTransition).Assembly.GetTypes()
               where
                t.IsClass &&
                !t.IsAbstract &&
                t.Namespace == ns &&
                t.IsSubclassOf(typeof(Transition))
               orderby t.Name
               select t).ToList();

      return _list;
    }
  }
}
