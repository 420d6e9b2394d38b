using System;
using System.IO;
using System.Linq;
using Tests.Game.Combat;
using UnityEngine;
using Xunit;
using static Tests.Game.GameStart;

namespace Tests.Game
{
    /// <summary>The development tools, in a development build: gameplay recording and replay, the glyph shown on a press, the NPC hitter, the localization generator.</summary>
    public class DevelopmentToolsTests
    {
        static readonly string Recordings = Path.Combine(Application.dataPath, "Game", "GamePlayRecord", "RecorderGamePlays");

        /// <summary>
        /// Runs the test's body in a development build (and with UNITY_REPLAY set to replay, if
        /// given), then quits, as the recorder's session ends; the recording is kept only if asked.
        /// </summary>
        static void Development(Action body, string replay = null, bool keep = false)
        {
            var before = Directory.GetFiles(Recordings);
            Environment.SetEnvironmentVariable("UNITY_DEVELOPMENT_BUILD", "1");
            Environment.SetEnvironmentVariable("UNITY_REPLAY", replay);
            try
            {
                body();
                Application.Quit();
            }
            finally
            {
                Environment.SetEnvironmentVariable("UNITY_DEVELOPMENT_BUILD", null);
                Environment.SetEnvironmentVariable("UNITY_REPLAY", null);
                if (!keep) foreach (var file in Directory.GetFiles(Recordings).Except(before)) File.Delete(file);
            }
        }

        [Fact]
        public void AGameplayRecordedToItsFileReplaysTheSameWalk()
        {
            var before = Directory.GetFiles(Recordings);
            Vector3 walkedTo = default;
            Development(() =>
            {
                InventoryTests.Room();
                Input.Press(KeyCode.W);
                EngineLoop.Seconds(0.4f);
                Input.Press(KeyCode.D);
                EngineLoop.Seconds(0.3f);
                Input.Release(KeyCode.W);
                Input.Release(KeyCode.D);
                EngineLoop.Seconds(0.5f);
                walkedTo = SelectorsManager.Player.transform.position;
            }, keep: true);
            var recording = Directory.GetFiles(Recordings).Except(before).Single();
            try
            {
                var session = global::Game.GamePlayRecord.RecordedGameplaySession.FromName(Path.GetFileNameWithoutExtension(recording));
                Assert.Equal("RastRoom", session.currentScene);
                Assert.Contains(session.GetFrameInputs(session.lastFrame).inputs, i => i.buttonIdentifier == "D" && i.inputType == global::Game.GamePlayRecord.RecordedFrame.InputType.PRESSED_UP);
                Development(() =>
                {
                    InventoryTests.Room();
                    EngineLoop.Seconds(1.2f);
                    Assert.Equal(walkedTo, SelectorsManager.Player.transform.position);
                    Assert.Equal(1, StoryStepManager.GetStoryStep("main").step);
                }, Path.GetFileNameWithoutExtension(recording));
            }
            finally { File.Delete(recording); }
        }

        [Fact]
        public void APressShowsTheKeysGlyphOrTheEmptyKeyWithItsName()
        {
            Development(() =>
            {
                InventoryTests.Room();
                var image = GameObject.Find("GlyphOnPress").GetComponent<UnityEngine.UI.Image>();
                Tap(KeyCode.Return);
                Assert.Equal("Keyboard_Return", image.sprite.name);
                Tap(KeyCode.E);
                Assert.Equal("EmptyKey", image.sprite.name);
                Assert.Equal("E", image.transform.Find("KeyLabel").GetComponent<TMPro.TMP_Text>().text);
            });
        }

        [Fact]
        public void TheHitterDefeatsTheEnemiesAndFillsTheSpecialBarInADevelopmentBuildOnly()
        {
            Fight.Begin(() => Fight.Enemy(new Vector3(3f, 0f)));
            Assert.Null(GameObject.Find("NpcEnemyHitter"));
            Development(() =>
            {
                Fight.Begin(() => Fight.Enemy(new Vector3(3f, 0f)));
                Input.Press(KeyCode.LeftControl);
                Tap(KeyCode.Z, KeyCode.Q);
                Input.Release(KeyCode.LeftControl);
                EngineLoop.Seconds(0.5f);
                Assert.Contains(Fight.Log, l => l == "Killing 1 enemies");
                Assert.True(UnityEngine.Object.FindObjectOfType<NonPlayableCharacters.NpcFSM>(true).GetComponentInParent<GameCharacter>().IsDead);
                Assert.Equal(1f, UnityEngine.Object.FindObjectOfType<GameGUI.Combat.PlayerLifeBar>().transform.Find("Canvas/Elements/Container/SpecialAttack/Segments/Fill").GetComponent<UnityEngine.UI.Image>().fillAmount);
            });
        }

        [Fact]
        public void TheLocalizationGeneratorWritesEachLanguagesFileFromTheCsv()
        {
            var folder = Path.Combine(Application.streamingAssetsPath, "LOCALIZATION_FILES");
            var csv = Path.Combine(folder, "GeneratorTest.csv");
            var languages = new[] { "ES", "ENG", "FR", "IT", "DE" };
            Directory.CreateDirectory(folder);
            File.WriteAllText(csv, "Key;Spanish;Context;English;French;Italian;German\ndoor;Puerta;Hall;Door;Porte;Porta;Tür\nlamp;Lámpara;Room;Lamp;Lampe;Lampada;Lampe\n");
            try
            {
                LocalizationContentGenerator.GenerateLangKeyValueFilesFromLocalizationFiles();
                LocalizationManager.Init();
                foreach (var language in languages) LocalizationManager.LoadLocalizedText(language + "_GeneratorTest");
                Assert.Equal(new[] { "Puerta", "Lámpara" }, new[] { LocalizationManager.GetLocalizedValue("door"), LocalizationManager.GetLocalizedValue("lamp") });
                Assert.Equal("Tür", JsonUtility.FromJson<LocalizationData>(File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "DE_GeneratorTest.json"))).items[0].value);
            }
            finally
            {
                File.Delete(csv);
                foreach (var language in languages) File.Delete(Path.Combine(Application.streamingAssetsPath, language + "_GeneratorTest.json"));
            }
        }
    }
}
