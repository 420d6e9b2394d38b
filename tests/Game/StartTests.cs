/*
 * Tests the game's start-up services outside any level. Each test begins from a fresh data path
 * and a Logo run, then calls the audio, settings, saver, profile, gamepad string or localization
 * statics directly. NotedSounds wraps the installed audio provider to record played sound names.
 * The test that installs it always puts the captured provider back in a finally block, because
 * AudioService.audioProvider is shared by every later test.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Game.Initialization;
using Game.Platforms.PC;
using Game.Save;
using ScrapRiders.GameGUI.AutoSaveWarnUI;
using Services.Audio;
using Services.Files;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests.Game
{
    /// <summary>The game's start: the hooks, the logo, saved settings, saving and the shipped data.</summary>
    public class StartTests
    {
        /// <summary>The game's sound provider, noting the name of each sound played.</summary>
        class NotedSounds : IAudioProvider
        {
            /// <summary>
            /// Captures whichever provider is installed when the wrapper is built. Every call is
            /// forwarded to it, and only PlaySound also records.
            /// </summary>
            public readonly IAudioProvider provider = AudioService.audioProvider;
            public readonly List<string> played = new List<string>();
            public void Initialize() => provider.Initialize();
            public uint PlaySound(string name, GameObject emitter = null) { played.Add(name); return provider.PlaySound(name, emitter); }
            public void StopSound(string name) => provider.StopSound(name);
            public void StopSound(uint playingId) => provider.StopSound(playingId);
            public void PauseSound(string name) => provider.PauseSound(name);
            public void ResumeSound(string name) => provider.ResumeSound(name);
            public float GetParameter(string name, GameObject gameObject = null) => provider.GetParameter(name, gameObject);
            public bool SetParameter(string name, float value, GameObject gameObject = null) => provider.SetParameter(name, value, gameObject);
        }

        [Fact]
        public void TheLogoPlaysItsSoundAtOneSecondAndThenLoadsTheMainMenu()
        {
            var sounds = new NotedSounds();
            AudioService.audioProvider = sounds;
            try
            {
                GameStart.NewDataPath();
                GameStart.Run("Logo");
                // Timeline: no logo sound by 0.9 s, the sound by 1.1 s, still Logo at 2.9 s and
                // the main menu by 4.4 s.
                EngineLoop.Seconds(0.9f);
                Assert.DoesNotContain("SFX_LogoSOLBENIA", sounds.played);
                EngineLoop.Seconds(0.2f);
                Assert.Contains("SFX_LogoSOLBENIA", sounds.played);
                EngineLoop.Seconds(1.8f);
                Assert.Equal("Logo", SceneManager.GetActiveScene().name);
                EngineLoop.Seconds(1.5f);
                Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
            }
            finally { AudioService.audioProvider = sounds.provider; }
        }

        [Fact]
        public void TheStartAppliesTheSavedSettingsOrTheirDefaults()
        {
            // With no saved settings the defaults apply: music at 100, vsync off, full screen on.
            GameStart.NewDataPath();
            GameStart.Run("Logo");
            EngineLoop.Frame();
            Assert.Equal(100f, AudioService.GetParameter("Volume_MusicBus"));
            Assert.Equal(0, QualitySettings.vSyncCount);
            Assert.True(Screen.fullScreen);

            GamePropertiesInitializer.SetAudioParameter(GameParameter.AUDIO_MUSIC_VOLUME, 40f);
            GamePropertiesInitializer.SetVsyncEnabled(true);
            GamePropertiesInitializer.SetFullScreenEnabledMode(false);
            // After a quit and a fresh start, the saved music 40, vsync and windowed mode come
            // back. Master was never set and stays at its default 100.
            Application.Quit();
            GameStart.Run("Logo");
            EngineLoop.Frame();
            Assert.Equal(40f, AudioService.GetParameter("Volume_MusicBus"));
            Assert.Equal(100f, AudioService.GetParameter("Volume_MasterAudioBus"));
            Assert.Equal(1, QualitySettings.vSyncCount);
            Assert.False(Screen.fullScreen);
        }

        [Fact]
        public void GameSaverWritesLengthPrefixedJsonAndReadsItBack()
        {
            var folder = GameStart.NewDataPath();
            GameStart.Run("Logo");
            GameSaver<Steps>.Save("Story/profile_3", "status", new Steps("main", 7));
            // GameSaver writes under Saves in the data path, in the given folder, as name plus
            // .dat.
            var file = Path.Combine(folder, "Saves", "Story", "profile_3", "status.dat");
            // ReadString reads the 7-bit length prefix that BinaryWriter.Write(string) puts before
            // the text. The file is therefore that prefix followed by the JSON.
            using (var reader = new BinaryReader(File.OpenRead(file)))
                Assert.Equal("{\"name\":\"main\",\"step\":7}", reader.ReadString());

            using (var writer = new BinaryWriter(File.Create(file)))
                writer.Write("{\"name\":\"airs\",\"step\":12}");
            var read = GameSaver<Steps>.Load("Story/profile_3", "status");
            Assert.Equal(("airs", 12), (read.name, read.step));
            // A missing file loads as null rather than throwing.
            Assert.Null(GameSaver<Steps>.Load("Story/profile_3", "missing"));
        }

        [Fact]
        public void TheSaveWarningShowsOnEachSaveUntilItsClipEnds()
        {
            GameStart.NewDataPath();
            GameStart.Run("Logo");
            EngineLoop.Frames(2);
            // Searched including inactive objects, since the warning starts hidden.
            var warning = Object.FindObjectOfType<AutoSaveWarnUI>(true).gameObject;
            Assert.False(warning.activeSelf);
            GameSaver<Steps>.Save("Story/profile_1", "status", new Steps("main", 1));
            EngineLoop.Frames(2);
            Assert.True(warning.activeSelf);
            // After 2.1 s more the warning has hidden again.
            EngineLoop.Seconds(2.1f);
            Assert.False(warning.activeSelf);
        }

        [Fact]
        public void TheProfilesSaveKeepsTheStatusAndAMissingSaveKeepsTheOneInMemory()
        {
            GameStart.NewDataPath();
            GameStart.Run("Logo");
            GeneralSettings.currentProfile = 1;
            Assert.False(SaveLoadManager.ThereIsAnySavedDataInCurrentProfile(1));
            // The new game status comes from streaming assets. The scene check runs after the
            // save, on the object the save used.
            var newGame = JsonUtility.FromJson<CurrentGameStatus>(FileService.File.ReadAllText("/CheckPoints/new_game.json", IFileHandler.StorageRegion.STREAMING));
            GeneralSettings.currentGameStatus = newGame;
            SaveLoadManager.SaveCurrentStatusToFile();
            Assert.Equal("Logo", newGame.active_scene);
            Assert.True(SaveLoadManager.ThereIsAnySavedDataInCurrentProfile(1));

            GeneralSettings.currentGameStatus = null;
            SaveLoadManager.LoadFromProfile(1);
            Assert.Equal("Logo", GeneralSettings.currentGameStatus.active_scene);
            Assert.Equal("main", GeneralSettings.currentGameStatus.story_steps.steps.Single().name);

            var loaded = GeneralSettings.currentGameStatus;
            // Loading the empty profile 2 switches currentProfile but keeps the same status object
            // in memory.
            SaveLoadManager.LoadFromProfile(2);
            Assert.Same(loaded, GeneralSettings.currentGameStatus);
            Assert.Equal(2, GeneralSettings.currentProfile);
        }

        [Fact]
        public void GamePadStringsNameThePlatformsButtonAndPassUnknownKeys()
        {
            GameStart.NewDataPath();
            GameStart.Run("Logo");
            // Under the default platform submit reads Enter. With PS4, back reads Circle, and the
            // platform is restored in finally. An unknown key comes back unchanged.
            GamePadStringManager.Init();
            Assert.Equal("Enter", GamePadStringManager.GetGamePadString("submit_button"));
            var platform = GeneralSettings.currentPlatform;
            try
            {
                GeneralSettings.currentPlatform = GeneralSettings.Platform.PS4;
                Assert.Equal("Circle", GamePadStringManager.GetGamePadString("back_button"));
            }
            finally { GeneralSettings.currentPlatform = platform; }
            Assert.Equal("jump_button", GamePadStringManager.GetGamePadString("jump_button"));
        }

        [Fact]
        public void TheFirstValueLoadedForAKeyStaysUntilTheStringsAreReset()
        {
            GameStart.NewDataPath();
            GameStart.Run("Logo");
            // The first value loaded for a key wins, so ES loaded after ENG leaves the English
            // text. Init clears the strings, after which ES alone gives Spanish, and an unknown
            // key returns itself.
            LocalizationManager.Init();
            LocalizationManager.LoadLocalizedText("ENG_MainMenu");
            LocalizationManager.LoadLocalizedText("ES_MainMenu");
            Assert.Equal("Continue", LocalizationManager.GetLocalizedValue("main_menu_continue"));
            LocalizationManager.Init();
            LocalizationManager.LoadLocalizedText("ES_MainMenu");
            Assert.Equal("Continuar", LocalizationManager.GetLocalizedValue("main_menu_continue"));
            Assert.Equal("no_such_key", LocalizationManager.GetLocalizedValue("no_such_key"));
        }
    }
}
