/*
 * Gathers references to scene objects and settings in one pass so other code can read them from a
 * single struct. Load looks each object up by name or by type, mostly with null-conditional access
 * so that a missing object leaves its field null. Helper methods build the trigger dictionary
 * keyed by id, the NPC list and the settings values with their own fallbacks.
 */
using System.Collections.Generic;
using Assets.Game.Scenario.Scripts;
using EZObjectPools;
using Game.Combat.Configuration;
using Game.Player;
using Game.Scripts;
using Game.Scripts.Camera;
using Game.Scripts.Camera.FreeCameraLimits;
using Game.Scripts.PathFinding;
using NonPlayableCharacters;
using UnityEngine;
using Game.Vehicles;
using ScrapRiders.GameGUI.Inventory;
using UnityEngine.Serialization;

namespace Selectors
{
    public struct Cache
    {
        public Transform npcTr;
        public IEnumerable<NpcFSM> allNpcsInGroup;
        public Transform interactionElementsTr;
        public GameDirectorMachine gameDirector;
        public PlayerStatesMachine player;
        public CameraStatesManager cameraStatesManager;
        public InventoryElementsUI inventoryElementsUi;
        public ChoiceElementsUI choiceElementsUI;
        public ConversationElementsUI conversationElementsUI;
        public InteractionElementsUI interactionElementsUI;
        public BikeMapElementsUI bikeMapElementsUI;
        public Dictionary<string, CauseAndEffect> causeAndEffects;
        public CameraGroup cameraGroup;
        public Camera mainCamera;
        public Camera scenarioCamera;
        public IFreeCameraLimits freeCameraLimits;
        public ScenarioSettings.Values scenarioSettings;
        public CameraSettings cameraSettings;
        public AstarPath aStarPath;
        public NavigationGraph navigationGraph;
        /// <summary>
        /// Not stored by Load: each read runs GameObject.Find and yields null when the bike object
        /// is absent.
        /// </summary>
        public RastBike RastBike => GameObject.Find("InteractiveElement-RastBike")?.GetComponent<RastBike>();
        public EZObjectPool[] enemyPools;
        public CombatParameters combatParameters;
        public CustomInventoryBehaviours customInventoryBehaviours;

        /// <summary>
        /// Scene object names, or slash-separated hierarchy paths, passed to GameObject.Find.
        /// </summary>
        private static class Paths
        {
            public const string GAME_DIRECTOR = "GameDirector";
            public const string NPC_GROUP = "NpcGroup";
            public const string TRIGGERS = "Triggers";
            public const string CAMERA_STATES_MANAGER = "CameraGroup/CameraStatesManager";
            public const string INVENTORY = "Inventory";
            public const string CONVERSATION_ELEMENTS_UI = "ConversationElementsUI";
            public const string INTERACTION_UI = "InteractionUI";
            public const string BIKEMAP_UI = "BikeMap";
            public const string INTERACTIVE_ELEMENTS_GROUP = "InteractiveElementsGroup";
            public const string CHOICE_ELEMENTS_UI = "ChoiceElementsUI";
            public const string FREE_CAMERA_LIMITS = "Scenario/FreeCameraLimits";
            public const string INTERACION_ELEMENT_BIKE = "InteractiveElement-RastBike";
            public const string ENEMY_POOLS = "EnemyPools";
            public const string CombatParameters = "CombatParameters";
            public const string CustomInventoryBehaviours = "CustomInventoryBehaviours";
        }

        /// <summary>
        /// Shared by every Cache and returned without copying, so each Load clears and refills them
        /// and an earlier Cache sees the latest contents.
        /// </summary>
        private static readonly Dictionary<string, CauseAndEffect> _causeAndEffects = new Dictionary<string, CauseAndEffect>();
        private static readonly List<NpcFSM> _npcs = new List<NpcFSM>();

