using UnityEngine;

namespace Game.Combat.Common.Scripts
{
    /// <summary>
    /// An object lying on the ground that a fighter can pick up.
    /// </summary>
    public interface IPickableObject
    {
        GameObject gameObject { get; }

        /// <summary>
        /// Gives the object to the fighter; true when it was taken.
        /// </summary>
        bool PickBy(Selector selector);
    }
}
