using System.IO;
using Tests.Game;
using UnityEngine;
using Xunit;

namespace Tests.SwitchTests
{
    public class NSwitchTestTests
    {
        /// <summary>The scene's buttons, pressed from the keyboard, go through the platform's real file and preference handlers.</summary>
        [Fact]
        public void TheButtonsWriteReadAndDeleteRealFilesAndPreferences()
        {
            var folder = GameStart.NewDataPath();
            var log = GameStart.Run("SwitchTests");
            EngineLoop.Frames(2);
            var file = Path.Combine(folder, "a_file");
            GameStart.Tap(KeyCode.Return);
            Assert.Equal("Hola k ase?", File.ReadAllText(file));
            GameStart.Tap(KeyCode.DownArrow, KeyCode.Return, KeyCode.DownArrow, KeyCode.Return);
            Assert.Contains("[SCRAP_RIDERS_SWITCH] The content of /a_file is MODIFIED__{TEXT_CONTENT}__v2", log);
            GameStart.Tap(KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.Return);
            Assert.False(File.Exists(file));
            GameStart.Tap(KeyCode.DownArrow, KeyCode.Return);
            Application.Quit();
            Assert.Contains("\"LOBO\":23", File.ReadAllText(Path.Combine(folder, "PlayerPrefs.json")));
        }
    }
}
