using System.Collections.Generic;

namespace Game.Combat.Common.Scripts.FighterSet
{
    /// <summary>
    /// The registry of the fighters alive in the scene.
    /// </summary>
    public interface IFighterSet
    {
        int Count { get; }

        int NpcCount { get; }

        void Add(Selector selector);

        void Remove(Selector selector);

        IEnumerable<Selector> Each();
    }
}
