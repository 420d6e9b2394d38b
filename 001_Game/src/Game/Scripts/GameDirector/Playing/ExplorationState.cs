/*
 * Returns the game to free exploration. The player enters explore free-move with full health. The
 * camera goes to its sensor-driven state at position sensor 0, and the pathfinding graph is
 * rescanned. Each NPC that is non-null, active and alive is sent to its explore state.
 */
using Pathfinding;
using ElreZo.StateMachine;
using NonPlayableCharacters;

namespace Game.Scripts.GameDirector.Playing
{
    public class ExplorationState : State
    {
        private Game.Player.PlayerStatesMachine playerStatesMachine;

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            playerStatesMachine = SelectorsManager.Player;
            playerStatesMachine.SetExplorationMode();
            playerStatesMachine.GetComponentInChildren<PlayerExploreStatesManager>().GoToPlayerExploreFreeMove();
            playerStatesMachine.Character.RestoreAllHealthPoints();
            
            CameraStatesManager cameraStatesManager = SelectorsManager.CameraStatesManager;
            cameraStatesManager.GoToDependingOnSensorsState();
            cameraStatesManager.GetComponentInChildren<DependingOnSensorsState>().CameraToPositionSensors(0);
            AstarPath.active.Scan();

            foreach (NpcFSM npc in SelectorsManager.GetAllNpcInScene)
            {
                // Destroyed or null entries, inactive NPCs and NPCs whose parent GameCharacter is
                // dead are all skipped.
                if (npc == null || !npc.gameObject.activeInHierarchy || npc.GetComponentInParent<GameCharacter>().IsDead)
                    continue;
                npc.GoToExploreState();
            }
        }
    }
}
