/*
 * Static facade that sends every file, directory and path call to one IFileHandler taken from
 * GeneralSettings.playingPlatform. The nested Path, File and Directory classes mirror the
 * System.IO shapes, so callers write FileService.File.Exists(...) and never hold a handler
 * themselves. Each method only forwards its arguments plus a storage region, and the handler turns
 * that region into a base folder, so the paths passed in are relative to that region. The handler
 * is read once when the type is initialized and then kept.
 */
namespace Services.Files
{
    public static class FileService
    {
        private static IFileHandler _fileHandler = DefaultFileHandler();
        /// <summary>
        /// The platform is asked again only while the cached field is null. Once a non-null handler
        /// is stored, it is used for the rest of the run.
        /// </summary>
        private static IFileHandler fileHandler => _fileHandler ?? (_fileHandler = DefaultFileHandler());

        private static IFileHandler DefaultFileHandler()
        {
            return GeneralSettings.playingPlatform.fileHandler;
        }

        public static string GetBasePath(IFileHandler.StorageRegion storageRegion)
        {
            return fileHandler.GetBasePath(storageRegion);
        }

        public static class Path
        {
            public static string Combine(string path1, string path2)
            {
                // The two-part form passes an empty third segment and leaves the handler to treat
                // it as absent.
                return fileHandler.CombinePath(path1, path2, "");
            }

            public static string Combine(string path1, string path2, string path3)
            {
                return fileHandler.CombinePath(path1, path2, path3);
            }
        }

        public static class File
        {
            public static bool Exists(string path, IFileHandler.StorageRegion storageRegion)
            {
                return fileHandler.FileExists(path, storageRegion);
            }

            public static string ReadAllText(string path, IFileHandler.StorageRegion storageRegion)
            {
                return fileHandler.ReadAllText(path, storageRegion);
            }

            public static byte[] ReadAllBytes(string path, IFileHandler.StorageRegion storageRegion)
            {
                return fileHandler.ReadAllBytes(path, storageRegion);
            }

            public static IFileHandler.ICreateFileHandler CreateText(string path)
            {
                return fileHandler.CreateText(path);
            }

            public static void WriteAllText(string path, string contents, IFileHandler.StorageRegion storageRegion = IFileHandler.StorageRegion.PERSISTENT)
            {
                fileHandler.WriteAllText(path, contents, storageRegion);
            }

            /// <summary>
            /// Region defaults to PERSISTENT here, in WriteAllText and in the binary methods, but
            /// File.Exists, ReadAllText and ReadAllBytes require it explicitly.
            /// </summary>
            public static void Delete(string path, IFileHandler.StorageRegion region = IFileHandler.StorageRegion.PERSISTENT)
            {
                fileHandler.FileDelete(path, region);
            }

            public static void BinaryWrite(string path, string contents, IFileHandler.StorageRegion storageRegion = IFileHandler.StorageRegion.PERSISTENT)
            {
                fileHandler.BinaryWrite(path, contents, storageRegion);
            }
            
            public static string BinaryRead(string path, IFileHandler.StorageRegion storageRegion = IFileHandler.StorageRegion.PERSISTENT)
            {
                return fileHandler.BinaryRead(path, storageRegion);
            }
        }

        public static class Directory
        {
            public static bool Exists(string path, IFileHandler.StorageRegion storageRegion)
            {
                return fileHandler.DirectoryExists(path, storageRegion);
            }

            public static void Create(string path, IFileHandler.StorageRegion storageRegion = IFileHandler.StorageRegion.PERSISTENT)
            {
                fileHandler.CreateDirectory(path, storageRegion);
            }

            /// <summary>
            /// No region is passed, so the handler alone decides which base folder the path is
            /// resolved against.
            /// </summary>
            public static void Delete(string path, bool recursive)
            {
                fileHandler.DirectoryDelete(path, recursive);
            }
        }
    }
}
