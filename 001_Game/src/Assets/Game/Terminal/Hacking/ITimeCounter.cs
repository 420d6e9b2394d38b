namespace Assets.Game.Terminal.Hacking
{
    /// <summary>
    /// Wait timer that a Movement uses to space its steps from node to node.
    /// </summary>
    public interface ITimeCounter
    {
        void SetWaitTime(float waitTime);
        bool AccumulateTime(float deltaTime);
        void ResetAccumulatedTime();
    }
}
