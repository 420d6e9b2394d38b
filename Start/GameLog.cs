using System.Collections.Generic;
using ElreZo.StateMachine;
using Game.Initialization;
using Outriders.Events;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Start
{
    /// <summary>
    /// Prints what the game does that it does not log itself, read from the game's own state
    /// after each frame: each scene loaded; the volumes, vsync and full screen as
    /// GamePropertiesInitializer reads them back, whenever they change; each state machine's
    /// current state when it changes; and the game's events that the jobs raise.
    /// </summary>
    public class GameLog : MonoBehaviour
    {
        static readonly GameParameter[] volumes = { GameParameter.AUDIO_MASTER_VOLUME, GameParameter.AUDIO_MUSIC_VOLUME, GameParameter.AUDIO_SFX_VOLUME };
        /// <summary>The game's events that are printed when raised, with their data.</summary>
        public static readonly List<string> Events = new List<string>
        {
            "Story_Step_Updated", "Inventory_Opened", "Inventory_Closed", "Player_Pick_An_Item", "CameraPositionSensor",
            "Player_Dead", "Combat_Level_Finished", "NPC_DEAD", "BOSS_DEAD",
            "Player_Received_Hit", "Npc_Received_Hit", "Player_Hit_An_Enemy", "Special_Attack_Charge_Changed",
            "Special_Attack_Performed", "Player_Life_Recovered", "Player_Bullet_Picked", "Shot_Done", "Npc_Grab_Thrown",
            "NPC_DEAD_COMPLETED", "NPC_RESURRECTED",
        };

        string _settings;
        bool _listening;
        string _walk;
        readonly Dictionary<StateMachineMB, string> _states = new Dictionary<StateMachineMB, string>();
        readonly Dictionary<GameCharacter, int> _lives = new Dictionary<GameCharacter, int>();
        readonly Dictionary<NonPlayableCharacters.Combat.NpcCombatFSM, Object> _slots = new Dictionary<NonPlayableCharacters.Combat.NpcCombatFSM, Object>();
        string _hud, _hudLastFrame;
        int _hudSteadyFrames;

        /// <summary>Adds the log to the scene being built, once: it survives scene loads.</summary>
        public static void Follow()
        {
            if (FindObjectOfType<GameLog>()) return;
            DontDestroyOnLoad(new GameObject("GameLog").AddComponent<GameLog>().gameObject);
        }

        void Awake() { SceneManager.sceneLoaded += Loaded; }
        void OnDestroy() { SceneManager.sceneLoaded -= Loaded; }
        void Loaded(Scene scene, LoadSceneMode mode)
        {
            System.Console.WriteLine("[Start] scene loaded: " + scene.name);
            _listening = false;
        }

        static void Raised(Outriders.Events.Event e)
        {
            string data = e.data == null || e.data is Object ? "" : " " + JsonUtility.ToJson(e.data);
            System.Console.WriteLine("[Start] event " + e.key + (data == " {}" ? Describe(e.data) : data));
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
                _listening = true;
            }
            var walker = FindObjectOfType<PlayerMovementXY>();
            string walk = walker == null || !walker.IsMoving ? "stands" : walker.IsRunning ? "runs" : "walks";
            if (walker != null && walk != _walk) System.Console.WriteLine("[Start] the player " + walk + " at " + SelectorsManager.Player.transform.position);
            _walk = walker == null ? null : walk;
            // The combat HUD, once its bars have stopped moving: life bar, special attack bar, bullets and combo counter.
            string hud = Hud();
            _hudSteadyFrames = hud == _hudLastFrame ? _hudSteadyFrames + 1 : 0;
            if (hud != null && _hudSteadyFrames == 8 && hud != _hud) System.Console.WriteLine("[Start] HUD: " + (_hud = hud));
            _hudLastFrame = hud;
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
        }
    }
}
