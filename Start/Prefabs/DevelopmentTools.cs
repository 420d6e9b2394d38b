using System.Linq;
using Game.GamePlayRecord;
using Game.Scenes.Development;
using Game.Scripts.Development;
using Services.Input.Glyphs;
using Start.Prefabs.Labyrinth;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Start.Scenes.Logo;

namespace Start.Prefabs
{
    /// <summary>
    /// The development tools of every gameplay scene: the NPC hitter (with its canvas; it removes
    /// itself in a release build) and, in a development build, the glyph shown on a press and the
    /// gameplay recorder or, when UNITY_REPLAY names a recording, the recorded gameplay's player.
    /// </summary>
    public static class DevelopmentTools
    {
        public static void Build()
        {
            var hitter = new GameObject("NpcEnemyHitter");
            var canvas = Child(hitter, "Canvas");
            canvas.AddComponent<Canvas>();
            canvas.SetActive(false);
            hitter.AddComponent<NpcEnemyHitter>();
            if (!Debug.isDebugBuild) return;
            Glyph();
            var replay = System.Environment.GetEnvironmentVariable("UNITY_REPLAY");
            if (string.IsNullOrEmpty(replay)) new GameObject("InputRecorder").AddComponent<InputRecorder>();
            else new GameObject("RecorderPlayer").AddComponent<RecorderPlayer>().recordedGamePlayFile = new TextAsset(string.Empty) { name = replay };
        }

        /// <summary>
        /// The glyph shown on a press: an image whose ShowGlyphOnPress reads the keyboard's glyph
        /// table (the arrows, Return, Escape and Space have a glyph; other keys show the empty key
        /// with their name on the key label it instantiates). The sprites are blank placeholders.
        /// </summary>
        static void Glyph()
        {
            var keyboard = ScriptableObject.CreateInstance<KeyboardEntry>();
            keyboard.emptyKeySprite = Resources.Load<Sprite>("Glyphs/EmptyKey");
            keyboard.glyphs = new[] { KeyCode.UpArrow, KeyCode.DownArrow, KeyCode.LeftArrow, KeyCode.RightArrow, KeyCode.Return, KeyCode.Escape, KeyCode.Space }
                .Select(key => new GlyphEntry { elementIdentifierId = (int)key, glyph = Resources.Load<Sprite>("Glyphs/Keyboard_" + key) }).ToArray();
            var glyphs = ScriptableObject.CreateInstance<ControllerGlyphs>();
            LabyrinthParts.Set(glyphs, "keyBoard", keyboard);
            LabyrinthParts.Set(glyphs, "controllers", new ControllerEntry[0]);
            var label = new GameObject("KeyLabel");
            label.AddComponent<TextMeshProUGUI>();
            label.SetActive(false);
            EngineLoop.AddResource("Development/KeyLabel", label);
            var shown = new GameObject("GlyphOnPress");
            shown.AddComponent<Canvas>();
            shown.AddComponent<Image>();
            var show = shown.AddComponent<ShowGlyphOnPress>();
            show.controllerGlyphsCollection = glyphs;
            show.keyLabelPrefab = label;
        }
    }
}
