namespace Assets.Game.Terminal.Hacking
{
    /// <summary>
    /// Told by a Movement what happens as it walks the hacking grid.
    /// </summary>
    public interface INodeListener
    {
        void OnNodeConquered(global::Game.Terminal.Hacking.INode node);
        void OnNodeObjectiveReached();
        void OnHit();
    }
}
