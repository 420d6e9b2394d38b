/*
 * Static JSON save storage in the persistent region, with one file per category and name under a
 * Saves folder and a .dat extension. Save creates the folder and the category subfolder as needed,
 * serializes with JsonUtility, raises a before-save event, then writes. Load, the delete methods
 * and the existence check build the same Saves/category/name.dat path. Save accepts any object,
 * while Load deserializes to T.
 */
using Outriders.Events;
using Services.Files;
using UnityEngine;

namespace Game.Save
{
    public static class GameSaver<T>
    {
        private const string folderName = "Saves";
        private const string fileExtension = ".dat";
        private const IFileHandler.StorageRegion FILE_REGION = IFileHandler.StorageRegion.PERSISTENT;

        public const string BEFORE_SAVE_EVENT = "BEFORE_SAVE_GAME";
        
        /// <summary>
        /// Unlike the other members, which pass relative paths to FileService together with a
        /// region, this builds a base-path-prefixed path.
        /// </summary>
        public static string GetSavesFolderPath => FileService.GetBasePath(IFileHandler.StorageRegion.PERSISTENT) + "/" + folderName;
        
        public static void Save(string category, string fileName, object value)
        {
            // Both directory levels are created before the write, so a first save into a new
            // category works.
            if (!FileService.Directory.Exists(folderName, FILE_REGION))
            {
                FileService.Directory.Create(folderName, FILE_REGION);
            }
            
            var categoryPath = FileService.Path.Combine(folderName, category);
            
            if (!FileService.Directory.Exists(categoryPath, FILE_REGION))
            {
                FileService.Directory.Create(categoryPath, FILE_REGION);
            }
            
            var path = FileService.Path.Combine(categoryPath, AddFileExtension(fileName));
            // The content is serialized before listeners are notified, so changes listeners make
            // during the event are not part of this write.
            var content = JsonUtility.ToJson(value);
            
            //NOTIFY BEFORE SAVE EVENTS
            
            try
            {
                // Exceptions that reach this call are logged, and the file is still written
                // afterwards.
                EventQueue.instance.NotifyEventAsync(BEFORE_SAVE_EVENT, null);
            }
            catch (System.Exception e)
            {
                Debug.LogError("Error in before save listeners "+e.Message);
            }

            FileService.File.BinaryWrite(path, content, FILE_REGION);
        }

        public static T Load(string category, string fileName)
        {
            // A missing file gives default(T): null for reference types, zeroed values for
            // structs.
            if (!SaveExists(category, fileName))
            {
                return default(T);
            }

            var path = FileService.Path.Combine(folderName, category, AddFileExtension(fileName));
            var f = FileService.File.BinaryRead(path, FILE_REGION);
            var value = JsonUtility.FromJson<T>(f);
            return value;
        }

        public static void DeleteSaveFile(string category, string fileName)
        {
            if (!SaveExists(category, fileName))
            {
                return;
            }
            
            var path = FileService.Path.Combine(folderName, category, AddFileExtension(fileName));
            FileService.File.Delete(path, FILE_REGION);
        }

        public static void DeleteAllSavesFromCategory(string category)
        {
            if (!FileService.Directory.Exists(folderName, FILE_REGION))
            {
                return;
            }

            var path =  FileService.Path.Combine(folderName, category);
            
            if (!FileService.Directory.Exists(path, FILE_REGION))
            {
                return;
            }
            
            // The recursive delete removes every save file in the category along with the folder.
            FileService.Directory.Delete(path, true);
        }

        public static bool SaveExists(string category, string fileName)
        {
            return FileService.File.Exists(FileService.Path.Combine(folderName, category, AddFileExtension(fileName)), FILE_REGION);
        }

        public static string GetGenericSavePath(string category)
        {
            return FileService.Path.Combine(folderName, category);
        }

        private static string AddFileExtension(string fileName)
        {
            return fileName + fileExtension;
        }
    }
}
