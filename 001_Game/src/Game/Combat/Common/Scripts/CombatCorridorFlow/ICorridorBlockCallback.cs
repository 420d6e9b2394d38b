namespace Game.Combat.Common.Scripts.CombatCorridorFlow
{
    /// <summary>
    /// A level's listener on the corridor's progress, and the checkpoint the corridor starts from.
    /// </summary>
    public interface ICorridorBlockCallback
    {
        void OnStarted();

        void OnFinished();

        void OnCurrentBlockChanged(CorridorBlock corridorBlock);

        void OnBlockReached(CorridorBlock corridorBlock);

        void OnDebugInitializationDone();

        bool ReachedACheckpoint();

        int ReachedCheckpointIndex();
    }
}
