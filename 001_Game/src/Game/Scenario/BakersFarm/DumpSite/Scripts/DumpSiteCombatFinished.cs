/*
 * Corridor-flow callback for the dump site combat. On start it plays the scrapyard music, hides
 * the opening cinematic actors when a checkpoint was already reached, and hands the flow to a
 * shared checkpoint handler. On finish it enables the cause-effect object once. Because the
 * checkpoint handler is static, its progress outlives this component and scene reloads until
 * ResetCheckpointStatus is called. Block changes go to the same handler, and ReachedACheckpoint
 * and ReachedCheckpointIndex read its state back.
 */
using Game.Combat.Common.Scripts.CombatCorridorFlow;
using Game.Combat.Common.Scripts.CombatCorridorFlow.Checkpoints;
using UnityEngine;

namespace Game.Scenario.BakersFarm.DumpSite.Scripts
{
    public class DumpSiteCombatFinished : MonoBehaviour, ICorridorBlockCallback
    {
        public GameObject causeEffectToEnable;
        public SimpleCombatBlockListener simpleCombatBlockListener;
        public GemeliersBlockListener gemeliersBlockListener;

        public GameObject jackGameObject;
        public GameObject tommyGameObject;

        public CorridorBlock firstCombatCorridorBlock;
        public CorridorBlock bossCombatCorridorBlock;
                
        private static readonly CheckpointHandler _checkpointHandler = new CheckpointHandler();
        private CombatCorridorFlow _combatCorridorFlow;
        
        private bool once = false;
        
        /// <summary>
        /// Clears the shared checkpoint progress that every instance and later scene load would
        /// otherwise see.
        /// </summary>
        public static void ResetCheckpointStatus()
        {
            _checkpointHandler.Reset();
        }
        
        
        private void Awake()
        {
            _combatCorridorFlow = GetComponent<CombatCorridorFlow>();
        }

        public void OnStarted()
        {
            // Fetched again here in case OnStarted runs before Awake has cached the flow.
            if (_combatCorridorFlow == null)
                _combatCorridorFlow = GetComponent<CombatCorridorFlow>();
            
            Services.Audio.AudioService.PlaySound("MUS_Dump_scrapyard", null);
                       
            // Read before OnGameStarted receives the flow, so it reflects the handler's state from
            // before this start.
            if (_checkpointHandler.ReachedACheckpoint)
                DisableStartSceneInGameCinematicElements();
            
            _checkpointHandler.OnGameStarted(_combatCorridorFlow);
        }

        public void OnFinished()
        {
            if (causeEffectToEnable == false) return;
            // The once flag makes every OnFinished after the first activation a no-op.
            if (once) return;

            causeEffectToEnable.SetActive(true);
            once = true;
        }

        public void OnCurrentBlockChanged(CorridorBlock corridorBlock)
        {            
            _checkpointHandler.OnCurrentBlockChanged(_combatCorridorFlow, corridorBlock);
        }

        public void OnBlockReached(CorridorBlock corridorBlock)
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

        /// <summary>
        /// Called only when a checkpoint was reached, so a resumed run starts without Jack, Tommy
        /// or Tommy's combat NPC from the opening setup.
        /// </summary>
        private void DisableStartSceneInGameCinematicElements()
        {
            jackGameObject.SetActive(false);
            tommyGameObject.SetActive(false);

            simpleCombatBlockListener.DisableTommyCombatNpc();
        }
    }
}
