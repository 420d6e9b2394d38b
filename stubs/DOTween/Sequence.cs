// Stand-in for DOTween's Sequence: tweens and callbacks placed on one timeline. As the sequence's
// eased time passes, the tweens it crosses are moved to their matching time, in order (in reverse
// going back), and the callbacks it passes are called. As in DOTween's safe mode, an error inside a
// callback (its objects destroyed with their scene) is logged as a warning and the tween goes on.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>A timeline of nested tweens, intervals and callbacks.</summary>
    public sealed class Sequence : Tween
    {
        struct Item
        {
            public float at;
            public Tween tween;
            public TweenCallback callback;
        }

        readonly List<Item> items = new List<Item>();
        float lastInsertTime;

        internal Sequence() { easeType = Ease.Linear; }

        internal Sequence Insert(float at, Tween t)
        {
            DOTween.Remove(t);
            lastInsertTime = at;
            t.sequenceParent = this;
            if (t.loops < 0) t.loops = 1;
            t.autoKill = false;
            t.isSpeedBased = false;
            items.Add(new Item { at = at, tween = t });
            duration = Mathf.Max(duration, at + t.FullDuration);
            return this;
        }

        internal Sequence InsertCallback(float at, TweenCallback callback)
        {
            items.Add(new Item { at = at, callback = callback });
            duration = Mathf.Max(duration, at);
            return this;
        }

        internal Sequence Join(Tween t) { return Insert(lastInsertTime, t); }

        internal Sequence AppendInterval(float interval)
        {
            duration += interval;
            return this;
        }

        internal override void Render(float from, float to, bool includeFrom, bool callbacks)
        {
            bool forward = to >= from;
            for (int k = 0; k < items.Count; k++)
            {
                var item = items[forward ? k : items.Count - 1 - k];
                if (item.callback != null)
                {
                    bool passed = forward
                        ? item.at > from && item.at <= to || includeFrom && item.at == from
                        : item.at < from && item.at >= to;
                    if (passed && callbacks)
                    {
                        try { item.callback(); }
                        catch (System.Exception e) { Debug.LogWarning("An error inside a tween callback was taken care of: " + e.Message); }
                    }
                    continue;
                }
                var t = item.tween;
                float end = item.at + t.FullDuration;
                if (forward ? item.at > to || end < from || end == from && from > 0f && !includeFrom
                            : end < to || item.at > from || !t.startupDone) continue;
                t.Goto(to - item.at, callbacks);
            }
        }

        internal override void Kill(bool complete)
        {
            base.Kill(complete);
            if (active) return;
            foreach (var item in items)
                if (item.tween != null) { item.tween.active = false; item.tween.isPlaying = false; }
        }
    }
}
