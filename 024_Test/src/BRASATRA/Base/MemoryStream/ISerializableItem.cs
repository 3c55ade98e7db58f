namespace BRASATRA.Base.MemoryStream
{
    /// <summary>
    /// An item that writes its fields to a typed store and reads them back, each under its base path.
    /// Both return false with a message in err when they fail.
    /// </summary>
    public interface ISerializableItem
    {
        bool WriteItem(string basePath, IDataStore destination, out string err);

        bool ReadItem(string basePath, DataStoreBase source, out string err);
    }
}
