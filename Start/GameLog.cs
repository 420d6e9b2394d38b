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
    /// the texts the terminal and the notifications show; a combat corridor's waves, the
    /// Gemeliers' demolition ball, crane and life bars; the labyrinth's rooms entered, its room
    /// system's state, Room33's platform or cliff, its map and the bars its doors and terminals
    /// fill; and each file the game saves under Saves/ when
    /// it changes.
    /// </summary>
    public class GameLog : MonoBehaviour
    {
        static string _lastEvent;
        static object _lastEventData;
        static int _lastEventFrame;
        /// <summary>The frame each event with no data was last raised in.</summary>
        static readonly Dictionary<string, int> _raisedBare = new Dictionary<string, int>();
        static readonly GameParameter[] volumes = { GameParameter.AUDIO_MASTER_VOLUME, GameParameter.AUDIO_MUSIC_VOLUME, GameParameter.AUDIO_SFX_VOLUME };
        /// <summary>The game's events that are printed when raised, with their data.</summary>
        public static readonly List<string> Events = new List<string>
        {
            "Story_Step_Updated", "Inventory_Opened", "Inventory_Closed", "Player_Pick_An_Item", "CameraPositionSensor",
            "Player_Dead", "Combat_Level_Finished", "NPC_DEAD", "BOSS_DEAD",
            "IMPORTANT_NOTIFICATION_TRIGGERED", "closedImportantNotification",
            "BIKER_NPC_HURT", "BIKER_NPC_DEAD", "Terminal:Loaded", "Terminal_News_Opened",
            "Player_Received_Hit", "Npc_Received_Hit", "Player_Hit_An_Enemy", "Special_Attack_Charge_Changed",
            "Special_Attack_Performed", "Player_Life_Recovered", "Player_Bullet_Picked", "Shot_Done", "Npc_Grab_Thrown",
            "NPC_DEAD_COMPLETED", "TriggerSmoke", "NPC_RESURRECTED", "Airs_Boss_Dead_Start", "Airs_Boss_Dead_Ended",
            "Viking_Boss_Increased_Fury_Level",
        };

        string _settings;
        bool _listening;
        string _walk;
        string _bike;
        string _inventory;
        readonly Dictionary<StateMachineMB, string> _states = new Dictionary<StateMachineMB, string>();
        readonly Dictionary<GameCharacter, int> _lives = new Dictionary<GameCharacter, int>();
        readonly Dictionary<Object, string> _elements = new Dictionary<Object, string>();
        readonly Dictionary<NonPlayableCharacters.Combat.NpcCombatFSM, Object> _slots = new Dictionary<NonPlayableCharacters.Combat.NpcCombatFSM, Object>();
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
            Application.quitting += Recordings;
            _recorders.Clear();
            StoryNodesEventManager.StartListening("ExecutedActionNode", Actions);
        }

        void OnDestroy()
        {
            SceneManager.sceneLoaded -= Loaded;
            Application.quitting -= Recordings;
            StoryNodesEventManager.StopListening("ExecutedActionNode", Actions);
        }

        void Loaded(Scene scene, LoadSceneMode mode)
        {
            Recordings();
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
            // An event raised again every frame by the same raiser (a finished corridor keeps
            // finishing) is printed once; two enemies raising the same line are two lines.
            string line = "[Start] event " + e.key + (data == " {}" ? Describe(e.data) : data);
            // The tutorial keeps the special attack bar full each frame: its level is printed as it changes.
            if (e.key == "Special_Attack_Charge_Changed" && line == _charge) return;
            if (e.key == "Special_Attack_Charge_Changed") _charge = line;
            bool repeated = line == _lastEvent && Equals(e.data, _lastEventData) && Time.frameCount - _lastEventFrame <= 1;
            // One with no data stays a repeat when others are raised between two of its frames.
            if (e.data == null)
            {
                repeated |= _raisedBare.TryGetValue(e.key, out var frame) && Time.frameCount - frame <= 1;
                _raisedBare[e.key] = Time.frameCount;
            }
            _lastEvent = line;
            _lastEventData = e.data;
            _lastEventFrame = Time.frameCount;
            if (!repeated) System.Console.WriteLine(line);
        }

        /// <summary>The combat elements' changes: a melee weapon's state, a fence knocked down, a crate, mine or deposit gone.</summary>
        void Elements()
        {
            void Print(Component element, string state)
            {
                if (_elements.TryGetValue(element, out var last) ? last == state : state == "there") return;
                _elements[element] = state;
                System.Console.WriteLine("[Start] " + element.name + ": " + state + " at " + element.transform.position);
            }
            foreach (var weapon in FindObjectsOfType<Game.Combat.MeleeWeapons.MeleeWeapon>(true)) Print(weapon, weapon.currentStateDebug);
            foreach (var fence in FindObjectsOfType<Game.Combat.Common.Elements.DestructibleElement.DestructibleElement>())
                Print(fence, fence.transform.Find("Middle").gameObject.activeSelf ? "there" : "knocked down");
            foreach (var crate in FindObjectsOfType<Game.Combat.Common.DestructibleContainer.DestructibleContainer>(true)) Print(crate, crate.gameObject.activeInHierarchy ? "there" : "gone");
            foreach (var mine in FindObjectsOfType<Game.Combat.ExploitableElement.Mine.ExplosiveMine>(true)) Print(mine, mine.gameObject.activeInHierarchy ? "there" : "gone");
            foreach (var deposit in FindObjectsOfType<Game.Scenario.Common.PickUp.Scripts.PickUpAct1>(true)) Print(deposit, deposit.gameObject.activeInHierarchy ? "there" : "gone");
        }

        static string _charge;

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

        /// <summary>A boss's machines are named after the boss ("RussianBoss/Charge"); others go unnamed.</summary>
        static string Boss(StateMachineMB machine)
        {
            var boss = machine.GetComponentInParent<Game.Characters.RussianBoss.RussianBossFSM>(true);
            return boss != null && boss != machine ? boss.name + "/" : "";
        }

        readonly Dictionary<string, (string shown, string seen, int frames)> _bossBars = new Dictionary<string, (string, string, int)>();

        /// <summary>Each boss's life bar, once it has stopped moving after a hit.</summary>
        void Bosses()
        {
            foreach (var boss in FindObjectsOfType<Game.Characters.RussianBoss.RussianBossElements>())
            {
                string fill = boss.transform.Find("UI/Canvas/Elements/Bar").GetComponent<UnityEngine.UI.Image>().fillAmount.ToString("0.00");
                var (shown, seen, frames) = _bossBars.TryGetValue(boss.name, out var bar) ? bar : (fill, fill, 0);
                frames = fill == seen ? frames + 1 : 0;
                if (frames == 8 && fill != shown) System.Console.WriteLine("[Start] " + boss.name + "'s life bar: " + (shown = fill));
                _bossBars[boss.name] = (shown, fill, frames);
            }
        }

        string _tutorial;

        /// <summary>The combat tutorial's text as it changes: the step's label, or "check" once its objective is done.</summary>
        void Tutorial()
        {
            var manager = FindObjectOfType<Game.CombatTutorial.VrTutorialManager>();
            if (manager == null) return;
            string text = manager.check.activeInHierarchy ? "check" : null;
            foreach (var label in manager.GetComponentsInChildren<TMPro.TMP_Text>())
                if (text == null && label.text != "") text = "\"" + label.text + "\"";
            if (text != null && text != _tutorial) System.Console.WriteLine("[Start] tutorial: " + text);
            _tutorial = text ?? _tutorial;
        }

        string _arena;

        /// <summary>
        /// The VR arena as it changes: the miniature selected (locked when its story step is not
        /// reached, completed when saved so), the arena shown, and the labels on screen.
        /// </summary>
        void VrArena()
        {
            var machine = FindObjectOfType<Game.VrCombat.VrCombat>();
            if (machine == null || !machine.isActiveAndEnabled) return;
            string text = machine.SelectedScene ? "arena " + machine.SelectedScene.name + " shown" : "";
            var selecting = machine.GetComponentInChildren<Game.VrCombat.SelectingScene>();
            foreach (var miniature in selecting != null ? selecting.canvas.GetComponentsInChildren<Game.VrCombat.Scripts.Components.Miniature>() : new Game.VrCombat.Scripts.Components.Miniature[0])
                if (miniature.transform.localScale.x > 1f)
                    text += (text == "" ? "" : ", ") + "arena " + miniature.name + " selected" + (miniature.IsSelectable ? "" : " (locked)") + (miniature.transform.Find("CompletedTick").gameObject.activeSelf ? " (completed)" : "");
            foreach (var label in machine.GetComponentsInChildren<TMPro.TMP_Text>())
                if (label.text != "") text += ", \"" + label.text + "\"";
            if (text != _arena) System.Console.WriteLine("[Start] VR " + text);
            _arena = text;
        }

        readonly Dictionary<Object, string> _bosses = new Dictionary<Object, string>();

        /// <summary>
        /// The boss fights: where a boss stands (and how high its sprite is) as its combat state
        /// changes, each in-game dialog line as it shows, and each cut-scene timeline as it starts.
        /// </summary>
        void BossFights()
        {
            foreach (var boss in FindObjectsOfType<NonPlayableCharacters.Combat.NpcCombatFSM>())
            {
                if (boss is NonPlayableCharacters.MeleeBlackWarrior1.Combat.Scripts.MeleeEnemy || !boss.isActiveAndEnabled || boss.Selector == null) continue;
                string state = boss.currentStateName;
                if (_bosses.TryGetValue(boss, out var last) && last == state) continue;
                _bosses[boss] = state;
                var at = boss.Selector.Position;
                System.Console.WriteLine("[Start] boss " + boss.Selector.RootTr.name + " " + state + " at (" + at.x.ToString("0.0") + ", " + at.y.ToString("0.0") + ") height " + boss.Selector.spriteTr.localPosition.y.ToString("0.0"));
            }
            var boxes = FindObjectsOfType<Game.Combat.DialogBox.Scripts.InGameDialogBox>();
            foreach (var box in boxes)
            {
                if (box.text.text == "" || _bosses.TryGetValue(box, out var shown) && shown == box.text.text) continue;
                // A box on top of another showing the same line (the line asked for again over
                // the same anchor) adds nothing on screen.
                bool stacked = boxes.Any(other => other != box && _bosses.TryGetValue(other, out var line) && line == box.text.text && other.transform.position == box.transform.position);
                _bosses[box] = box.text.text;
                if (!stacked) System.Console.WriteLine("[Start] dialog: " + box.text.text);
            }
            foreach (var timeline in FindObjectsOfType<UnityEngine.Playables.PlayableDirector>())
            {
                string played = timeline.state + " " + (timeline.time >= timeline.duration);
                if (_bosses.TryGetValue(timeline, out var was) && was == played) continue;
                _bosses[timeline] = played;
                if (timeline.state == UnityEngine.Playables.PlayState.Playing) System.Console.WriteLine("[Start] timeline " + timeline.name + (timeline.time >= timeline.duration ? " ended" : " plays"));
            }
            var bwDirector = FindObjectOfType<Game.Scenario.UberCity.BlackWarriorsBoss.Scripts.BWBossCombatDirector>();
            if (bwDirector != null && bwDirector.afterFightGameObject.activeSelf && !_bosses.ContainsKey(bwDirector))
            {
                _bosses[bwDirector] = "";
                System.Console.WriteLine("[Start] after the fight: " + bwDirector.afterFightGameObject.name + " shown, the player " + (SelectorsManager.Player.gameObject.activeSelf ? "shown" : "hidden"));
            }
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
            Elements();
            Puddles();
            Scenery();
            Tutorial();
            VrArena();
            foreach (var character in FindObjectsOfType<GameCharacter>())
            {
                int life = character.GetCurrentLife();
                if (_lives.TryGetValue(character, out var lastLife) && lastLife != life)
                    System.Console.WriteLine("[Start] " + character.name + "'s life: " + life + "/" + character.GetMaxLife() + " at " + character.transform.position);
                _lives[character] = life;
            }
            Bosses();
            BossFights();
            AirsBossRage();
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
                // The player's combat machines tell where the fighter is.
                var fighter = machine.GetComponentInParent<Game.Combat.Player.RastCombat>(true);
                string at = fighter != null && state != "" ? " at " + SelectorsManager.Player.transform.position : "";
                System.Console.WriteLine("[Start] " + (npc != null ? npc.transform.parent.name + "/" : Boss(machine)) + machine.name + ": " + state + at);
            }
            Texts();
            Corridors();
            Saves();
            Labyrinth();
            Placement();
            Bike();
            Interaction();
            Overlays();
        }
        string _room, _roomState, _room33;
        bool _map;

        /// <summary>
        /// In the labyrinth: each room the player enters, the room system's state (exploring or
        /// fighting) as it changes, Room33's platform or cliff as it shows, and the map shown or hidden.
        /// </summary>
        void Labyrinth()
        {
            var rooms = FindObjectOfType<Game.Scenario.UberCity.Airs.Combat.Labyrinth.System.RoomSystem>();
            string room = rooms != null && rooms.ActiveRoom ? rooms.ActiveRoom.name : null;
            if (room != null && room != _room) System.Console.WriteLine("[Start] labyrinth room " + room + ", the player at " + SelectorsManager.Player.transform.position);
            _room = room;
            var fsm = room == null ? null : (InlineFsm)typeof(Game.Scenario.UberCity.Airs.Combat.Labyrinth.System.RoomSystem)
                .GetField("_inlineFsm", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(rooms);
            string state = fsm?.CurrentState == null ? null : room + ": " + fsm.CurrentState.Name;
            if (state != null && state != _roomState) System.Console.WriteLine("[Start] labyrinth " + state);
            _roomState = state;
            var room33 = FindObjectOfType<Game.Scenario.UberCity.AIRS.Combat.Labyrinth.System.CustomBehaviours.Room33.Room33CustomBehaviour>();
            string ground = room33 == null ? null : room33.platform.activeSelf ? "the platform shown, the cliff hidden" : room33.cliffInThePlatform.activeSelf ? "the cliff shown, the platform hidden" : null;
            if (ground != null && ground != _room33) System.Console.WriteLine("[Start] labyrinth Room33: " + ground);
            _room33 = ground;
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
                string where = text.GetComponentInParent<RastRoomTutorialTexts>() ? "tutorial text " : text.GetComponentInParent<Assets.Game.Terminal.Terminal>() ? "terminal " : text.GetComponentInParent<Game.Notifications.NotificationsManager>() ? "notification "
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

        float _timeScale = 1f;
        string _pause;

        /// <summary>
        /// The time scale when it changes; while the pause menu is open, its title, the entry
        /// selected and, in the objectives, the quests listed and the focused quest's objectives.
        /// </summary>
        void Overlays()
        {
            if (Time.timeScale != _timeScale) System.Console.WriteLine("[Start] time scale " + Time.timeScale);
            _timeScale = Time.timeScale;
            var paused = GameObject.Find("PausedState");
            var menu = paused != null && paused.GetComponent<Game.Scripts.GameDirector.Playing.PausedState>().enabled ? GameObject.Find("PausedState/PauseMenu") : null;
            string pause = menu == null ? "closed" : "open: " + Text(menu.transform.Find("Title")) + ", selected " + Selected(menu.GetComponentInChildren<UnityEngine.EventSystems.EventSystem>());
            var objectives = menu == null ? null : menu.transform.Find("Sections/Objectives");
            if (objectives != null && objectives.Find("UIButtons").gameObject.activeSelf)
            {
                var quests = objectives.GetComponentsInChildren<Game.Scripts.GameDirector.Playing.OptionsMenus.CustomSections.Objectives.QuestElement>().Select(q => "\"" + Text(q.transform) + "\"");
                var detail = objectives.Find("Elements/QuestDetail/Elements");
                var rows = detail.GetComponentsInChildren<Game.Scripts.GameDirector.Playing.OptionsMenus.CustomSections.Objectives.ObjectiveElement>().Select(o => "\"" + Text(o.transform) + "\"");
                pause += objectives.Find("Elements").gameObject.activeSelf ? "; quests " + string.Join(", ", quests) + "; " + Text(detail.Find("QuestInfo/Title")) + " (" + Text(detail.Find("QuestInfo/Description"))
                    + "): objectives " + string.Join(", ", rows) + " (" + Text(detail.Find("Objectives/ObjectiveInformation")) + ")" : "; " + Text(objectives.Find("NoQuests"));
            }
            if (pause != (_pause ?? "closed")) System.Console.WriteLine("[Start] the pause menu is " + pause);
            _pause = pause;
            var overlay = FindObjectOfType<ScrapRiders.GameGUI.ControllerDisconnected.ControllerDisconnectedUI>();
            string disconnected = overlay == null ? "hidden" : "shown: " + Text(overlay.transform);
            if (disconnected != (_disconnected ?? "hidden")) System.Console.WriteLine("[Start] the controller-disconnected overlay is " + disconnected);
            _disconnected = disconnected;
            Notifications();
            Cinematics();
            Glyph();
            var recorder = FindObjectOfType<Game.GamePlayRecord.InputRecorder>();
            if (recorder != null && !_recorders.Contains(recorder)) _recorders.Add(recorder);
            _frameTime = System.DateTime.UtcNow;
        }

        string _glyph;
        static readonly List<Game.GamePlayRecord.InputRecorder> _recorders = new List<Game.GamePlayRecord.InputRecorder>();
        static System.DateTime _frameTime;

        /// <summary>The glyph shown on a press, with the key label written on it, when it changes.</summary>
        void Glyph()
        {
            var shown = FindObjectOfType<Game.Scenes.Development.ShowGlyphOnPress>();
            var label = shown == null ? null : shown.transform.Find("KeyLabel");
            string glyph = shown == null ? null : shown.GetComponent<UnityEngine.UI.Image>().sprite?.name + (label != null && label.gameObject.activeSelf && !string.IsNullOrEmpty(Text(label)) ? " labelled \"" + Text(label) + "\"" : "");
            if (glyph != null && glyph != _glyph && shown.GetComponent<UnityEngine.UI.Image>().sprite != null) System.Console.WriteLine("[Start] the glyph shows " + glyph);
            _glyph = glyph;
        }

        /// <summary>
        /// Each recording this run's gameplay recorders saved (the scene ends or the game quits), with its number of
        /// inputs and the fixed step of the last: the file the recorder wrote, named after its scene and the second
        /// it saved in (since the last frame), holding its session.
        /// </summary>
        static void Recordings()
        {
            var flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
            var type = typeof(Game.GamePlayRecord.InputRecorder);
            foreach (var recorder in _recorders.FindAll(r => (bool)type.GetField("_saved", flags).GetValue(r)))
            {
                _recorders.Remove(recorder);
                var session = (Game.GamePlayRecord.RecordedGameplaySession)type.GetField("_session", flags).GetValue(recorder);
                var json = JsonUtility.ToJson(session);
                for (var time = System.DateTime.UtcNow; time > _frameTime.AddSeconds(-1); time = time.AddSeconds(-1))
                {
                    var file = System.IO.Path.Combine(Application.dataPath, "Game", "GamePlayRecord", "RecorderGamePlays", session.currentScene + "___" + time.ToString("yyyy-MM-dd HH-mm-ss") + ".json");
                    if (!System.IO.File.Exists(file) || System.IO.File.ReadAllText(file) != json) continue;
                    System.Console.WriteLine("[Start] gameplay recorded to " + System.IO.Path.GetFileName(file) + ": " + session.recordedInput.Values.Sum(f => f.inputs.Count) + " inputs, the last at fixed step " + session.lastFrame);
                    break;
                }
            }
        }

        string _cinematic, _demoEnd;
        readonly Dictionary<UnityEngine.Playables.PlayableDirector, string> _timelines = new Dictionary<UnityEngine.Playables.PlayableDirector, string>();

        /// <summary>The full-screen cinematic as it starts and ends, each timeline as it plays and reaches its end, and the demo end's screen with the button selected.</summary>
        void Cinematics()
        {
            var sprite = GameObject.Find("CameraGroup/CinematicSprite");
            var animator = sprite == null ? null : sprite.GetComponent<Game.Scripts.Components.SpriteAnimations.SpriteAnimator>();
            string cinematic = sprite == null || !sprite.GetComponent<SpriteRenderer>().enabled ? "off" : (animator.IsPlaying ? "plays " : "holds the last frame of ") + animator.currentAnimation?.name;
            if (cinematic != (_cinematic ?? "off")) System.Console.WriteLine("[Start] the full-screen cinematic " + (cinematic == "off" ? "ends" : cinematic));
            _cinematic = cinematic;
            foreach (var timeline in FindObjectsOfType<UnityEngine.Playables.PlayableDirector>())
            {
                string state = timeline.state != UnityEngine.Playables.PlayState.Playing ? "stops" : timeline.time < timeline.duration ? "plays" : "holds at its end, " + timeline.duration + " s";
                if ((_timelines.TryGetValue(timeline, out var was) ? was : "stops") == state) continue;
                _timelines[timeline] = state;
                System.Console.WriteLine("[Start] the timeline " + timeline.name + " " + state);
            }
            var demoEnd = FindObjectOfType<DemoEnd>();
            string shown = demoEnd == null ? null : "shows \"" + Text(demoEnd.transform.Find("Thanks")) + "\", selected " + Selected(UnityEngine.EventSystems.EventSystem.current);
            if (shown != null && shown != _demoEnd) System.Console.WriteLine("[Start] the demo end " + shown);
            _demoEnd = shown;
        }

        string _disconnected, _important;
        readonly HashSet<Game.Notifications.MinorNotification> _toasts = new HashSet<Game.Notifications.MinorNotification>();

        /// <summary>
        /// Beside the notifications' texts (see Texts): the sprite of each minor notification as it
        /// shows, and the button that closes the important one while it shows.
        /// </summary>
        void Notifications()
        {
            foreach (var toast in FindObjectsOfType<Game.Notifications.MinorNotification>(true))
            {
                if (!toast.gameObject.activeInHierarchy || toast.transform.parent.name != "Active") { _toasts.Remove(toast); continue; }
                if (_toasts.Add(toast)) System.Console.WriteLine("[Start] notification MinorNotification/Image: " + toast.transform.Find("Image").GetComponent<UnityEngine.UI.Image>().sprite?.name);
            }
            var modal = FindObjectOfType<Game.Notifications.ImportantNotification>();
            string important = modal == null || !modal.gameObject.activeInHierarchy ? null : modal.backLabel.activeSelf ? "Escape (back)" : "Return (continue)";
            if (important != null && important != _important) System.Console.WriteLine("[Start] notification ImportantNotification closes with " + important);
            _important = important;
        }

        static string Text(Transform t) { return t.GetComponentInChildren<TMPro.TMP_Text>().text; }

        /// <summary>The label of the selected entry, or the confirm's answer that it points at.</summary>
        static string Selected(UnityEngine.EventSystems.EventSystem events)
        {
            var selected = events == null ? null : events.currentSelectedGameObject;
            if (selected == null) return "nothing";
            if (selected.GetComponent<Game.GUIComponents.Confirm.Confirm>() != null)
                return Text(selected.transform.Find(selected.transform.Find("Options/Yes").GetComponent<TMPro.TMP_Text>().color == Color.yellow ? "Options/Yes" : "Options/No"));
            var label = selected.transform.parent.Find("Label");
            return "\"" + Text(selected.name == "Control" && label != null ? label : selected.transform) + "\"";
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

        /// <summary>The scenery's changes: grass swaying, a raven flying off and gone, the Black Warriors' background runners and flying ship, the city gates' cars, laser and guard.</summary>
        void Scenery()
        {
            void Print(Component element, string state, string first)
            {
                if (_elements.TryGetValue(element, out var last) ? last == state : state == first) return;
                _elements[element] = state;
                System.Console.WriteLine("[Start] " + element.name + ": " + state + " at " + element.transform.position);
            }
            string Clip(Component c) { return c.GetComponentInChildren<Game.Scripts.Components.SpriteAnimations.SpriteAnimator>(true).currentAnimation?.name; }
            foreach (var grass in FindObjectsOfType<Game.Scenario.Common.Grass.Scripts.Behaviour>())
                Print(grass, grass.GetComponentInChildren<Game.Scripts.Components.SpriteAnimations.SpriteAnimator>().IsPlaying ? "sways" : "still", "still");
            foreach (var raven in FindObjectsOfType<Game.Scenario.Common.Raven.Scripts.Behaviour>(true))
                Print(raven, !raven.gameObject.activeInHierarchy ? "gone" : Clip(raven) == "Flying" ? "flies off" : "idle", "idle");
            foreach (var car in FindObjectsOfType<Game.Scenario.UberCity.Gates.UbercityGatesCar>(true))
                Print(car, car.gameObject.activeInHierarchy ? Clip(car) : "off the road", "off the road");
            foreach (var runner in FindObjectsOfType<Game.Scenario.UberCity.BlackWarriorsCombat.BackgroundCombat.NpcsRunning>())
                Print(runner, runner.GetComponent<SpriteRenderer>().enabled ? "runs" : "out of sight", null);
            foreach (var ship in FindObjectsOfType<Game.Scenario.UberCity.BlackWarriorsCombat.FlywingShiptsInBackground.FlywingShip>(true))
                Print(ship, ship.gameObject.activeInHierarchy ? "flies" : "gone", "gone");
            foreach (var gates in FindObjectsOfType<Game.Scenario.UberCity.Gates.CarsSpawner>())
            {
                Print(gates.transform.Find("Laser"), Clip(gates.transform.Find("Laser")), null);
                Print(gates.policeBotAnimator, Clip(gates.policeBotAnimator), null);
            }
        }

        int _airsRage;

        /// <summary>The AIRS boss's rage level as it changes.</summary>
        void AirsBossRage()
        {
            var boss = FindObjectOfType<Game.NonPlayableCharacters.AIRS_Boss.Scripts.States.AirsBossCombatFsm>();
            int level = boss == null || boss.rageConfiguration == null ? 0 : boss.rageConfiguration.level;
            if (level != _airsRage && level != 0)
                System.Console.WriteLine("[Start] AIRS boss rage level " + level + ": diskets " + boss.rageConfiguration.amountOfDisketsPerRound
                    + " a round, hand attacks every " + boss.rageConfiguration.timeBetweenHandAttacks + " s, minions " + (boss.rageConfiguration.minionSpawningEnabled ? "on" : "off"));
            _airsRage = level;
        }

        readonly Dictionary<Object, string> _corridor = new Dictionary<Object, string>();

        /// <summary>
        /// A combat corridor's wave as its block starts it; the Black Warriors' end part's enemies'
        /// and allies' clip while its cinematic plays, and its end; the Gemeliers' demolition ball's state
        /// and crane's clip as they change, and their life bars once steady after a hit.
        /// </summary>
        void Corridors()
        {
            void Print(Object key, string value, string line)
            {
                if (_corridor.TryGetValue(key, out var last) && last == value) return;
                _corridor[key] = value;
                if (line != null) System.Console.WriteLine("[Start] " + line);
            }
            foreach (var flow in FindObjectsOfType<Game.Combat.Common.Scripts.CombatCorridorFlow.CombatCorridorFlow>())
            {
                var wave = flow.CurrentBlock != null && flow.currentStateName == "Combating" ? flow.CurrentBlock.CurrentWave : null;
                if (wave != null) Print(flow, wave.name, flow.CurrentBlock.name + " block: wave " + wave.name);
            }
            foreach (var part in FindObjectsOfType<Game.Scenario.UberCity.BlackWarriorsCombat.EndPart.BW_Combat_EndPartCinematic>())
            {
                var animator = part.GetComponent<Animator>();
                bool plays = animator.GetCurrentAnimatorStateInfo(0).IsName("EnemiesAppear");
                Print(part, plays ? "plays" : animator.enabled ? "waits" : "finished", plays || animator.enabled ? null : "EndPart: the cinematic ends, both sides fight");
                if (!plays) continue;
                foreach (var group in new[] { "Npcs", "Allies" })
                {
                    var shown = part.transform.Find(group).GetComponentsInChildren<NonPlayableCharacters.NpcFSM>();
                    string clip = shown.Length == 0 ? "hidden"
                        : string.Join("/", shown.Select(npc => npc.CombatFsm.Selector.SpriteAnimator.currentAnimation?.name ?? "still").Distinct());
                    Print(part.transform.Find(group), clip, "EndPart " + group + ": " + clip);
                }
            }
            foreach (var ball in FindObjectsOfType<Assets.Game.Scenario.BakersFarm.DumpSite.DemolitionBall.DemolitionBall>())
            {
                var fsm = (InlineFsm)typeof(Assets.Game.Scenario.BakersFarm.DumpSite.DemolitionBall.DemolitionBall)
                    .GetField("_inlineFsm", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(ball);
                var state = fsm?.CurrentState?.Name ?? "";
                Print(ball, state, state == "" && !_corridor.ContainsKey(ball) ? null : "DemolitionBall: " + (state == "" ? "stopped" : state) + " at " + ball.transform.Find("Elements").position);
            }
            foreach (var crane in FindObjectsOfType<Assets.Game.Scenario.BakersFarm.DumpSite.Crane.GemeliersCrane>())
            {
                var clip = crane.GetComponentInChildren<Game.Scripts.Components.SpriteAnimations.SpriteAnimator>().currentAnimation?.name;
                if (clip != null) Print(crane, clip, "Crane: " + clip);
            }
            foreach (var bar in FindObjectsOfType<UnityEngine.UI.Image>())
            {
                if (bar.name != "Bar" || !bar.transform.parent.name.EndsWith("Gemelier")) continue;
                string fill = bar.fillAmount.ToString("0.00");
                var (shown, seen, frames) = _bossBars.TryGetValue(bar.transform.parent.name, out var was) ? was : (fill, fill, 0);
                frames = fill == seen ? frames + 1 : 0;
                if (frames == 8 && fill != shown) System.Console.WriteLine("[Start] " + bar.transform.parent.name + "'s life bar: " + (shown = fill));
                _bossBars[bar.transform.parent.name] = (shown, fill, frames);
            }
        }

        readonly Dictionary<Object, string> _puddles = new Dictionary<Object, string>();

        /// <summary>The poison puddles as they appear and fade, and each fighter's speed factor and poison as they change (in a puddle: x0.5, poisoned).</summary>
        void Puddles()
        {
            void Print(Object key, string state, string line)
            {
                if (_puddles.TryGetValue(key, out var last) ? last == state : state == "gone" || state == "speed x1") return;
                _puddles[key] = state;
                System.Console.WriteLine("[Start] " + line);
            }
            foreach (var puddle in FindObjectsOfType<Assets.Game.Combat.EffectPuddle.Poison.PoisonPuddle>(true))
                Print(puddle, puddle.gameObject.activeInHierarchy ? "there" : "gone", "poison puddle " + (puddle.gameObject.activeInHierarchy ? "at " + puddle.transform.position : "gone"));
            var flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
            foreach (var feet in FindObjectsOfType<Game.Scripts.Components.Feet>())
            {
                var modifiers = feet.combatSelector?.Modifiers;
                if (modifiers == null) continue;
                var poison = typeof(Game.Combat.Modifiers).GetField("poison", flags).GetValue(modifiers);
                bool poisoned = (bool)poison.GetType().GetField("_enabled", flags).GetValue(poison);
                string state = "speed x" + modifiers.Movement + (poisoned ? ", poisoned" : "");
                Print(feet, state, feet.combatSelector.Transform.name + ": " + state + " at " + feet.combatSelector.Transform.position);
            }
        }
    }
}
