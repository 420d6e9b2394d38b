using Game.Combat.Common.Scripts.CombatCorridorFlow;
using Game.GUIComponents.Menus.OptionsMenu;
using Game.NonPlayableCharacters.Scripts.Combat.States;
using Game.NonPlayableCharacters.Spawning;
using Game.States.VrCombat;
using Game.VrCombat;
using Game.VrCombat.Components;
using Game.VrCombat.Scripts.Components;
using Game.VrCombat.States;
using Game.VrCombat.States.FightingStates;
using Start.Prefabs;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Start.Scenes.Logo;

namespace Start.Scenes
{
    /// <summary>
    /// The VR training arena: its own root (no director), player, pools (bullies that run in) and HUD,
    /// and the VrCombat machine with its states: selecting one of the four arenas (each unlocked
    /// by a step of the "main" story line), showing and hiding its background, preparing, the
    /// fight (fighting its waves, paused), each wave done and the game finished. Each arena's
    /// "EnemySet" holds its waves of enemy definitions.
    /// </summary>
    public static class VrCombat
    {
        /// <summary>The arenas: name and the "main" story step that unlocks it, and its waves' sizes.</summary>
        static readonly (string name, int step, int[] waves)[] arenas =
        {
            ("Desert", 0, new[] { 1, 1 }), ("ShimaiSisters", 0, new[] { 2 }), ("Airs", 3, new[] { 2 }), ("Vikings", 6, new[] { 3 }),
        };

        public static void Register()
        {
            EngineLoop.AddScene("VrCombat", () => Build());
        }

        public static Game.VrCombat.VrCombat Build()
        {
            Root();
            Rast.Build(Vector3.zero);
            Arena.Floor(-20f, 20f, -6f, 6f);
            var bully = Bully.Prefab();
            // Hiding an arena hides the bullets left on its floor.
            Child(CombatPools.Build(bully), "PickableBullets");
            var lifeBar = CombatHud.Build();
            var pool = GameObject.Find("EnemyPools").transform.Find("BW_Bully").GetComponent<EZObjectPools.EZObjectPool>();

            var go = new GameObject("VrCombat");
            go.SetActive(false);
            var states = Child(go, "States");
            var selecting = Child(states, Game.VrCombat.VrCombat.States.SELECTING_SCENE).AddComponent<SelectingScene>();
            Child(selecting.gameObject, "PlayerInitialPos").transform.position = new Vector3(-4f, 0f);
            selecting.canvas = Child(selecting.gameObject, "Canvas").AddComponent<Canvas>();
            selecting.notKnownSceneSprite = Resources.Load<Sprite>("VrCombat/NotKnownScene");
            var bg = Child(go, "BgContainers");
            selecting.bgContainers = bg.transform;
            RastFighting.Renderer(Child(bg, "VrBackground"));
            var backgrounds = Child(bg, "Backgrounds");
            var miniatures = Child(selecting.canvas.gameObject, "Miniatures");
            foreach (var (name, step, waves) in arenas)
            {
                var arena = Child(backgrounds, name);
                RastFighting.Renderer(Child(arena, "Background"));
                var set = Child(arena, "EnemySet");
                for (int w = 0; w < waves.Length; w++)
                {
                    var wave = Child(set, "Wave" + (w + 1));
                    wave.AddComponent<EnemySequence>().maxConcurrentEnemies = 2;
                    for (int e = 0; e < waves[w]; e++) Child(wave, "Enemy" + (e + 1)).AddComponent<EnemyDefinition>().pool = pool;
                }
                set.AddComponent<EnemySet>();
                var miniature = Child(miniatures, name);
                Child(miniature, "Scene").AddComponent<Image>().sprite = Resources.Load<Sprite>("VrCombat/" + name);
                Child(miniature, "CompletedTick");
                miniature.AddComponent<Miniature>().storyLineToUnblock = new Miniature.StoryLineToUnblock { storyLine = "main", stepValue = step };
            }

            Child(states, Game.VrCombat.VrCombat.States.SHOWING_BACKGROUND).AddComponent<ShowingTheBackground>().mode = ShowingTheBackground.Mode.Show;
            Child(states, Game.VrCombat.VrCombat.States.HIDING_BACKGROUND).AddComponent<ShowingTheBackground>().mode = ShowingTheBackground.Mode.Hide;
            var preparing = Child(states, Game.VrCombat.VrCombat.States.PREPARING).AddComponent<Preparing>();
            preparing.canvas = Label(preparing.gameObject);
            preparing.desertSceneTr = backgrounds.transform.Find("Desert");
            preparing.shimaiSceneTr = backgrounds.transform.Find("ShimaiSisters");
            preparing.airsSceneTr = backgrounds.transform.Find("Airs");
            preparing.vikingsSceneTr = backgrounds.transform.Find("Vikings");

            var fight = Child(states, Game.VrCombat.VrCombat.States.FIGHTING);
            Gameplay.Nested<Fight>(fight);
            var inFight = Child(fight, "States");
            var fighting = Child(inFight, "Fighting").AddComponent<Fighting>();
            var points = Child(fighting.gameObject, "SpawnPoints");
            Child(points, "Left").transform.position = new Vector3(-12f, 0f);
            fighting.spawnPoints = points.transform;
            var paused = Child(inFight, "Paused").AddComponent<Paused>();
            paused._pauseMenu = Child(paused.gameObject, "PauseMenu");
            paused.optionsMenu = Menu(paused._pauseMenu, "Resume", "SelectScene", "Exit");

            Child(states, Game.VrCombat.VrCombat.States.WAVE_DONE).AddComponent<WaveDone>().canvas = Label(states.transform.Find("WaveDone").gameObject);
            var finished = Child(states, Game.VrCombat.VrCombat.States.GAME_FINISHED).AddComponent<GameFinished>();
            finished.canvas = Label(finished.gameObject);
            var bar = Child(finished.canvas.gameObject, "Bar");
            var delimiters = Child(bar, "Delimiters").AddComponent<RectTransform>();
            delimiters.sizeDelta = new Vector2(300f, 20f);
            for (int i = 0; i < 4; i++) Child(delimiters.gameObject, "Delimiter" + i);
            Child(bar, "Fill").AddComponent<Image>().material = new Material(Shader.Find("Sprites/Default"));
            Menu(Child(finished.canvas.gameObject, "Menu"), "Retry", "Exit");

            var machine = go.AddComponent<Game.VrCombat.VrCombat>();
            machine.scenesTr = backgrounds.transform;
            machine.playerLifeBar = lifeBar;
            go.SetActive(true);
            return machine;
        }

