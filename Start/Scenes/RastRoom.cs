using System.Linq;
using Game.CauseEffect;
using Type = System.Type;
using Start.Prefabs;
using StoryNodesTool;
using Start.Prefabs.Terminal;
using UnityEngine;
using static Start.Scenes.Logo;

namespace Start.Scenes
{
    /// <summary>
    /// Rast's room, where New Game begins: the gameplay root, the player, and the room's
    /// interactive elements and cause and effects.
    /// </summary>
    public static class RastRoom
    {
        public static void Register()
        {
            EngineLoop.AddScene("RastRoom", () =>
            {
                Gameplay.Root();
                Rast.Build(Vector3.zero);
                CameraStoryAndDoor();
                Interactions();
                Items();
                Terminals();
            });
        }

        /// <summary>
        /// The room's camera and story: a camera sensor at x 3 (the camera moves to x 0 or 6 by the
        /// side the player leaves it on), the window (x -5) that holds the camera at a fixed view,
        /// the rug (y -3) where it follows the player, and back to the sensors outside both; the
        /// desk (y 3) that sets the story step "main" to 1, which swaps the letter for the open
        /// letter and, read by a sensor, saves the game; the door to the hall at x 8.
        /// </summary>
        static void CameraStoryAndDoor()
        {
            var scenario = new GameObject("Scenario");
            var sensor = Child(scenario, "CameraSensor");
            sensor.transform.position = new Vector3(3f, 0f);
            var box = sensor.AddComponent<BoxCollider2D>();
            box.isTrigger = true;
            box.size = new Vector2(1f, 10f);
            var positioner = sensor.AddComponent<CameraPositionerSensor>();
            positioner.leftPos = Point(scenario, "CameraLeft", 0f, 0f);
            positioner.rightPos = Point(scenario, "CameraRight", 6f, 0f);

            var window = Zones.Area("WindowArea", new Vector2(-5f, 0f), new Vector2(2f, 4f));
            var fixedView = Zones.Effect<EffectCameraToFixedPosition>(Zones.Cause("WindowView", window));
            fixedView.positionCamera = Point(scenario, "WindowView", -6f, 2f);
            fixedView.zoomValue = 6;
            var rug = Zones.Area("RugArea", new Vector2(0f, -3f), new Vector2(4f, 1.5f));
            var follow = Zones.Effect<EffectFsmChangeState>(Zones.Cause("RugFollow", rug));
            follow.fsm = Object.FindObjectOfType<CameraStatesManager>();
            follow.state = CameraStatesManager.FOLLOWING_CHARACTER_STATE;
            var back = Zones.Cause("BackToSensors", window, rug);
            back.sensorType = CauseAndEffect.typeSensors.OR;
            back.inverse = true;
            Zones.Effect<EffectCameraDependingOnSensor>(back);

            var step = Zones.Effect<EffectSetStoryStep>(Zones.Cause("ReadLetter", Zones.Area("DeskArea", new Vector2(0f, 3f), new Vector2(2f, 1f))));
            step.storyLine = "main";
            step.step = 1;
            var letterRead = Child(GameObject.Find("Triggers"), "LetterRead").AddComponent<SensorStoryStep>();
            letterRead.sensorStoryMode = SensorStoryStep.StoryStepMode.moreThan;
            letterRead.line_step = "main_0";
            Zones.Effect<EffectSaveGameStatus>(Zones.Cause("SaveAfterLetter", letterRead));
            var manager = Object.FindObjectOfType<StoryStepManager>();
            manager.storyObjects = manager.storyObjects.Append(Prop(scenario, "Letter", 0, 0)).Append(Prop(scenario, "OpenLetter", 1, 9)).ToArray();

            Zones.Door(Hall.Door, Hall.Name, new Vector2(8f, 0f), new Vector2(6f, 0f), false);
        }

        static Transform Point(GameObject parent, string name, float x, float y)
        {
            var point = Child(parent, name).transform;
            point.position = new Vector3(x, y);
            return point;
        }

