using UnityEngine;

namespace Game.Combat.Grabbing
{
    /// <summary>
    /// Something that holds a grabbed fighter and decides when it lets go.
    /// </summary>
    public interface IGrabber
    {
        Vector3 Position { get; }

        /// <summary>
        /// The grabbed one asks to be released; true when the grabber lets it go.
        /// </summary>
        bool OnRequestedRelease();

        void OnRequestForceRelease();
    }
}
