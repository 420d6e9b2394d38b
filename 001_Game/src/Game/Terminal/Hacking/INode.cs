/*
 * A hacking node that can be conquered (reported as a bool), unconquered or set as current, and
 * that flags blockers and targets.
 */
namespace Game.Terminal.Hacking
{
    public interface INode
    {
        bool Conquer();

        void SetCurrent();

        void UnConquer();

        bool IsBlocker { get; }

        bool IsTarget { get; }
    }
}