        /// <summary>A sprite on the desk, sorted by its height, shown while the story line "main" is between min and max.</summary>
        static StoryObject Prop(GameObject parent, string name, int min, int max)
        {
            var prop = Point(parent, name, 0f, 3.5f).gameObject;
            prop.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Scenario/" + name);
            prop.AddComponent<ZIndexSingle>();
            return new StoryObject { myObject = prop, storyLine = "main", minValue = min, maxValue = max };
        }

        /// <summary>
        /// The room's items: walking onto the tools at x 3 picks up the screwdriver and the empty
        /// flashlight, once a game (the pickup sets the story step "tools" to 1, and a negated
        /// sensor of that step, which holds until the step is set, holds it off on later visits),
        /// and shows the exploration tutorial's texts; the screwdriver used on the locker at
        /// (-2.5, 1.5) opens it (the screwdriver goes, a battery comes); once the flashlight is
        /// made, the game saves.
        /// </summary>
        static void Items()
        {
            var notTaken = Child(GameObject.Find("Triggers"), "ToolsNotTaken").AddComponent<SensorStoryStep>();
            notTaken.sensorStoryMode = SensorStoryStep.StoryStepMode.moreThan;
            notTaken.line_step = "tools_0";
            notTaken.isNegated = true;
            notTaken.detected = true;
            var tools = Zones.Cause("PickUpTools", Zones.Area("ToolsArea", new Vector2(3f, 0f), Vector2.one), notTaken);
            tools.autoDisableAfterEffect = true;
            Add(tools, "Screwdriver");
            Add(tools, "EmptyFlashlight");
            var tutorial = Zones.Effect<EffectSetGameObjectActive>(tools);
            tutorial.gameobjects = new[] { TutorialTexts() };
            tutorial.setActive = true;
            var taken = Zones.Effect<EffectSetStoryStep>(tools);
            taken.storyLine = "tools";
            taken.step = 1;

            var locker = CauseEffect("RastRoom_OpenLocker", typeof(EffectRemoveObjectFromInventory), typeof(EffectAddObjectToInventory));
            var screwdriver = locker.GetComponent<EffectRemoveObjectFromInventory>();
            screwdriver.object_id = "Screwdriver";
            screwdriver.amount = 1;
            var battery = locker.GetComponent<EffectAddObjectToInventory>();
            battery.object_id = "Battery";
            battery.amount = 1;
            var open = new InvetoryObjectToUse { name = "Screwdriver", causeAndEffect = locker.GetComponent<CauseAndEffect>() };
            InteractionUI.Element("RastRoom_Locker", new Vector3(-2.5f, 1.5f), Vector2.one).objectsToUseHere = new[] { open };

            var made = Child(GameObject.Find("Triggers"), "FlashlightInHand").AddComponent<SensorAvailabilityInCurrentInventory>();
            made.item = "Flashlight";
            made.amount = 1;
            var save = Zones.Cause("FlashlightMade", made);
            save.autoDisableAfterEffect = true;
            Zones.Effect<EffectSaveGameStatus>(save);
        }

        /// <summary>
        /// The exploration tutorial's four labels (move, open the inventory, combine, use) and the
        /// inventory button, hidden until the tools are picked up and filled as they show.
        /// </summary>
        static GameObject TutorialTexts()
        {
            var canvas = new GameObject("TutorialTexts");
            canvas.SetActive(false);
            canvas.AddComponent<Canvas>();
            var texts = canvas.AddComponent<RastRoomTutorialTexts>();
            texts.tutorialText1 = Child(canvas, "Move").AddComponent<TMPro.TextMeshProUGUI>();
            texts.tutorialText2 = Child(canvas, "OpenInventory").AddComponent<TMPro.TextMeshProUGUI>();
            texts.tutorialText3 = Child(canvas, "Combine").AddComponent<TMPro.TextMeshProUGUI>();
            texts.tutorialText4 = Child(canvas, "UseItem").AddComponent<TMPro.TextMeshProUGUI>();
            texts.invButton = Child(canvas, "InventoryButton");
            return canvas;
        }

