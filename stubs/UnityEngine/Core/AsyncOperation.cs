// Stand-in for the Unity engine's AsyncOperation: progress, allowSceneActivation, isDone and
// completed, as a scene load reports them.
using System;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal const int FramesToLoad = 10;
        internal int loadFrames;
        Action<AsyncOperation> _completed;

        public bool isDone { get; private set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }

        public event Action<AsyncOperation> completed
        {
            add { if (isDone) value(this); else _completed += value; }
            remove { _completed -= value; }
        }

        internal void Complete()
        {
            progress = 1f;
            isDone = true;
            _completed?.Invoke(this);
        }
    }
}
