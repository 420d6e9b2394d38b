/*
 * xUnit tests that launch the "SwitchTests" scene against a fresh data folder and drive it with
 * simulated key taps. They check the files the scene leaves in that folder, the lines it writes to
 * the returned log, and particle counts after simulated time.
 */
using System.IO;
using Tests.Game;
using UnityEngine;
using Xunit;

namespace Tests.SwitchTests
{
    public class NSwitchTestTests
    {
        /// <summary>
        /// BinaryReader.ReadString reads a length-prefixed string, so this matches files written
        /// with BinaryWriter.Write(string). The using block closes the file again.
        /// </summary>
        static string ReadBinary(string path)
        {
            using (var reader = new BinaryReader(File.OpenRead(path)))
                return reader.ReadString();
        }

        /// <summary>Each of the scene's buttons, pressed from the keyboard in turn, goes through the platform's real file and preference handlers.</summary>
        [Fact]
        public void EachButtonWritesReadsOrDeletesRealFilesAndPreferences()
        {
            var folder = GameStart.NewDataPath();
            var log = GameStart.Run("SwitchTests");
            EngineLoop.Frames(2);
            var file = Path.Combine(folder, "a_file");
            // Moves the selection one button down and presses it, so every step depends on the
            // scene's button order and on the file state left by the step before.
            void Next() => GameStart.Tap(KeyCode.DownArrow, KeyCode.Return);

            // The first press needs no arrow because the first button starts selected.
            GameStart.Tap(KeyCode.Return);
            Assert.Equal("Hola k ase?", File.ReadAllText(file));
            Next();
            Assert.Equal("MODIFIED__{TEXT_CONTENT}__v2", File.ReadAllText(file));
            Next();
            Assert.Contains("[SCRAP_RIDERS_SWITCH] The content of /a_file is MODIFIED__{TEXT_CONTENT}__v2", log);
            Next();
            Assert.Contains("[SCRAP_RIDERS_SWITCH] Is the /a_file already created? : True", log);
            Next();
            Assert.Equal("---Binary Content---", ReadBinary(file));
            Next();
            Assert.Contains("[SCRAP_RIDERS_SWITCH] Binary Read ---Binary Content---", log);
            Next();
            Assert.True(Directory.Exists(Path.Combine(folder, "path", "sub_path")));
            Next();
            Assert.Equal("---RECURSIVE BINARY WRITE---", ReadBinary(Path.Combine(folder, "path", "sub_path", "file.dat")));
            Next();
            Assert.False(File.Exists(file));
            // This press has no check of its own. The next press's log line shows the int key's
            // value.
            Next();
            Next();
            Assert.Contains("[SCRAP_RIDERS_SWITCH] Read int key LOBO, value: 23", log);
        }

        [Fact]
        public void TheBurstControllerEmitsOneParticleEveryTwoSeconds()
        {
            GameStart.NewDataPath();
            GameStart.Run("SwitchTests");
            var particles = Object.FindObjectOfType<ParticleSystem>();
            // Bursts at 2s, 4s and 6s give 0 particles at 1.9s, 1 at 2.1s and 3 at 6.1s, so
            // earlier particles must still be alive when counted.
            EngineLoop.Seconds(1.9f);
            Assert.Equal(0, particles.particleCount);
            EngineLoop.Seconds(0.2f);
            Assert.Equal(1, particles.particleCount);
            EngineLoop.Seconds(4f);
            Assert.Equal(3, particles.particleCount);
        }
    }
}
