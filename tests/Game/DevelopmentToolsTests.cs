/*
 * Runs the development-build tools end to end. Each test passes its body to Development, which
 * sets UNITY_DEVELOPMENT_BUILD, and UNITY_REPLAY when asked, then drives the game with simulated
 * keys and engine time before checking the result. The constructor points UNITY_DATA_PATH at a
 * fresh temporary folder and creates the recordings folder inside it. Because of that, the files
 * present before and after a run pick out the one recording the run saved. Dispose clears the
 * variable and deletes the folder, and the localization test handles its own streaming-assets
 * folder the same way.
 */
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
    public class DevelopmentToolsTests : IDisposable
    {
        /// <summary>The test's own data folder, where the recorder writes its recordings and its player reads them.</summary>
        readonly string _data = Path.Combine(Path.GetTempPath(), "game-data-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// The tests only list files in this folder, so a recording's name is its file name with
        /// the extension removed.
        /// </summary>
        string Recordings => Path.Combine(_data, "Game", "GamePlayRecord", "RecorderGamePlays");

        public DevelopmentToolsTests()
        {
            // This folder is created before any test runs, so the first Directory.GetFiles in
            // Development cannot fail on a missing folder.
            Directory.CreateDirectory(Recordings);
            Environment.SetEnvironmentVariable("UNITY_DATA_PATH", _data);
        }

        public void Dispose()
        {
            // The variable is cleared before the folder is deleted, so nothing that runs later in
            // the process keeps a path to a folder that is gone.
            Environment.SetEnvironmentVariable("UNITY_DATA_PATH", null);
            Directory.Delete(_data, true);
        }

        /// <summary>
        /// Runs the test's body in a development build (and with UNITY_REPLAY set to replay, if
        /// given), then quits, as the recorder's session ends. Answers the name of the recording
        /// that the run's recorder saved as it quit, or null.
        /// </summary>
        string Development(Action body, string replay = null)
        {
            // Both variables are set before the body runs, so everything the body starts sees a
            // development build. A null replay clears UNITY_REPLAY, which gives a plain recording
            // run.
            Environment.SetEnvironmentVariable("UNITY_DEVELOPMENT_BUILD", "1");
            Environment.SetEnvironmentVariable("UNITY_REPLAY", replay);
            try
            {
                // This is a snapshot of the recordings that already exist. The answer is what is
                // new after the quit, so an earlier run's recording in the same folder, such as
                // the one being replayed, is never taken for this run's.
                var before = Directory.GetFiles(Recordings);
                body();
                Application.Quit();
                // SingleOrDefault answers null when no new file appeared and throws when more than
                // one did, so a run may save at most one recording.
                return Directory.GetFiles(Recordings).Except(before).Select(Path.GetFileNameWithoutExtension).SingleOrDefault();
            }
            finally
            {
                // The variables are cleared in finally, so even a failed assertion in the body
                // leaves the later tests outside a development build.
                Environment.SetEnvironmentVariable("UNITY_DEVELOPMENT_BUILD", null);
                Environment.SetEnvironmentVariable("UNITY_REPLAY", null);
            }
        }

        [Fact]
        public void AGameplayRecordedToItsFileReplaysTheSameWalk()
        {
            // The position is captured inside the first run so that the replay can be compared
            // against it.
            Vector3 walkedTo = default;
            var recording = Development(() =>
            {
                InventoryTests.Room();
                // The walk is W for 0.4 s, then W and D together for 0.3 s, then 0.5 s after both
                // are released: 1.2 s of engine time in all. That is why the replay advances
                // exactly 1.2 s before comparing positions.
                Input.Press(KeyCode.W);
                EngineLoop.Seconds(0.4f);
                Input.Press(KeyCode.D);
                EngineLoop.Seconds(0.3f);
                Input.Release(KeyCode.W);
                Input.Release(KeyCode.D);
                EngineLoop.Seconds(0.5f);
                walkedTo = SelectorsManager.Player.transform.position;
            });
            // The recording's name starts with the scene name followed by three underscores.
            // FromName then loads the session by that name.
            Assert.StartsWith("RastRoom___", recording);
            var session = global::Game.GamePlayRecord.RecordedGameplaySession.FromName(recording);
            Assert.Equal("RastRoom", session.currentScene);
            // The last recorded frame holds the release of D, so the recording lasted at least
            // until the final key-up.
            Assert.Contains(session.GetFrameInputs(session.lastFrame).inputs, i => i.buttonIdentifier == "D" && i.inputType == global::Game.GamePlayRecord.RecordedFrame.InputType.PRESSED_UP);
            // The replay presses no keys itself. It must bring the player exactly to walkedTo and
            // set the main story step to 1.
            Development(() =>
            {
                InventoryTests.Room();
                EngineLoop.Seconds(1.2f);
                Assert.Equal(walkedTo, SelectorsManager.Player.transform.position);
                Assert.Equal(1, StoryStepManager.GetStoryStep("main").step);
            }, recording);
        }

        [Fact]
        public void APressShowsTheKeysGlyphOrTheEmptyKeyWithItsName()
        {
            Development(() =>
            {
                InventoryTests.Room();
                var image = GameObject.Find("GlyphOnPress").GetComponent<UnityEngine.UI.Image>();
                // Return has a glyph sprite of its own. E falls back to the EmptyKey sprite, with
                // the key's name written into its KeyLabel child.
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
            // This first fight runs outside Development, so the hitter object must not exist in a
            // normal build.
            Fight.Begin(() => Fight.Enemy(new Vector3(3f, 0f)));
            Assert.Null(GameObject.Find("NpcEnemyHitter"));
            Development(() =>
            {
                Fight.Begin(() => Fight.Enemy(new Vector3(3f, 0f)));
                // Left Control is held across the taps of Z and Q. The 0.5 s that follows gives
                // time for the kill, the log line and the bar update.
                Input.Press(KeyCode.LeftControl);
                Tap(KeyCode.Z, KeyCode.Q);
                Input.Release(KeyCode.LeftControl);
                EngineLoop.Seconds(0.5f);
                Assert.Contains(Fight.Log, l => l == "Killing 1 enemies");
                Assert.True(UnityEngine.Object.FindObjectOfType<NonPlayableCharacters.NpcFSM>(true).GetComponentInParent<GameCharacter>().IsDead);
                // A fillAmount of 1 on the special attack's Fill image means the bar is full.
                Assert.Equal(1f, UnityEngine.Object.FindObjectOfType<GameGUI.Combat.PlayerLifeBar>().transform.Find("Canvas/Elements/Container/SpecialAttack/Segments/Fill").GetComponent<UnityEngine.UI.Image>().fillAmount);
            });
        }

        [Fact]
        public void TheLocalizationGeneratorWritesEachLanguagesFileFromTheCsv()
        {
            // The generator reads and writes the streaming assets: here a folder of the test's own.
            var streaming = Path.Combine(Path.GetTempPath(), "streaming-" + Guid.NewGuid().ToString("N"));
            // These are the language prefixes of the generated files, for example
            // DE_GeneratorTest.json for German.
            var languages = new[] { "ES", "ENG", "FR", "IT", "DE" };
            Directory.CreateDirectory(Path.Combine(streaming, "LOCALIZATION_FILES"));
            // The CSV is semicolon-separated with a header row. Context sits between Spanish and
            // English, so "Tür" is the seventh field of the door row.
            File.WriteAllText(Path.Combine(streaming, "LOCALIZATION_FILES", "GeneratorTest.csv"), "Key;Spanish;Context;English;French;Italian;German\ndoor;Puerta;Hall;Door;Porte;Porta;Tür\nlamp;Lámpara;Room;Lamp;Lampe;Lampada;Lampe\n");
            Environment.SetEnvironmentVariable("UNITY_STREAMING_ASSETS_PATH", streaming);
            try
            {
                LocalizationContentGenerator.GenerateLangKeyValueFilesFromLocalizationFiles();
                LocalizationManager.Init();
                // Each generated file is loaded by its prefix plus the CSV's name, so all five
                // files must exist.
                foreach (var language in languages) LocalizationManager.LoadLocalizedText(language + "_GeneratorTest");
                Assert.Equal(new[] { "Puerta", "Lámpara" }, new[] { LocalizationManager.GetLocalizedValue("door"), LocalizationManager.GetLocalizedValue("lamp") });
                // The German file is parsed directly. Its first item is the CSV's first data row,
                // door, so the output keeps the CSV's row order.
                Assert.Equal("Tür", JsonUtility.FromJson<LocalizationData>(File.ReadAllText(Path.Combine(streaming, "DE_GeneratorTest.json"))).items[0].value);
            }
            finally
            {
                Environment.SetEnvironmentVariable("UNITY_STREAMING_ASSETS_PATH", null);
                // The streaming-assets variable and the folder are both reset in finally, so a
                // failure above still cleans up.
                Directory.Delete(streaming, true);
            }
        }
    }
}
