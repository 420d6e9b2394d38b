// Stand-in for DOTween's Tween: the timeline shared by tweeners and sequences (loops with their
// type, ease, play state, callbacks), moved forward by DOTween each frame or by its sequence.
using System;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>A tween or sequence: a duration played over loops, with callbacks along the way.</summary>
    public abstract class Tween
    {
        internal object target;
        internal TweenCallback onUpdate, onComplete;
        internal float duration;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease easeType;
        internal bool autoKill = true, isIndependentUpdate, isSpeedBased;
        internal bool active = true, isPlaying = true, isComplete, startupDone;
        internal float fullPosition;
        internal Sequence sequenceParent;
        /// <summary>True until the tween has been rendered since it began or was rewound, so what lies at 0 happens once.</summary>
        internal bool atStart = true;

        internal float FullDuration { get { return duration <= 0f ? 0f : loops < 0 ? float.PositiveInfinity : duration * loops; } }

        /// <summary>Captures what the tween starts from, on its first step.</summary>
        internal virtual void Startup() { startupDone = true; }

        /// <summary>Brings the tween from local time <paramref name="from"/> to <paramref name="to"/> (both eased, in [0, duration]).</summary>
        internal abstract void Render(float from, float to, bool includeFrom, bool callbacks);

        /// <summary>A frame's time for a tween at the root.</summary>
        internal void Step(float dt)
        {
            Goto(fullPosition + dt, true);
            if (isComplete && autoKill) Kill(false);
        }

        int LoopOf(float position)
        {
            if (duration <= 0f) return 0;
            int loop = (int)Math.Floor(position / duration);
            return loops >= 0 ? Math.Min(loop, loops - 1) : loop;
        }

        /// <summary>The raw time within a loop of a position on the timeline; the end of the timeline is the end of its last loop.</summary>
        float Local(float position, int loop)
        {
            return position >= FullDuration ? duration : Mathf.Clamp(position - loop * duration, 0f, duration);
        }

        /// <summary>The eased local time of a raw time in a loop: Yoyo runs its odd loops backwards.</summary>
        float Map(int loop, float raw)
        {
            if (duration <= 0f) return 0f;
            if (loopType == LoopType.Yoyo && loop % 2 == 1) raw = duration - raw;
            return duration * EaseManager.Evaluate(easeType, raw / duration);
        }

        /// <summary>Moves the timeline to a position, rendering every loop passed and firing the tween's callbacks.</summary>
        internal void Goto(float to, bool callbacks)
        {
            if (!startupDone) Startup();
            float prev = fullPosition;
            to = Mathf.Clamp(to, 0f, FullDuration);
            fullPosition = to;
            int prevLoop = LoopOf(prev), loop = LoopOf(to);
            if (to < prev)
            {
                Render(Map(prevLoop, Local(prev, prevLoop)), Map(loop, Local(to, loop)), false, callbacks);
                atStart = to == 0f && !callbacks;
            }
            else
            {
                float a = Local(prev, prevLoop);
                for (int l = prevLoop; l <= loop; l++)
                {
                    float b = l < loop ? duration : Local(to, l);
                    Render(Map(l, a), Map(l, b), a == 0f && atStart, callbacks);
                    atStart = false;
                    if (l == loop) break;
                    a = 0f;
                    if (loopType == LoopType.Restart)
                    {
                        Render(Map(l, duration), Map(l + 1, 0f), false, false);
                        atStart = true;
                    }
                }
            }
            onUpdate?.Invoke();
            bool complete = loops >= 0 && to >= FullDuration;
            if (complete && !isComplete)
            {
                isComplete = true;
                if (sequenceParent == null) isPlaying = false;
                onComplete?.Invoke();
            }
            else if (!complete) isComplete = false;
        }

        /// <summary>Back to the start without the callbacks on the way.</summary>
        internal void Rewind()
        {
            if (startupDone && (fullPosition > 0f || isComplete)) Goto(0f, false);
            fullPosition = 0f;
            isComplete = false;
            atStart = true;
        }

        internal void Complete()
        {
            if (!active || sequenceParent != null || loops < 0) return;
            Goto(FullDuration, false);
            if (autoKill) Kill(false);
        }

        internal virtual void Kill(bool complete)
        {
            if (!active || sequenceParent != null) return;
            if (complete) Complete();
            if (!active) return;
            active = false;
            isPlaying = false;
        }
    }
}