        public static Cache Load()
        {
            var npcTr = GameObject.Find(Paths.NPC_GROUP)?.transform;
            var interactionTr = GameObject.Find(Paths.INTERACTIVE_ELEMENTS_GROUP)?.transform;
            var gameDirector = GameObject.Find(Paths.GAME_DIRECTOR)?.GetComponent<GameDirectorMachine>();
            // GameObject.Find and FindObjectOfType both skip inactive objects, so a container
            // disabled at load time leaves its field null.
            var player = Object.FindObjectOfType<PlayerStatesMachine>();
            var cameraStatesmanager = GameObject.Find(Paths.CAMERA_STATES_MANAGER)?.GetComponent<CameraStatesManager>();
            var inventoryUI = GameObject.Find(Paths.INVENTORY)?.GetComponentInChildren<InventoryElementsUI>();
            // Passing true lets GetComponentInChildren return the choice UI even when it sits on
            // an inactive child.
            var choiceElementsUI =
                GameObject.Find(Paths.CHOICE_ELEMENTS_UI)?.GetComponentInChildren<ChoiceElementsUI>(true);
            var conversationElementsUI =
                GameObject.Find(Paths.CONVERSATION_ELEMENTS_UI)?.GetComponent<ConversationElementsUI>();
            var interactionElementsUI = GameObject.Find(Paths.INTERACTION_UI)?.GetComponentInChildren<InteractionElementsUI>();
            var bikeMapElementsUI = GameObject.Find(Paths.BIKEMAP_UI)?.GetComponentInChildren<BikeMapElementsUI>();;
            var cameraGroup = Object.FindObjectOfType<CameraGroup>();
            var mainCamera = Camera.main;
            // The scenario camera is looked up as a child named ScenarioCamera under the main
            // camera.
            var scenarioCamera = mainCamera.transform.Find("ScenarioCamera").GetComponent<Camera>();
            var freeCameraLimits = CachedFreeCameraLimitBounds();
            var scenarioGrid = CachedScenarioSettings();
            var cameraSettings = CachedCameraSettings();
            var aStarPath = Object.FindObjectOfType<AstarPath>();
            var navigationGraph = Object.FindObjectOfType<NavigationGraph>();
            // Collects the active EZObjectPool components under EnemyPools, including one on that
            // object itself.
            var enemyPools = GameObject.Find(Paths.ENEMY_POOLS)?.GetComponentsInChildren<EZObjectPool>();
            var combatParameters = GameObject.Find(Paths.CombatParameters)?.GetComponent<CombatParametersMB>().combatParameters;
            var customInventoryBehaviours = GameObject.Find(Paths.CustomInventoryBehaviours)?.GetComponent<CustomInventoryBehaviours>();

            return new Cache
            {
                npcTr = npcTr,
                allNpcsInGroup = CachedAllNpcsInGroup(npcTr),
                interactionElementsTr = interactionTr,
                gameDirector = gameDirector,
                causeAndEffects = CachedTriggers(),
                player = player,
                cameraStatesManager = cameraStatesmanager,
                inventoryElementsUi = inventoryUI,
                choiceElementsUI = choiceElementsUI,
                conversationElementsUI = conversationElementsUI,
                interactionElementsUI = interactionElementsUI,
                bikeMapElementsUI = bikeMapElementsUI,
                cameraGroup = cameraGroup,
                mainCamera = mainCamera,
                scenarioCamera = scenarioCamera,
                freeCameraLimits = freeCameraLimits,
                scenarioSettings = scenarioGrid,
                cameraSettings = cameraSettings,
                aStarPath = aStarPath,
                navigationGraph = navigationGraph,
                enemyPools = enemyPools,
                combatParameters = combatParameters,
                customInventoryBehaviours = customInventoryBehaviours
            };
        }

        private static Dictionary<string, CauseAndEffect> CachedTriggers()
        {
            // Clearing the shared dictionary first keeps ids from a previous scene from surviving
            // a reload.
            _causeAndEffects.Clear();
            var triggersGo = GameObject.Find(Paths.TRIGGERS);
            // Without a Triggers object the cleared, empty dictionary is returned.
            if (!triggersGo)
                return _causeAndEffects;

            var triggersTr = triggersGo.transform;
            for (int i = triggersTr.transform.childCount - 1; i >= 0; i--)
            {
                // Includes components on inactive objects, so triggers that start disabled can
                // still be looked up and enabled later.
                var causeAndEffectMBs = triggersTr.GetChild(i).GetComponentsInChildren<CauseAndEffect>(true);
                for (int j = causeAndEffectMBs.Length - 1; j >= 0; j--)
                {
                    var causeAndEffect = causeAndEffectMBs[j];
                    // Plain assignment means duplicate ids do not throw; since both loops run
                    // backwards, the lowest-index match wins. If children 0 and 2 both hold id
                    // door, child 2 is stored first and child 0 then replaces it.
                    _causeAndEffects[causeAndEffect.id] = causeAndEffect;
                }
            }

            return _causeAndEffects;
        }

        private static IEnumerable<NpcFSM> CachedAllNpcsInGroup(Transform group)
        {
            // Returns null rather than an empty list when the group is missing, so allNpcsInGroup
            // can be null.
            if (!group)
                return null;

            _npcs.Clear();
            for (int i = group.childCount - 1; i >= 0; i--)
            {
                // Takes the first NpcFSM in each direct child's hierarchy, inactive ones included,
                // giving at most one NPC per child in reverse child order.
                var npcFsm = group.GetChild(i).GetComponentInChildren<NpcFSM>(true);
                if (npcFsm)
                    _npcs.Add(npcFsm);
            }

            return _npcs;
        }

        private static IFreeCameraLimits CachedFreeCameraLimitBounds()
        {
            var goFreeCameraLimits = GameObject.Find(Paths.FREE_CAMERA_LIMITS);
            // GetComponent with an interface type returns any component implementing
            // IFreeCameraLimits.
            if (goFreeCameraLimits)
                return goFreeCameraLimits.GetComponent<IFreeCameraLimits>();
            return null;
        }

        private static ScenarioSettings.Values CachedScenarioSettings()
        {
            var scenarioSettings = Object.FindObjectOfType<ScenarioSettings>();
            // Falls back to the static defaults when the scene has no ScenarioSettings.
            if (!scenarioSettings)
                return ScenarioSettings.defaultValues;
            return scenarioSettings.values;
        }

        private static CameraSettings CachedCameraSettings()
        {
            // Unlike the other helpers there is no fallback; the result may be null.
            return Object.FindObjectOfType<CameraSettings>();
        }
    }
}
