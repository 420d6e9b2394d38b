// Stand-in for the Unity engine's Coroutine and the yield instructions it waits on.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Holds per-coroutine state: Wait records the yielded value, the phase it resumes in and, for
    /// timed waits, the end time (yielding WaitForSeconds(2) at Time.time 5 waits until 7);
    /// IsWaiting gives false for null, WaitForFixedUpdate, WaitForEndOfFrame and unrecognised
    /// values, so for those only the phase matters.
    /// </summary>
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Phase { Update, FixedUpdate, EndOfFrame }

        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal Phase phase;
        internal int startedFrame;
        object _waitingFor;
        float _until;
        bool _realtime;

        internal void Wait(object y)
        {
            _waitingFor = y;
            phase = Phase.Update;
            startedFrame = Time.frameCount;
            if (y is WaitForFixedUpdate) phase = Phase.FixedUpdate;
            else if (y is WaitForEndOfFrame) phase = Phase.EndOfFrame;
            else if (y is WaitForSeconds w) { _until = Time.time + w.seconds; _realtime = false; }
            else if (y is WaitForSecondsRealtime r) { _until = Time.realtimeSinceStartup + r.waitTime; _realtime = true; }
        }

        /// <summary>True while what the coroutine last yielded has not happened yet.</summary>
        internal bool IsWaiting()
        {
            switch (_waitingFor)
            {
                case WaitForSeconds _: return Time.time < _until;
                case WaitForSecondsRealtime _: return Time.realtimeSinceStartup < _until;
                case Coroutine other: return !other.done;
                case AsyncOperation op: return !op.isDone;
                case CustomYieldInstruction custom: return custom.keepWaiting;
                default: return false;
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        public float waitTime { get; set; }
        float _until = -1f;
        public WaitForSecondsRealtime(float time) { waitTime = time; }

        public override bool keepWaiting
        {
            get
            {
                if (_until < 0f) _until = Time.realtimeSinceStartup + waitTime;
                if (Time.realtimeSinceStartup < _until) return true;
                _until = -1f;
                return false;
            }
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> _predicate;
        public WaitUntil(Func<bool> predicate) { _predicate = predicate; }
        public override bool keepWaiting { get { return !_predicate(); } }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> _predicate;
        public WaitWhile(Func<bool> predicate) { _predicate = predicate; }
        public override bool keepWaiting { get { return _predicate(); } }
    }
}