        /// <summary>
        /// What the arena's machine and its fighters use of the gameplay root, with no director:
        /// the machine wakes the player, loads the profile and the story objects, puts Rast in
        /// and out of combat and pauses its fight itself (P), so neither the director's pause menu
        /// nor its game over comes up beside its own. The localization loader (the HUD's combo
        /// strings), the story step manager, the NPC group (the selectors' NPC lookups), the
        /// inventory's UI (the player's explore states), the notifications (the achievement's),
        /// the cameras, the development tools (Ctrl+Q) and the pathfinding object.
        /// </summary>
        static void Root()
        {
            GameLog.Follow();
            new GameObject("LocalizationLoader").AddComponent<LocalizationLoader>().filesToLoad = new string[0];
            new GameObject("StoryStepManager").AddComponent<StoryStepManager>().storyObjects = new StoryObject[0];
            new GameObject("NpcGroup");
            InventoryUI.Build();
            Notifications.Build();
            Gameplay.Cameras();
            DevelopmentTools.Build();
            Gameplay.Pathfinding();
        }

        /// <summary>A canvas with one label.</summary>
        static Canvas Label(GameObject parent)
        {
            var canvas = Child(parent, "Canvas").AddComponent<Canvas>();
            Child(canvas.gameObject, "Label").AddComponent<TextMeshProUGUI>();
            return canvas;
        }

        /// <summary>An options menu: its "Selector" and its labelled "Options".</summary>
        static OptionsMenu Menu(GameObject go, params string[] options)
        {
            Child(go, "Selector").AddComponent<RectTransform>();
            var list = Child(go, "Options");
            foreach (var option in options)
            {
                var label = Child(list, option);
                label.AddComponent<RectTransform>();
                label.AddComponent<TextMeshProUGUI>().text = option;
            }
            return go.AddComponent<OptionsMenu>();
        }
    }
}
