namespace Game.Combat.Common.Scripts.CombatCorridorFlow
{
    /// <summary>
    /// Leads a combat corridor from block to block; blocks report to it when reached and completed.
    /// </summary>
    public interface ICorridorCombatDirector
    {
        CorridorBlock CurrentBlock { get; }

        void OnReachedNextBlock(CorridorBlock corridorBlock);

        void OnCompleted();
    }
}
