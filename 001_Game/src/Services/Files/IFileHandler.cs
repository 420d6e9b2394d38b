/// <summary>
/// A platform's file storage: paths are resolved under the folder of a storage region.
/// </summary>
public interface IFileHandler
{
    /// <summary>
    /// The folders a path can be resolved under.
    /// </summary>
    public enum StorageRegion
    {
        PERSISTENT,
        STREAMING,
        ABSOLUTE_PATH
    }

    /// <summary>
    /// A file being written; nothing is final until Commit.
    /// </summary>
    public interface ICreateFileHandler
    {
        void Write(string value);
        void Write(byte[] value);
        void Commit();
    }

    ICreateFileHandler CreateText(string path);
    byte[] ReadAllBytes(string path, StorageRegion category = StorageRegion.PERSISTENT);
    string ReadAllText(string path, StorageRegion storageRegion);
    bool FileExists(string path, StorageRegion storageRegion);
    void WriteAllText(string path, string contents, StorageRegion storageRegion);
    void CreateDirectory(string path, StorageRegion storageRegion = StorageRegion.PERSISTENT);
    bool DirectoryExists(string path, StorageRegion storageRegion);
    void FileDelete(string path, StorageRegion region = StorageRegion.PERSISTENT);
    void DirectoryDelete(string path, bool recursive);
    void BinaryWrite(string path, string serializedValue, StorageRegion category = StorageRegion.PERSISTENT);
    string BinaryRead(string path, StorageRegion category = StorageRegion.PERSISTENT);
    string CombinePath(string path1, string path2, string path3 = "");
    string GetBasePath(StorageRegion storageRegion);
}
