using Game.GameDirector.States;
using Game.Scripts;
using Game.Scripts.Camera;
using Game.Scripts.GameDirector;
using Game.Scripts.GameDirector.Playing;
using Pathfinding;
using StoryNodesTool;
using UnityEngine;
using static Start.Scenes.Logo;

namespace Start.Prefabs
{
    /// <summary>
    /// The gameplay root that every gameplay scene holds: the "GameDirector" machine with its
    /// states, and beside it the objects Selectors/Cache.cs finds by name and type (NpcGroup,
    /// Triggers, InteractiveElementsGroup, CameraGroup/CameraStatesManager, the main camera with
    /// its ScenarioCamera), LocalizationLoader, StoryStepManager and the story nodes' manager.
    /// </summary>
    public static class Gameplay
    {
        /// <summary>Builds the root; the scene then places its player, elements and triggers under the groups.</summary>
        public static GameObject Root(params string[] localizationFiles)
        {
            GameLog.Follow();
            // The director comes first, so its InitState starts before the machines it initialises.
            var director = Director();
            new GameObject("LocalizationLoader").AddComponent<LocalizationLoader>().filesToLoad = localizationFiles;
            new GameObject("StoryStepManager").AddComponent<StoryStepManager>().storyObjects = new StoryObject[0];
            var storyNodes = new GameObject("StoryNodes");
            storyNodes.AddComponent<StoryNodesFunctions>();
            storyNodes.AddComponent<StoryNodesGameObjectCreator>();
            storyNodes.AddComponent<StoryNodesImporter>().jsonFiles = new TextAsset[0];
            storyNodes.AddComponent<StoryNodesExecutionManager>();
            storyNodes.AddComponent<StoryNodesVariables>();
            storyNodes.AddComponent<StoryNodesVariablesFunctions>();
            new GameObject("NpcGroup");
            new GameObject("Triggers");
            new GameObject("InteractiveElementsGroup");
            InventoryUI.Build();
            Notifications.Build();
            Cameras();
            InteractionUI.Build();
            Overlays.Build(director);
            Pathfinding();
            return director;
        }

        /// <summary>The pathfinding object with its grid graph.</summary>
        public static void Pathfinding()
        {
            var grid = (GridGraph)new GameObject("Pathfinding").AddComponent<AstarPath>().data.AddGraph(typeof(GridGraph));
            grid.SetDimensions(40, 20, 0.5f);
        }

        /// <summary>The director: InitState, the playing modes, and the paused, notification and game over states.</summary>
        static GameObject Director()
        {
            var director = new GameObject("GameDirector");
            director.AddComponent<SceneInitializer>().dependencies = new GameObject[0];
            var states = Child(director, "States");
            Child(states, GameDirectorMachine.States.INITIALIZE).AddComponent<InitState>();
            var playing = Child(states, GameDirectorMachine.States.PLAYING);
            Nested<PlayingStateMachine>(playing);
            var modes = Child(playing, "States");
            Child(modes, PlayingStateMachine.States.EXPLORATION).AddComponent<ExplorationState>();
            Child(modes, PlayingStateMachine.States.COMBAT).AddComponent<CombatState>();
            Child(modes, PlayingStateMachine.States.CINEMATIC).AddComponent<CinematicState>();
            Child(modes, PlayingStateMachine.States.INGAME_CINEMATIC).AddComponent<InGameCinematicState>();
            Child(modes, PlayingStateMachine.States.BIKEMAP).AddComponent<BikeMapState>();
            Child(modes, PlayingStateMachine.States.BIKEFIGHT).AddComponent<BikeFightState>();
            Child(states, GameDirectorMachine.States.PAUSED);
            Child(states, GameDirectorMachine.States.NOTIFICATION).AddComponent<NotificationState>();
            Child(states, GameDirectorMachine.States.GAME_OVER).AddComponent<GameOver>();
            director.AddComponent<GameDirectorMachine>();
            return director;
        }

        /// <summary>A machine that is a state of another: its parent initialises it.</summary>
        public static T Nested<T>(GameObject state) where T : ElreZo.StateMachine.StateMachineMB
        {
            var machine = state.AddComponent<T>();
            machine.isRootMachine = false;
            return machine;
        }

        /// <summary>The camera group: the main camera with its shaker and ScenarioCamera, the camera states and the camera's target.</summary>
        public static void Cameras()
        {
            var group = new GameObject("CameraGroup");
            var main = Child(group, "Main Camera");
            main.tag = "MainCamera";
            main.AddComponent<Camera>().orthographic = true;
            main.AddComponent<EZCameraShake.CameraShaker>();
            Child(main, "ScenarioCamera").AddComponent<Camera>().orthographic = true;
            group.AddComponent<CameraGroup>();
            var settings = new GameObject("CameraSettings").AddComponent<CameraSettings>();
            settings.camTarget = new GameObject("CameraTarget").transform;
            var manager = Child(group, "CameraStatesManager");
            var states = Child(manager, "States");
            Child(states, "DependingOnSensorsState").AddComponent<DependingOnSensorsState>();
            Child(states, CameraStatesManager.FOLLOWING_CHARACTER_STATE).AddComponent<FollowingGameCharacterState>();
            Child(states, "FixedPositionState").AddComponent<FixedPositionState>();
            Child(states, "IngameCinematicState").AddComponent<IngameCinematicState>();
            manager.AddComponent<CameraStatesManager>();
        }
    }
}
