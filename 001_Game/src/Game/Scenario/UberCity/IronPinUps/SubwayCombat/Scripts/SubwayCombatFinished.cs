/*
 * Corridor callback for the subway level. It forwards start and block changes to a checkpoint
 * handler shared by every instance, reports that handler's checkpoint state, and loads the boss
 * scene with a dissolve once the corridor finishes.
 */
using Game.Combat.Common.Scripts.CombatCorridorFlow;
using Game.Combat.Common.Scripts.CombatCorridorFlow.Checkpoints;

using Game.Scene;

using UnityEngine;

namespace Game.Scenario.UberCity.IronPinUps.SubwayCombat.Scripts
{
    public class SubwayCombatFinished :
        MonoBehaviour, ICorridorBlockCallback
    {
        private bool _triggered;
        private Combat.Common.Scripts.CombatCorridorFlow.CombatCorridorFlow _combatCorridorFlow;
        /// <summary>
        /// Static, so checkpoint progress outlives this component and scene loads;
        /// ResetCheckpointStatus is the only way it is cleared.
        /// </summary>
        private static readonly CheckpointHandler _checkpointHandler = new CheckpointHandler();
        
        private void Awake()
        {
            // The CombatCorridorFlow must be on the same GameObject; the handler receives it on
            // start and on each block change.
            _combatCorridorFlow = GetComponent<Combat.Common.Scripts.CombatCorridorFlow.CombatCorridorFlow>();
        }

        public void OnStarted()
        {
            _checkpointHandler.OnGameStarted(_combatCorridorFlow);
        }

        public static void ResetCheckpointStatus()
        {
            _checkpointHandler.Reset();
        }

        /// <summary>
        /// _triggered makes repeated finish calls load the boss scene only once per instance.
        /// </summary>
        public void OnFinished()
        {
            if (_triggered)
            {
                return;
            }

            _triggered = true;
            Scene.Management.Load(
                "SubwayCombatBoss",
                default(ChangeSceneParameters), 
                string.Empty,
                Scene.Management.TransitionType.Dissolve1);
        }

        public void OnCurrentBlockChanged(Combat.Common.Scripts.CombatCorridorFlow.CorridorBlock corridorBlock)
        {
            _checkpointHandler.OnCurrentBlockChanged(_combatCorridorFlow, corridorBlock);
        }

        public void OnBlockReached(Combat.Common.Scripts.CombatCorridorFlow.CorridorBlock corridorBlock)
        {
        }

        public void OnDebugInitializationDone()
        {
        }

        public bool ReachedACheckpoint()
        {
            return _checkpointHandler.ReachedACheckpoint;
        }

        public int ReachedCheckpointIndex()
        {
            return _checkpointHandler.ReachedCheckpointIndex;
        }
    }
}
