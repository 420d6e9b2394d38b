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
    /// current state when it changes; the game's events that the jobs raise; and, in exploration,
    /// where the director placed the player, where the camera settles, the story objects shown, what
    /// the exploration UI shows, the actions of each story action node run, what the player holds
    /// and the item the open inventory shows.
    /// </summary>
    public class GameLog : MonoBehaviour
    {
        static readonly GameParameter[] volumes = { GameParameter.AUDIO_MASTER_VOLUME, GameParameter.AUDIO_MUSIC_VOLUME, GameParameter.AUDIO_SFX_VOLUME };
        /// <summary>The game's events that are printed when raised, with their data.</summary>
        public static readonly List<string> Events = new List<string>
        {
            "Story_Step_Updated", "Inventory_Opened", "Inventory_Closed", "Player_Pick_An_Item", "CameraPositionSensor",
            "Player_Dead", "Combat_Level_Finished", "NPC_DEAD", "BOSS_DEAD",
            "IMPORTANT_NOTIFICATION_TRIGGERED", "closedImportantNotification",
        };

        string _settings;
        bool _listening;
        string _walk;
        string _inventory;
        readonly Dictionary<StateMachineMB, string> _states = new Dictionary<StateMachineMB, string>();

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
            System.Console.WriteLine("[Start] event " + e.key + (data == " {}" ? " " + e.data : data));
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
                _listening = true;
            }
            var walker = FindObjectOfType<PlayerMovementXY>();
            string walk = walker == null || !walker.IsMoving ? "stands" : walker.IsRunning ? "runs" : "walks";
            if (walker != null && walk != _walk) System.Console.WriteLine("[Start] the player " + walk + " at " + SelectorsManager.Player.transform.position);
            _walk = walker == null ? null : walk;
            Inventory();
            foreach (var machine in FindObjectsOfType<StateMachineMB>())
            {
                if (!machine.isActiveAndEnabled || machine.stateMachine == null) continue;
                string state = machine.currentStateName;
                if (_states.TryGetValue(machine, out var last) ? last == state : state == "") continue;
                _states[machine] = state;
                System.Console.WriteLine("[Start] " + machine.name + ": " + state);
            }
            Exploration();
            Interaction();
            Overlays();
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
        void Exploration()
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

        /// <summary>Each minor notification as it shows, with its text and sprite; the important one while it shows, with its text and the button that closes it.</summary>
        void Notifications()
        {
            foreach (var toast in FindObjectsOfType<Game.Notifications.MinorNotification>(true))
            {
                if (!toast.gameObject.activeInHierarchy || toast.transform.parent.name != "Active") { _toasts.Remove(toast); continue; }
                if (_toasts.Add(toast)) System.Console.WriteLine("[Start] minor notification \"" + Text(toast.transform).Replace("\n", " ") + "\" with sprite " + toast.transform.Find("Image").GetComponent<UnityEngine.UI.Image>().sprite?.name);
            }
            var modal = FindObjectOfType<Game.Notifications.ImportantNotification>();
            if (modal != null && !modal.gameObject.activeInHierarchy) modal = null;
            string important = modal == null ? "closed" : "open: \"" + Text(modal.transform) + "\", " + (modal.backLabel.activeSelf ? "Escape" : "Return") + " closes it";
            if (important != (_important ?? "closed")) System.Console.WriteLine("[Start] the important notification is " + important);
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
    }
}