        static void Add(CauseAndEffect cause, string item)
        {
            var add = Zones.Effect<EffectAddObjectToInventory>(cause);
            add.object_id = item;
            add.amount = 1;
        }

        /// <summary>
        /// The room's story nodes (Resources/StoryNodes/RastRoom.json, imported as the editor does)
        /// and what the player looks at, touches and talks to, along y -2: the poster (look and
        /// touch), the closet (a direct action: its cause and effect comments that it is locked)
        /// and the mechanic (a conversation; lending the screwdriver saves the game).
        /// </summary>
        static void Interactions()
        {
            var storyNodes = GameObject.Find("StoryNodes").transform;
            var importer = storyNodes.GetComponent<StoryNodesImporter>();
            importer.jsonFiles = new[] { Resources.Load<TextAsset>("StoryNodes/RastRoom") };
            importer.Import();
            GameObject Node(string name) => storyNodes.Find("RastRoom_" + name).gameObject;

            var poster = InteractionUI.Element("RastRoom_Poster", new Vector3(-3f, -2f), new Vector2(1.5f, 1f));
            poster.lookAt = Node("poster_look");
            poster.interactWith = Node("poster_touch");

            var closet = InteractionUI.Element("RastRoom_Closet", new Vector3(2f, -2f), new Vector2(1f, 1f));
            closet.directAction = CauseEffect("RastRoom_ClosetLocked", typeof(EffectPlayerFreeMove), typeof(EffectLaunchComment));
            var comment = closet.directAction.GetComponent<EffectLaunchComment>();
            comment.commentPrefab = InteractionUI.Comment();
            comment.commentPosition = closet.transform.Find("UIParent");
            comment.commentText = "Locked. The key is long gone.";
            CauseEffect("RastRoom_SaveAfterTalk", typeof(EffectSaveGameStatus));

            ExploreNpc.Build("Mechanic", new Vector3(5.5f, -2.25f)).talkTo = Node("mechanic_start");
        }

        /// <summary>
        /// An inactive cause and effect under Triggers with no sensors: once enabled it runs the
        /// given effects, in order, at its next update, then disables itself.
        /// </summary>
        public static GameObject CauseEffect(string id, params System.Type[] effects)
        {
            var go = new GameObject(id);
            go.transform.SetParent(GameObject.Find("Triggers").transform, false);
            var causeEffect = go.AddComponent<CauseAndEffect>();
            causeEffect.id = id;
            causeEffect.mySensors = new Sensor[0];
            causeEffect.autoDisableAfterEffect = true;
            causeEffect.effects = effects.Select(type => (Effect)go.AddComponent(type)).ToArray();
            go.SetActive(false);
            return go;
        }

        /// <summary>
        /// The room's two terminals, below its middle: walking into the box at (3, -6.5) opens
        /// RastRoomTerminal, at (-3, -6.5) StorageTerminal (EffectOpenTerminal passes the content's
        /// name); back from the terminal, the player stands at the effect's spawner, 1.5 nearer the
        /// middle.
        /// </summary>
        static void Terminals()
        {
            var contents = TerminalContents.Index().contents;
            for (int i = 0; i < 2; i++)
            {
                float side = i == 0 ? 1f : -1f;
                var content = contents[i];
                var area = Zones.Area(content.name + "Area", new Vector2(3f * side, -6.5f), Vector2.one);
                var terminal = Zones.Effect<EffectOpenTerminal>(Zones.Cause(content.name, area));
                terminal.terminalContent = content;
                terminal.transitionId = content.name;
                terminal.lookRight = side < 0;
                terminal.positionToSpawn = Child(terminal.gameObject, "Spawn").transform;
                terminal.positionToSpawn.position = new Vector2(1.5f * side, -6.5f);
            }
        }
    }
}
