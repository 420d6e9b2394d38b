/*
 * Runs the scene start-up sequence when the game director enters this state. It refreshes the
 * SelectorsManager lookups, writes the current status to file, and initializes the player, camera
 * and active NPC state machines. It then places the player at the spawn point named by the latest
 * scene change request and hands the director to exploration. Story, localization, pause and input
 * services are initialized only after that, and onInitialized is raised last. SelectorsManager is
 * refreshed first because the player, camera, NPC and spawner lookups below all read from it.
 */
using System.Linq;
using ElreZo.StateMachine;
using UnityEngine;
using UnityEngine.Events;
using Game.Initialization;

namespace Game.Scripts.GameDirector
{
    public class InitState : State
    {
        /// <summary>
        /// Raised only after every other step in PerformEnter has finished.
        /// </summary>
        public UnityEvent onInitialized;
        /// <summary>
        /// When false, SetPlayerStartPosition returns at once and the player keeps its current
        /// position.
        /// </summary>
        public bool playerInScene = true;

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);

            SetupSelectors();
            SaveLoadManager.SaveCurrentStatusToFile();
            // The player reference is kept so SetPlayerStartPosition moves the same instance that
            // was just initialized.
            Game.Player.PlayerStatesMachine player = InitPlayer();
            InitializeSceneStateMachines();

            SetPlayerStartPosition(player);
            // The director switches to exploration before the input service is re-enabled further
            // down.
            StartExplorationGameMode();

            StoryStepManager.instance.UpdateStoryObjects();

            LocalizationManager.Init();
            GamePadStringManager.Init();

            StoryNodesEventManager.Init();

            Entities.Services.Time.PauseBehaviour.Load();

            Services.Input.InputService.Enable();

            StoryNodesVariablesFunctions.InitStoryNodes();

            onInitialized?.Invoke();
        }

        private static void SetupSelectors()
        {
            SelectorsManager.UpdateInfo();
        }

        private static Game.Player.PlayerStatesMachine InitPlayer()
        {
            Game.Player.PlayerStatesMachine player = SelectorsManager.Player;
            player.InitFunction();
            return player;
        }

        private static void InitializeSceneStateMachines()
        {
            SelectorsManager.CameraStatesManager.ForceInitialization();
            // Only NPCs whose GameObject is active in the hierarchy are forced to initialize;
            // inactive ones are skipped.
            foreach (global::NonPlayableCharacters.NpcFSM npcFSM in SelectorsManager.GetAllNpcInScene
                .Where(npcFSM => npcFSM.gameObject.activeInHierarchy))
            {
                npcFSM.ForceInitialization();
            }
        }

        /// <summary>
        /// Returns early, leaving the player where it is, in any of these cases: playerInScene is
        /// false, the request has no destination point, no spawner matches the id, or the spawner
        /// has no EffectChangeScene.
        /// </summary>
        private void SetPlayerStartPosition(Game.Player.PlayerStatesMachine playerFsm)
        {
            if (!playerInScene) return;

            // The direct cast requires the parent to be a GameDirectorMachine; any other parent
            // makes this throw InvalidCastException.
            Game.Scene.ISceneChangeRequest changeSceneRequest = ((GameDirectorMachine)_parent).latestSceneChangeRequest;
            if (!changeSceneRequest.HasDestinationPoint)
            {
                return;
            }

            CauseAndEffect causeAndEffect =
                SelectorsManager.GetCauseAndEffectSpawnerBySpawnId(changeSceneRequest.destinationPointId);

            if (!causeAndEffect)
            {
                return;
            }

            EffectChangeScene effectChangeScene = causeAndEffect.GetComponent<EffectChangeScene>();
            if (!effectChangeScene)
            {
                return;
            }

            Transform userTransform = playerFsm.Character.transform;
            userTransform.position = effectChangeScene.GetPositionToSpawn().position;
            // lookRight true gives direction 1 and false gives -1.
            Game.Combat.Facing.ToDirection(userTransform, (effectChangeScene.lookRight) ? 1 : -1);
        }

        private void StartExplorationGameMode()
        {
            (_parent as GameDirectorMachine).GoToExplorationState();
        }
    }
}
