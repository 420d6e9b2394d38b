/*
 * Drives a file handler and a player-prefs handler through their operations, with each public
 * method exercising one operation and logging its outcome. Start takes both handlers from the
 * current playing platform in GeneralSettings and shows the streaming assets path on screen. Most
 * file calls act on the same fixed path in the persistent storage region. As a result, one method
 * can create, overwrite, read, check or delete what another one wrote.
 */
using Services.PlayerPrefsServiceHandlers;
using TMPro;
using UnityEngine;

namespace SwitchTests
{
    public class NSwitchTest : MonoBehaviour
    {
        public TMP_Text text;
        
        private const string mountName = "MySave";
        private const string FILE_PATH = "/a_file";
        private const string TEXT_CONTENT = "Hola k ase?";

        /// <summary>
        /// Both handlers stay null until Start assigns them, so every public method depends on
        /// Start having run first.
        /// </summary>
        private IFileHandler _fileHandler;
        private IPlayerPrefHandler _playerPrefs;

        private void Start()
        {
            _fileHandler = GeneralSettings.playingPlatform.fileHandler;
            _playerPrefs = GeneralSettings.playingPlatform.playerPrefHandler;

            text.text = $"Streaming: {Application.streamingAssetsPath}\nPersistent: MySave";
        }
        
        public void CreateText()
        {
            DebugMessage("Create text button pressed, calling CreateText method...");
                
            // The content is written through the request object that comes back, and only then is
            // Commit called on it.
            IFileHandler.ICreateFileHandler createFileRequest = _fileHandler.CreateText(FILE_PATH);
            createFileRequest.Write(TEXT_CONTENT);
            createFileRequest.Commit();
            
            DebugMessage("Create text done!!");
        }

        public void WriteAllText()
        {
            _fileHandler.WriteAllText(FILE_PATH, "MODIFIED__{TEXT_CONTENT}__v2", IFileHandler.StorageRegion.PERSISTENT);
            DebugMessage("Done writing MODIFIED__{TEXT_CONTENT}__v2 to /a_file");
        }
        
        public void BinaryWrite()
        {
            _fileHandler.BinaryWrite(FILE_PATH, "---Binary Content---", IFileHandler.StorageRegion.PERSISTENT);
        }
        
        public void CreateDirectoryRecursive()
        {
            // BinaryWriteRecursive writes its file inside this same nested directory.
            _fileHandler.CreateDirectory("/path/sub_path", IFileHandler.StorageRegion.PERSISTENT);
        }
        
        public void BinaryWriteRecursive()
        {
            _fileHandler.BinaryWrite("/path/sub_path/file.dat", "---RECURSIVE BINARY WRITE---", IFileHandler.StorageRegion.PERSISTENT);
        }

        public void BinaryRead()
        {
            var content =_fileHandler.BinaryRead(FILE_PATH, IFileHandler.StorageRegion.PERSISTENT);
            DebugMessage($"Binary Read {content}");
        }
        
        public void FileExists()
        {
            var fileExist = _fileHandler.FileExists(FILE_PATH, IFileHandler.StorageRegion.PERSISTENT);
            DebugMessage($"Is the {FILE_PATH} already created? : {fileExist}");
        }

        public void ReadAllText()
        {
            // Checking existence first means a missing file produces a log message instead of a
            // call to ReadAllText.
            if (!_fileHandler.FileExists(FILE_PATH, IFileHandler.StorageRegion.PERSISTENT))
            {
                DebugMessage($"The file /a_file does not exists");
                return;
            }
            
            var content =_fileHandler.ReadAllText(FILE_PATH, IFileHandler.StorageRegion.PERSISTENT);
            DebugMessage($"The content of /a_file is {content}");
        }

        public void FileDelete()
        {
            _fileHandler.FileDelete(FILE_PATH, IFileHandler.StorageRegion.PERSISTENT);
        }

        public void PlayerPrefsSetInt()
        {
            _playerPrefs.SetInt("LOBO", 23);
        }

        public void PlayerPrefsGetInt()
        {
            // The key is read twice: once through the platform handler with a default of 0, and
            // once directly from Unity's PlayerPrefs. Logging both values lets you compare the two
            // stores after PlayerPrefsSetInt has stored 23.
            var val = _playerPrefs.GetInt("LOBO", 0);
            var val2 = PlayerPrefs.GetInt("LOBO");
            DebugMessage($"NATIVE VALUE {val2}");
            DebugMessage($"Read int key LOBO, value: {val}");
        }
        
        private void DebugMessage(string message)
        {
            // Every message gets a fixed bracketed prefix so these lines can be filtered in the
            // log.
            Debug.Log($"[SCRAP_RIDERS_SWITCH] {message}");
        }
    }
}
