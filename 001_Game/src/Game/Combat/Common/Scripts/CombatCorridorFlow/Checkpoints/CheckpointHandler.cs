/*
 * Remembers the index of the last checkpoint block the corridor reached, and on a restart puts the
 * flow, player and camera back at that block. OnCurrentBlockChanged records checkpoints as blocks
 * become current, and OnGameStarted restores the saved one. Index 0 also means "none", so a
 * checkpoint at block 0 is never restored.
 */
using System;
using UnityEngine;

namespace Game.Combat.Common.Scripts.CombatCorridorFlow.Checkpoints
{
    public class CheckpointHandler
    {
        private int lastCheckpointReached;

        public void Reset()
        {
            lastCheckpointReached = 0;
        }

        public bool ReachedACheckpoint => lastCheckpointReached > 0;

        public int ReachedCheckpointIndex => lastCheckpointReached;

        /// <summary>
        /// Order matters here. The current block must be set before camera limits are refreshed and
        /// before its checkpoint positions are read, and the camera switches to following mode
        /// before its position is overwritten.
        /// </summary>
        public void OnGameStarted(CombatCorridorFlow combatCorridorFlow, Action checkpointActivatedCallback = null)
        {
            if(lastCheckpointReached == 0)
            {
                return;
            }

            Debug.Log($"[COMBAT CORRIDOR] SETTING CHECKPOINT {lastCheckpointReached}");
            combatCorridorFlow.SetCurrentBlock(lastCheckpointReached);
            combatCorridorFlow.RefreshCameraLimits();

            SelectorsManager.Player.transform.position = combatCorridorFlow.CurrentBlock.GetCheckpointPosition();

            var camStatesManager = SelectorsManager.CameraStatesManager;
            if(camStatesManager)
            {
                camStatesManager.GoToFollowingGameCharacter();
            }
            SelectorsManager.CameraGroup.Position = combatCorridorFlow.CurrentBlock.GetCheckpointCameraPosition();

            checkpointActivatedCallback?.Invoke();
        }
        
        
        public void OnCurrentBlockChanged(CombatCorridorFlow combatCorridorFlow, CorridorBlock corridorBlock)
        {
            if(!corridorBlock.isCheckpoint)
            {
                return;
            }

            // Blocks the flow can't find (index below 0) are ignored, which leaves the earlier
            // checkpoint in place.
            int checkpointIndex = combatCorridorFlow.GetCorridorBlockIndex(corridorBlock);
            if(checkpointIndex < 0)
            {
                return;
            }

            Debug.Log($"[COMBAT CORRIDOR] NEW CHECKPOINT! {corridorBlock} {checkpointIndex}");

            lastCheckpointReached = checkpointIndex;
        }
        
    }
}
