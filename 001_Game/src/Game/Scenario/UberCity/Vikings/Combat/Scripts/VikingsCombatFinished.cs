/*
 * Ends the Vikings combat: it sits beside a CombatCorridorFlow and receives its block callbacks.
 * On start it plays the combat music and passes a restore delegate to a static CheckpointHandler.
 * The delegate rebuilds the scene layout when play resumes at beforeTavernBlock. Block changes are
 * forwarded to the handler, and on finish the tavern scene loads exactly once. Because the handler
 * is static, checkpoint progress outlives this component until ResetCheckpointStatus is called.
 */
using Game.Combat.Common.Scripts.CombatCorridorFlow;
using Game.Combat.Common.Scripts.CombatCorridorFlow.Checkpoints;
using Game.Player;
using Game.Scene;
using Services.Audio;
using UnityEngine;
using TransitionType = Game.Scene.Management.TransitionType;

namespace Game.Scenario.UberCity.Vikings.Combat.Scripts
{
    public class VikingsCombatFinished : MonoBehaviour, ICorridorBlockCallback
    {
        public Transform landingPlatformTr;
        public CorridorBlock beforeTavernBlock;

        private bool _triggered;
        /// <summary>
        /// This single instance is shared by every instance and survives scene loads.
        /// </summary>
        private static readonly CheckpointHandler _checkpointHandler = new CheckpointHandler();

        private CombatCorridorFlow _combatCorridorFlow;

        private void Awake()
        {
            _combatCorridorFlow = GetComponent<CombatCorridorFlow>();
        }

        public static void ResetCheckpointStatus()
        {
            _checkpointHandler.Reset();
        }

        public void OnStarted()
        {
            AudioService.PlaySound("MUS_Ch4_Vikings_Combat");

            _checkpointHandler.OnGameStarted(_combatCorridorFlow,
                delegate ()
                {
                    // The delegate acts only when the current block is beforeTavernBlock. It then
                    // re-enables camera-bound updates on the previous block and shifts Scenario
                    // left by 1.8 times that block's width; a width of 20 moves it by 36. Finally
                    // it puts the landing platform sprite back on the Default sorting layer.
                    if (_combatCorridorFlow.CurrentBlock != beforeTavernBlock)
                    {
                        return;
                    }

                    var lastBlock = _combatCorridorFlow.CurrentBlock.previous;
                    var scenario = GameObject.Find("Scenario").transform;
                    lastBlock.NeedsToUpdateCameraBounds = true;
                    var pos = scenario.localPosition;
                    pos.x -= lastBlock.Size.x * 1.8f;
                    scenario.localPosition = pos;
                    landingPlatformTr.Find("Sprite").GetComponent<SpriteRenderer>().sortingLayerName = "Default";
                }
                
                );
        }

        public void OnFinished()
        {
            // The flag keeps a repeated finish callback from starting a second scene load.
            if (_triggered)
            {
                return;
            }

            _triggered = true;
            Scene.Management.Load("UberCityTabern", default(ChangeSceneParameters), string.Empty, TransitionType.FadeBlur);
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
    }
}
