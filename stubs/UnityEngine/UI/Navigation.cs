// Stand-in for the Unity engine's Navigation: how a Selectable finds its neighbour for a move.
using System;

namespace UnityEngine.UI
{
    /// <summary>The navigation mode of a Selectable and, in explicit mode, its neighbours.</summary>
    [Serializable]
    public struct Navigation
    {
        [Flags]
        public enum Mode { None = 0, Horizontal = 1, Vertical = 2, Automatic = 3, Explicit = 4 }

        public Mode mode;
        public Selectable selectOnUp;
        public Selectable selectOnDown;
        public Selectable selectOnLeft;
        public Selectable selectOnRight;

        public static Navigation defaultNavigation { get { return new Navigation { mode = Mode.Automatic }; } }
    }
}
