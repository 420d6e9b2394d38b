// Stand-in for the Unity engine's Animator: it keeps its parameters and the state that the code
// plays on each layer, and advances that state's normalized time by its speed each frame (a
// state lasts one second unless its controller names a clip of that name with another length).
// After Update, an animator that has played nothing starts its controller's first clip (its
// default state), and each clip event whose time the played state has passed is sent to the
// animator's GameObject (SendMessage), as the engine's animation events are. A disabled animator
// forgets its state, so it starts again from its default state when enabled.
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
        readonly Dictionary<string, int> _ints = new Dictionary<string, int>();
        readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();
        readonly HashSet<string> _triggers = new HashSet<string>();
        readonly Dictionary<int, LayerState> _layers = new Dictionary<int, LayerState>();

        class LayerState
        {
            public string name;
            public float startTime;
            public float length = 1f;
            public float fired = -1f;
        }

        public float speed { get; set; } = 1f;
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public bool applyRootMotion { get; set; }
        public AnimatorUpdateMode updateMode { get; set; }
        public AnimatorCullingMode cullingMode { get; set; }
        public bool isInitialized { get { return true; } }
        public int layerCount { get { return 1; } }

        public void SetFloat(string name, float value) { _floats[name] = value; }
        public void SetFloat(int id, float value) { _floats[id.ToString()] = value; }
        public float GetFloat(string name) { return _floats.TryGetValue(name, out var v) ? v : 0f; }
        public void SetInteger(string name, int value) { _ints[name] = value; }
        public int GetInteger(string name) { return _ints.TryGetValue(name, out var v) ? v : 0; }
        public void SetBool(string name, bool value) { _bools[name] = value; }
        public void SetBool(int id, bool value) { _bools[id.ToString()] = value; }
        public bool GetBool(string name) { return _bools.TryGetValue(name, out var v) && v; }
        public void SetTrigger(string name) { _triggers.Add(name); }
        public void SetTrigger(int id) { _triggers.Add(id.ToString()); }
        public void ResetTrigger(string name) { _triggers.Remove(name); }
        public void ResetTrigger(int id) { _triggers.Remove(id.ToString()); }
        /// <summary>Whether a trigger is set and not reset yet; the stand-in has no transitions to consume it.</summary>
        public bool IsTriggerSet(string name) { return _triggers.Contains(name); }

        public static int StringToHash(string name) { return name == null ? 0 : name.GetHashCode(); }

        public void Play(string stateName) { Play(stateName, -1, 0f); }
        public void Play(string stateName, int layer) { Play(stateName, layer, 0f); }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            var state = new LayerState { name = stateName };
            if (runtimeAnimatorController != null)
                foreach (var clip in runtimeAnimatorController.animationClips)
                    if (clip != null && clip.name == stateName && clip.length > 0f) state.length = clip.length;
            state.startTime = Time.time - (float.IsInfinity(normalizedTime) ? 0f : normalizedTime) * state.length / (speed == 0f ? 1f : speed);
            _layers[Mathf.Max(layer, 0)] = state;
        }

        public void Play(int stateNameHash, int layer = -1, float normalizedTime = 0f) { Play(stateNameHash.ToString(), layer, normalizedTime); }
        public void CrossFade(string stateName, float normalizedTransitionDuration) { Play(stateName, -1, 0f); }
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer) { Play(stateName, layer, 0f); }
        public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration) { Play(stateName, -1, 0f); }

        /// <summary>The state last played on the layer, or an empty state when none was.</summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            if (!_layers.TryGetValue(layerIndex, out var s)) return new AnimatorStateInfo(string.Empty, 0f, 1f);
            return new AnimatorStateInfo(s.name, (Time.time - s.startTime) * speed / s.length, s.length);
        }

        [ModuleInitializer]
        internal static void Hook() { Runtime.AfterUpdate += FireEvents; }

        static void FireEvents()
        {
            foreach (Animator a in Runtime.FindObjects(typeof(Animator), false).ToArray())
            {
                var clips = a.runtimeAnimatorController?.animationClips;
                if (!a.isActiveAndEnabled || clips == null || clips.Length == 0) continue;
                if (a._layers.Count == 0) a.Play(clips[0].name);
                foreach (var s in a._layers.Values.ToArray())
                {
                    float now = (Time.time - s.startTime) * a.speed, before = s.fired;
                    s.fired = now;
                    foreach (var clip in clips.Where(c => c != null && c.name == s.name))
                        foreach (var e in clip.events.Where(e => e.time > before && e.time <= now))
                            if (a.isActiveAndEnabled) a.gameObject.SendMessage(e.functionName);
                }
            }
        }

        void OnDisable() { _layers.Clear(); }

        public bool IsInTransition(int layerIndex) { return false; }
        public void Update(float deltaTime) { }
        public void Rebind() { _layers.Clear(); }
    }

    public struct AnimatorStateInfo
    {
        readonly string _name;

        internal AnimatorStateInfo(string name, float normalizedTime, float length)
        {
            _name = name;
            this.normalizedTime = normalizedTime;
            this.length = length;
        }

        public float normalizedTime { get; }
        public float length { get; }
        public int shortNameHash { get { return Animator.StringToHash(_name); } }
        public int fullPathHash { get { return Animator.StringToHash(_name); } }
        public bool loop { get { return false; } }
        public bool IsName(string name) { return _name == name || (_name != null && name.EndsWith("." + _name)); }
        public bool IsTag(string tag) { return false; }
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
    }

    public class AnimationClip : Object
    {
        public float length { get; set; }
        public float frameRate { get; set; } = 60f;
        public bool isLooping { get; set; }
        public AnimationEvent[] events { get; set; } = new AnimationEvent[0];
    }

    /// <summary>A function that a clip calls on its animator's GameObject when its time is reached.</summary>
    public class AnimationEvent
    {
        public float time { get; set; }
        public string functionName { get; set; }
    }

    public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }
    public enum AnimatorCullingMode { AlwaysAnimate, CullUpdateTransforms, CullCompletely }
}
