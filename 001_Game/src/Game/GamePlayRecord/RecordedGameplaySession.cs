/*
 * Holds a recorded play session: inputs grouped by frame number, UI selection events, the highest
 * recorded frame and the scene. JsonUtility cannot serialize the dictionary, so the serialization
 * callbacks flatten it into _frames before writing and rebuild it after reading. FromName loads a
 * session by name from the recordings folder, and SaveToDisk writes a new timestamped file there.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Game.GamePlayRecord
{
    [Serializable]
    public class RecordedInputModuleEvent
    {
        public int frameNumber;
        public UnityEngine.EventSystems.EventSystem eventSystem;
        public string elementName;
    }
    
    [Serializable]
    public class RecordedGameplaySession : ISerializationCallbackReceiver
    {
        public Dictionary<int, FrameInputs> recordedInput = new Dictionary<int, FrameInputs>();
        public List<RecordedInputModuleEvent> inputModuleEvents = new List<RecordedInputModuleEvent>();
        /// <summary>
        /// Highest frame number added, with -1 meaning empty. It is a plain serialized field, so it
        /// survives saving and loading without being recomputed.
        /// </summary>
        public int lastFrame = -1;
        public CurrentGameStatus gameStatus;
        public string currentScene;
        [SerializeField] private List<RecordedFrame> _frames = new List<RecordedFrame>();

        /// <summary>
        /// Several inputs can share a frame: the first creates the frame's bucket and later ones
        /// append to it.
        /// </summary>
        public void AddFrame(RecordedFrame value)
        {
            var frameNumber = value.frameNumber;
            if (!ContainsFrame(frameNumber))
            {
                if (frameNumber > lastFrame)
                {
                    lastFrame = frameNumber;
                }
                
                recordedInput.Add(frameNumber, new FrameInputs());
            }

            recordedInput[frameNumber].Add(value);
        }

        public bool ContainsFrame(int frameNumber) => recordedInput.ContainsKey(frameNumber);

        public FrameInputs GetFrameInputs(int frame) => recordedInput[frame];

        public static RecordedGameplaySession FromName(string fileName)
        {
            var recordedGameplaySession =
                JsonUtility.FromJson<RecordedGameplaySession>(
                    Services.Files.FileService.File.ReadAllText(
                        Services.Files.FileService.Path.Combine(BasePath, fileName + ".json"),
                        IFileHandler.StorageRegion.ABSOLUTE_PATH));
            return recordedGameplaySession;
        }

        public string SaveToDisk()
        {
            var now = DateTime.UtcNow.ToString("yyyy-MM-dd HH-mm-ss");
            // The name combines the active scene with the UTC time to the second. CreateNew makes
            // the open throw if that file already exists.
            var fileName = $"{SceneManager.GetActiveScene().name}___{now}.json";
            var fullPath = Path.Combine(BasePath, fileName);
            var json = JsonUtility.ToJson(this);
            var writer = new StreamWriter(File.Open(fullPath, FileMode.CreateNew, FileAccess.ReadWrite));
            writer.Write(json);
            writer.Close();
            return json;
        }

        private static string BasePath => Path.Combine(Application.dataPath, "Game", "GamePlayRecord", "RecorderGamePlays");
        
        public void OnBeforeSerialize()
        {
            // Cleared first so serializing twice does not duplicate entries. For example, frames 3
            // and 5 with two inputs each give four entries.
            _frames.Clear();
            foreach (var pair in recordedInput)
            {
                foreach (var frame in pair.Value.inputs)
                {
                    _frames.Add(frame);
                }
            }
        }

        public void OnAfterDeserialize()
        {

            foreach (var frame in _frames)
            {
                if (!recordedInput.ContainsKey(frame.frameNumber))
                {
                    recordedInput.Add(frame.frameNumber, new FrameInputs());
                }

                recordedInput[frame.frameNumber].Add(frame);
            }

            // Emptied after rebuilding, so the dictionary is the only live copy until the next
            // serialization.
            _frames.Clear();
        }
    }
}
