using System.Collections.Generic;
using System.Linq;
using ElreZo.StateMachine;
using Game.Initialization;
using Game.Player;
using Game.Scripts.Camera;
using Outriders.Events;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Start
{
    /// <summary>
    /// Prints what the game does that it does not log itself, read from the game's own state
    /// after each frame: each scene loaded; the volumes, vsync and full screen as
    /// GamePropertiesInitializer reads them back, whenever they change; each state machine's
    /// current state when it changes; the game's events that the jobs raise; in exploration, where
    /// the director placed the player, where the camera settles, the story objects shown, what the
    /// exploration UI shows, the actions of each story action node run, what the player holds and
    /// the item the open inventory shows; the bike map's destinations and the bike fight's rider;
    /// the texts the terminal and the notifications show; the labyrinth's rooms entered, its map
    /// and the bars its doors and terminals fill; and each file the game saves under Saves/ when
    /// it changes.
    /// </summary>
    public class GameLog : MonoBehaviour
    {
        static string _lastEvent;
        static int _lastEventFrame;
        static readonly GameParameter[] volumes = { GameParameter.AUDIO_MASTER_VOLUME, GameParameter.AUDIO_MUSIC_VOLUME, GameParameter.AUDIO_SFX_VOLUME };
        /// <summary>The game's events that are printed when raised, with their data.</summary>
        public static readonly List<string> Events = new List<string>
        {
            "Story_Step_Updated", "Inventory_Opened", "Inventory_Closed", "Player_Pick_An_Item", "CameraPositionSensor",
            "Player_Dead", "Combat_Level_Finished", "NPC_DEAD", "BOSS_DEAD",
            "BIKER_NPC_HURT", "BIKER_NPC_DEAD", "Terminal:Loaded", "Terminal_News_Opened",
            "Player_Received_Hit", "Npc_Received_Hit", "Player_Hit_An_Enemy", "Special_Attack_Charge_Changed",
            "Special_Attack_Performed", "Player_Life_Recovered", "Player_Bullet_Picked", "Shot_Done", "Npc_Grab_Thrown",
            "NPC_DEAD_COMPLETED", "NPC_RESURRECTED",
        };

        string _settings;
        bool _listening;
        string _walk;
        string _bike;
        string _inventory;
        readonly Dictionary<StateMachineMB, string> _states = new Dictionary<StateMachineMB, string>();
        readonly Dictionary<GameCharacter, int> _lives = new Dictionary<GameCharacter, int>();
        readonly Dictionary<NonPlayableCharacters.Combat.NpcCombatFSM, Object> _slots = new Dictionary<NonPlayableCharacters.Combat.NpcCombatFSM, Object>();
        readonly Dictionary<Object, string> _dialogs = new Dictionary<Object, string>();
        string _hud, _hudLastFrame;
        int _hudSteadyFrames;
        Dictionary<TMPro.TMP_Text, string> _texts = new Dictionary<TMPro.TMP_Text, string>();
        readonly Dictionary<string, string> _saves = new Dictionary<string, string>();
        bool _saving;

        /// <summary>Adds the log to the scene being built, once: it survives scene loads.</summary>
        public static void Follow()
        {
            if (FindObjectOfType<GameLog>()) return;
            DontDestroyOnLoad(new GameObject("GameLog").AddComponent<GameLog>().gameObject);
        }

        void Awake()
        {
            SceneManager.sceneLoaded += Loaded;
            StoryNodesEventManager.StartListening("ExecutedActionNode", Actions);
        }

        void OnDestroy()
        {
            SceneManager.sceneLoaded -= Loaded;
            StoryNodesEventManager.StopListening("ExecutedActionNode", Actions);
        }

        void Loaded(Scene scene, LoadSceneMode mode)
        {
            System.Console.WriteLine("[Start] scene loaded: " + scene.name);
            _listening = false;
            _placed = false;
            _cameraState = null;
            _shown.Clear();
        }

        static void Raised(Outriders.Events.Event e)
        {
            string data = e.data == null ? "" : e.data is Object o ? " " + o.name : " " + JsonUtility.ToJson(e.data);
            if (e.data is GameCharacter character) data += " life " + character.GetCurrentLife();
            // An event raised again every frame (a finished corridor keeps finishing) is printed once.
            string line = "[Start] event " + e.key + (data == " {}" ? Describe(e.data) : data);
            bool repeated = line == _lastEvent && Time.frameCount - _lastEventFrame <= 1;
            _lastEvent = line;
            _lastEventFrame = Time.frameCount;
            if (!repeated) System.Console.WriteLine(line);
        }

        static string Hud()
        {
            var lifeBar = FindObjectOfType<GameGUI.Combat.PlayerLifeBar>();
            if (lifeBar == null) return null;
            var container = lifeBar.transform.Find("Canvas/Elements/Container");
            string Fill(string path) => container.Find(path).GetComponent<UnityEngine.UI.Image>().fillAmount.ToString("0.00");
            string hud = (container.gameObject.activeInHierarchy ? "life bar " + Fill("Life/Bar") : "life bar hidden") + ", special attack bar " + Fill("SpecialAttack/Segments/Fill")
                + ", bullets " + container.Find("Bullets/Text").GetComponent<TMPro.TMP_Text>().text;
            var counter = FindObjectOfType<Game.Combat.ComboCounter.ComboCounter>();
            if (counter == null) return hud;
            foreach (var label in new[] { "Text", "Break", "Summary/Level", "Summary/Damage" })
            {
                var text = counter.transform.Find("Canvas/Components/" + label);
                if (text.gameObject.activeInHierarchy) hud += ", combo " + text.GetComponent<TMPro.TMP_Text>().text;
            }
            return hud;
        }

        /// <summary>The event data's public properties of plain types (objects by name), e.g. " Damage=2 IsStrong=False".</summary>
        static string Describe(object data)
        {
            string text = "";
            foreach (var property in data.GetType().GetProperties())
            {
                var value = property.GetIndexParameters().Length == 0 ? property.GetValue(data) : null;
                if (value is Object named) value = named ? named.name : null;
                if (value != null && (value is string || value.GetType().IsPrimitive || value.GetType().IsEnum || value is Object))
                    text += " " + property.Name + "=" + value;
            }
            return text;
        }

        void LateUpdate()
        {
            string settings = "";
            foreach (var volume in volumes) settings += volume + "=" + GamePropertiesInitializer.GetAudioParameterValue(volume) + " ";
            settings += "VSYNC=" + GamePropertiesInitializer.GetVsyncIsEnabled() + " FULL_SCREEN=" + GamePropertiesInitializer.GetFullScreenModeIsEnabled();
            if (settings != _settings) System.Console.WriteLine("[Start] settings: " + settings);
            _settings = settings;

            if (!_listening)
            {
                foreach (var key in Events) EventQueue.instance.AddListener(key, Raised, true);
                EventQueue.instance.AddListener(Game.Save.GameSaver<object>.BEFORE_SAVE_EVENT, Saving, true);
                _listening = true;
            }
            var walker = FindObjectOfType<PlayerMovementXY>();
            string walk = walker == null || !walker.IsMoving ? "stands" : walker.IsRunning ? "runs" : "walks";
            if (walker != null && walk != _walk) System.Console.WriteLine("[Start] the player " + walk + " at " + SelectorsManager.Player.transform.position);
            _walk = walker == null ? null : walk;
            Inventory();
            // The combat HUD, once its bars have stopped moving: life bar, special attack bar, bullets and combo counter.
            string hud = Hud();
            _hudSteadyFrames = hud == _hudLastFrame ? _hudSteadyFrames + 1 : 0;
            if (hud != null && _hudSteadyFrames == 8 && hud != _hud) System.Console.WriteLine("[Start] HUD: " + (_hud = hud));
            _hudLastFrame = hud;
            foreach (var box in FindObjectsOfType<Game.Combat.DialogBox.Scripts.InGameDialogBox>())
            {
                if (box.text.text == "" || _dialogs.TryGetValue(box, out var said) && said == box.text.text) continue;
                System.Console.WriteLine("[Start] dialog: " + (_dialogs[box] = box.text.text));
            }
            foreach (var character in FindObjectsOfType<GameCharacter>())
            {
                int life = character.GetCurrentLife();
                if (_lives.TryGetValue(character, out var lastLife) && lastLife != life)
                    System.Console.WriteLine("[Start] " + character.name + "'s life: " + life + "/" + character.GetMaxLife() + " at " + character.transform.position);
                _lives[character] = life;
            }
            // The slot of its target's battle circle each enemy holds.
            foreach (var enemy in FindObjectsOfType<NonPlayableCharacters.Combat.NpcCombatFSM>())
            {
                if (_slots.TryGetValue(enemy, out var slot) ? slot == enemy.attachedSlot : !enemy.attachedSlot) continue;
                _slots[enemy] = enemy.attachedSlot;
                System.Console.WriteLine("[Start] " + enemy.transform.parent.parent.parent.name + (enemy.attachedSlot ? " takes " + enemy.attachedSlot.name : " leaves its slot"));
            }
            foreach (var machine in FindObjectsOfType<StateMachineMB>())
            {
                if (!machine.isActiveAndEnabled || machine.stateMachine == null) continue;
                string state = machine.currentStateName;
                if (_states.TryGetValue(machine, out var last) ? last == state : state == "") continue;
                _states[machine] = state;
                // An enemy's machines are named after it, since every enemy has its "Combat".
                var npc = machine.GetComponentInParent<NonPlayableCharacters.NpcFSM>(true);
                System.Console.WriteLine("[Start] " + (npc != null ? npc.transform.parent.name + "/" : "") + machine.name + ": " + state);
            }
            Texts();
            Saves();
            Labyrinth();
            Placement();
            Bike();
            Interaction();
        }
        string _room;
        bool _map;

        /// <summary>In the labyrinth: each room the player enters, and the map shown or hidden.</summary>
        void Labyrinth()
        {
            var rooms = FindObjectOfType<Game.Scenario.UberCity.Airs.Combat.Labyrinth.System.RoomSystem>();
            string room = rooms != null && rooms.ActiveRoom ? rooms.ActiveRoom.name : null;
            if (room != null && room != _room) System.Console.WriteLine("[Start] labyrinth room " + room + ", the player at " + SelectorsManager.Player.transform.position);
            _room = room;
            var map = FindObjectOfType<Game.Scenario.UberCity.Airs.Combat.Labyrinth.Map.LabyrinthMap>(true);
            if (map != null && map.IsVisible != _map) System.Console.WriteLine("[Start] labyrinth map " + (map.IsVisible ? "shown" : "hidden"));
            _map = map != null && map.IsVisible;
        }

        /// <summary>Prints each text of the terminal's screen and of the notifications as it shows or changes.</summary>
        void Texts()
        {
            var shown = new Dictionary<TMPro.TMP_Text, string>();
            foreach (var text in FindObjectsOfType<TMPro.TMP_Text>())
            {
                string where = text.GetComponentInParent<Assets.Game.Terminal.Terminal>() ? "terminal " : text.GetComponentInParent<Game.Notifications.NotificationsManager>() ? "notification "
                    : text.GetComponentInParent<Game.Scenario.UberCity.Airs.Combat.Labyrinth.System.RoomSystem>() ? "labyrinth " + text.transform.parent.parent.parent.name + " " : null;
                if (where == null || !text.isActiveAndEnabled || text.text == "") continue;
                shown[text] = text.text;
                if (!_texts.TryGetValue(text, out var last) || last != text.text)
                    System.Console.WriteLine("[Start] " + where + text.transform.parent.name + "/" + text.name + ": " + text.text);
            }
            _texts = shown;
        }

        void Saving(Outriders.Events.Event e) { _saving = true; }

        /// <summary>After the game saves, prints each saved file under Saves/ whose content changed.</summary>
        void Saves()
        {
            if (!_saving) return;
            _saving = false;
            string folder = Game.Save.GameSaver<object>.GetSavesFolderPath, persistent = System.IO.Path.GetDirectoryName(folder);
            foreach (var file in System.IO.Directory.GetFiles(folder, "*.dat", System.IO.SearchOption.AllDirectories))
            {
                string path = System.IO.Path.GetRelativePath(persistent, file).Replace('\\', '/');
                string content = Services.Files.FileService.File.BinaryRead(path);
                if (_saves.TryGetValue(path, out var last) && last == content) continue;
                _saves[path] = content;
                System.Console.WriteLine("[Start] saved " + path + " " + content);
            }
        }


        bool _placed;
        string _cameraState;
        Vector3 _camera;
        int _still;
        readonly Dictionary<GameObject, bool> _shown = new Dictionary<GameObject, bool>();

        /// <summary>
        /// Once the director has initialised the player, where it stands and faces; then the camera
        /// group's position once it has held still for 10 frames after moving or after a camera
        /// state change; each story object shown or hidden.
        /// </summary>
        void Placement()
        {
            if (!_placed)
            {
                var player = FindObjectOfType<PlayerStatesMachine>();
                if (player == null || player.stateMachine == null) return;
                bool right = Game.Combat.Facing.IsFacingRight(player.transform);
                System.Console.WriteLine("[Start] the player is placed at " + player.transform.position + " facing " + (right ? "right" : "left"));
                _placed = true;
            }
            var group = FindObjectOfType<CameraGroup>();
            var cameras = FindObjectOfType<CameraStatesManager>();
            if (group != null && cameras != null && cameras.stateMachine != null)
            {
                if (cameras.currentStateName != _cameraState || group.Position != _camera) _still = 0;
                else if (++_still == 10) System.Console.WriteLine("[Start] the camera settles at " + group.Position + " (" + _cameraState + ")");
                _cameraState = cameras.currentStateName;
                _camera = group.Position;
            }
            var story = FindObjectOfType<StoryStepManager>();
            if (story == null || story.storyObjects == null) return;
            foreach (var storyObject in story.storyObjects)
            {
                if (storyObject.myObject == null) continue;
                bool shown = storyObject.myObject.activeSelf;
                if (_shown.TryGetValue(storyObject.myObject, out var was) && was == shown) continue;
                _shown[storyObject.myObject] = shown;
                System.Console.WriteLine("[Start] story object " + storyObject.myObject.name + (shown ? " shown" : " hidden"));
            }
        }

        /// <summary>Prints what the player holds when it changes, and the item the open inventory shows (its title and description).</summary>
        void Inventory()
        {
            var held = InventoryManager.GetCurrentInventory()?.current_objects;
            var ui = FindObjectOfType<InventoryElementsUI>();
            var selected = ui == null ? null : ui.GetCurrentSelected();
            string inventory = ui == null || held == null ? null : "holds " + (held.Count == 0 ? "nothing" : string.Join(", ", held.Select(o => o.id + " x" + o.amount)));
            if (selected != null)
            {
                var detail = ui.transform.Find("ParentElementsUI/ObjectsGroup/ObjectDetail");
                inventory += "; shows " + detail.Find("Title").GetComponent<TMPro.TMP_Text>().text + ": " + detail.Find("Description").GetComponent<TMPro.TMP_Text>().text;
            }
            if (inventory != null && inventory != _inventory) System.Console.WriteLine("[Start] inventory " + inventory);
            _inventory = inventory;
        }

        readonly Dictionary<InteractionIcon, string> _icons = new Dictionary<InteractionIcon, string>();
        readonly HashSet<CommentText> _comments = new HashSet<CommentText>();
        string _menu, _line, _choice, _interaction;

        /// <summary>
        /// What the exploration UI shows, when it changes: each element's icon (seen, or detected
        /// with its label), the interaction menu and the actions it offers, where the player's walk
        /// to a talk position ends, each line of a conversation with its speaker, the options of a
        /// choice (grey when already taken) and each comment.
        /// </summary>
        void Interaction()
        {
            foreach (var icon in FindObjectsOfType<InteractionIcon>())
            {
                string state = !icon.iconImage.enabled ? "hidden" : icon.iconImage.color == Color.yellow ? "detected, label \"" + icon.text.text + "\"" : "seen";
                if ((_icons.TryGetValue(icon, out var last) ? last : "hidden") == state) continue;
                _icons[icon] = state;
                var element = FindObjectsOfType<InteractiveElement>().OrderBy(e => Vector3.Distance(e.transform.Find(e.parentUIObject).position, icon.transform.position)).FirstOrDefault();
                System.Console.WriteLine("[Start] the icon of " + element?.id + ": " + state);
            }
            var ui = SelectorsManager.InteractionElementsUI;
            string menu = ui == null || !ui.parentElementsUI.activeInHierarchy ? "closed" : "open: " + string.Join(", ",
                new[] { ("L look", ui.GetLookAtIcon()), ("F touch", ui.GetTouchIcon()), ("T talk", ui.GetTalkIcon()) }
                    .Where(a => a.Item2.GetComponent<UnityEngine.UI.Image>().color.a == 1f).Select(a => a.Item1)) + ", Escape close";
            if (menu != (_menu ?? "closed")) System.Console.WriteLine("[Start] the interaction menu is " + menu);
            _menu = menu;
            var interaction = FindObjectOfType<BasicinteractionStateMachine>()?.currentStateName;
            if (_interaction == "BasicInteractionAutoMoveState" && interaction != _interaction)
                System.Console.WriteLine("[Start] the player walked to " + SelectorsManager.Player.transform.position);
            _interaction = interaction;
            var conversation = SelectorsManager.ConversationElementsUI;
            string line = conversation == null || !conversation.parentElementsUI.activeInHierarchy || conversation.conversationText.text == "" ? "" : conversation.speakerText.text + ": " + conversation.conversationText.text;
            if (line != "" && line != _line) System.Console.WriteLine("[Start] " + line);
            _line = line;
            var choice = SelectorsManager.ChoiceElementsUI;
            string options = choice == null || !choice.transform.Find("ParentElementsUI").gameObject.activeInHierarchy ? "" : string.Join(", ", choice.options
                .Where(o => o.text != "").Select((o, i) => (i + 1) + " \"" + o.text + "\"" + (o.color == Color.grey ? " (taken)" : "")));
            if (options != "" && options != _choice) System.Console.WriteLine("[Start] choice: " + options);
            _choice = options;
            foreach (var comment in FindObjectsOfType<CommentText>())
                if (_comments.Add(comment)) System.Console.WriteLine("[Start] comment: " + comment.GetComponentInChildren<UnityEngine.UI.Text>().text);
        }

        /// <summary>Prints the actions of each story action node run (the game's functions and the variables it sets).</summary>
        static void Actions(StoryNodesEvent e)
        {
            var actions = (List<StoryNodesTool.StoryNodeAction>)e.eventInfo;
            System.Console.WriteLine("[Start] story actions: " + string.Join(", ", actions.Select(a => a.variableName + " " + a.variableValue.Trim('"'))));
        }

        /// <summary>The bike map's shown destinations and the title of the selected one; the bike fight's rider riding, speeding or still.</summary>
        void Bike()
        {
            string bike = null;
            var map = FindObjectOfType<BikeMapElementsUI>();
            if (map != null && map.parentElementsUI != null && map.parentElementsUI.activeSelf)
            {
                var shown = System.Array.ConvertAll(map.GetComponentsInChildren<UnityEngine.UI.Button>(), b => b.name);
                bike = "the bike map shows " + string.Join(", ", shown) + "; at " + map.locationInfo.text;
            }
            var rider = FindObjectOfType<BikeFightMovement>();
            var body = rider != null && rider.isActiveAndEnabled ? SelectorsManager.Player.RigidBody2D : null;
            if (body != null) bike = "the rider " + (body.velocity == Vector2.zero ? "holds" : rider.IsRunning ? "speeds" : "rides");
            if (bike != null && bike != _bike) System.Console.WriteLine("[Start] " + bike + (body != null ? " at " + body.transform.position : ""));
            _bike = bike;
        }
    }
}
