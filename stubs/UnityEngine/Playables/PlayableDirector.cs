// Stand-in for the Unity engine's PlayableDirector: once played, its time advances with game time
// after each Update, up to its duration, where it holds (the project's directors hold their last
// frame, so they stay Playing at the end). The duration is what the timeline asset would give:
// the start sets it as the asset would.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine.Playables
{
    /// <summary>Plays a timeline of the given duration over game time.</summary>
    public class PlayableDirector : Behaviour
    {
        static readonly List<PlayableDirector> playing = new List<PlayableDirector>();

        public double duration { get; set; }
        public double time { get; private set; }
        public PlayState state { get; private set; } = PlayState.Paused;

        public void Play()
        {
            state = PlayState.Playing;
            if (!playing.Contains(this)) playing.Add(this);
        }

        [ModuleInitializer]
        internal static void Hook() { Runtime.AfterUpdate += Advance; }

        static void Advance()
        {
            playing.RemoveAll(d => d == null);
            foreach (var d in playing)
                if (d.isActiveAndEnabled) d.time = System.Math.Min(d.time + Time.deltaTime, d.duration);
        }
    }

    public enum PlayState { Paused, Playing }
}
