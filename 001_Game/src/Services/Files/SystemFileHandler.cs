/*
 * Maps the IFileHandler contract onto System.IO, resolving each relative path against a Unity
 * application folder chosen by storage region. Each operation first calls GetBasePath for the
 * region, then CombinePath, then hands the full path to File or Directory. CombinePath strips
 * leading separators from rooted segments so they stay under that base. BinaryWrite and BinaryRead
 * form a pair over one length-prefixed string. CreateText returns a nested wrapper that writes
 * text and raw bytes into one persistent file until Commit closes it.
 */
using System;
using System.IO;

namespace Services.Files
{
    public class SystemFileHandler : IFileHandler
    {
        private static readonly char[] directorySeparatorChars =
        {
            Path.DirectorySeparatorChar,
            Path.AltDirectorySeparatorChar
        };

        public IFileHandler.ICreateFileHandler CreateText(string path)
        {
            // Always writes under the persistent folder, and File.CreateText replaces an existing
            // file. The returned wrapper owns the open stream until its Commit is called.
            return new SystemCreateFileHandler(File.CreateText(CombinePath(GetBasePath(IFileHandler.StorageRegion.PERSISTENT), path)));
        }

        public byte[] ReadAllBytes(string path,
            IFileHandler.StorageRegion category = IFileHandler.StorageRegion.PERSISTENT)
        {
            return File.ReadAllBytes(CombinePath(GetBasePath(category), path));
        }

        public string ReadAllText(string path, IFileHandler.StorageRegion storageRegion)
        {
            return File.ReadAllText(CombinePath(GetBasePath(storageRegion), path));
        }

        public bool FileExists(string path, IFileHandler.StorageRegion storageRegion)
        {
            return File.Exists(CombinePath(GetBasePath(storageRegion), path));
        }

        public void WriteAllText(string path, string contents, IFileHandler.StorageRegion storageRegion)
        {
            File.WriteAllText(CombinePath(GetBasePath(storageRegion), path), contents);
        }

        public void CreateDirectory(string path, IFileHandler.StorageRegion storageRegion = IFileHandler.StorageRegion.PERSISTENT)
        {
            Directory.CreateDirectory(CombinePath(GetBasePath(storageRegion), path));
        }

        public bool DirectoryExists(string path, IFileHandler.StorageRegion storageRegion)
        {
            return Directory.Exists(CombinePath(GetBasePath(storageRegion), path));
        }

        public void FileDelete(string path, IFileHandler.StorageRegion region = IFileHandler.StorageRegion.PERSISTENT)
        {
            File.Delete(CombinePath(GetBasePath(region), path));
        }

        public void DirectoryDelete(string path, bool recursive)
        {
            // Takes no region and always deletes under the persistent folder.
            Directory.Delete(CombinePath(GetBasePath(IFileHandler.StorageRegion.PERSISTENT), path), recursive);
        }

        public void BinaryWrite(string path, string serializedValue, IFileHandler.StorageRegion category = IFileHandler.StorageRegion.PERSISTENT)
        {
            using (var f = File.Open(CombinePath(GetBasePath(category), path), FileMode.OpenOrCreate))
            {
                using (var writer = new BinaryWriter(f))
                {
                    writer.Flush();
                    // BinaryWriter.Write(string) stores a length prefix before the UTF-8 bytes,
                    // which is the format that BinaryRead's ReadString expects.
                    writer.Write(serializedValue);
                    writer.Flush();
                    writer.Close();
                }
            }
        }

        public string BinaryRead(string path, IFileHandler.StorageRegion category = IFileHandler.StorageRegion.PERSISTENT)
        {
            // A missing file yields an empty string instead of an exception.
            if (!FileExists(path, category)) return string.Empty;
            using (var stream = File.Open(CombinePath(GetBasePath(category), path), FileMode.Open))
            {
                using (var reader = new BinaryReader(stream))
                {
                    return reader.ReadString();
                }
            }
        }

        public string CombinePath(string path1, string path2, string path3 = "")
        {
            // Example: base "/data" with "/saves/a.txt" becomes "/data/saves/a.txt". Without
            // MakeRelative, Path.Combine would drop the base, because a later rooted segment
            // replaces everything before it.
            return Path.Combine(path1, MakeRelative(path2), MakeRelative(path3));
        }

        private static string MakeRelative(string path)
        {
            if (!Path.IsPathRooted(path)) return path;

            // Trims only separator characters, so "/saves" loses its slash while a relative
            // segment passes through untouched.
            return path.TrimStart(directorySeparatorChars);
        }

        public string GetBasePath(IFileHandler.StorageRegion storageRegion)
        {
            switch (storageRegion)
            {
                case IFileHandler.StorageRegion.PERSISTENT:
                    return UnityEngine.Application.persistentDataPath;
                case IFileHandler.StorageRegion.STREAMING:
                    return UnityEngine.Application.streamingAssetsPath;
                // The root of the data folder's drive, so an absolute path made relative points
                // where it did.
                case IFileHandler.StorageRegion.ABSOLUTE_PATH:
                    return Path.GetPathRoot(UnityEngine.Application.dataPath);
                // Any region value not listed falls back to the persistent folder.
                default:
                    return UnityEngine.Application.persistentDataPath;
            }
        }

        public class SystemCreateFileHandler : IFileHandler.ICreateFileHandler
        {
            private readonly StreamWriter _writer;

            public SystemCreateFileHandler(StreamWriter writer)
            {
                _writer = writer;
            }

            public void Write(string value)
            {
                _writer.Write(value);
            }

            public void Write(byte[] value)
            {
                if (value == null) return;
                // Flushing first pushes buffered text to the base stream, so these bytes land
                // after the text written earlier and the file keeps call order.
                _writer.Flush();
                _writer.BaseStream.Write(value, 0, value.Length);
            }

            public void Commit()
            {
                // Closing the writer also closes the underlying file. Text still buffered in the
                // writer is written out here.
                _writer.Close();
            }
        }
    }
}
