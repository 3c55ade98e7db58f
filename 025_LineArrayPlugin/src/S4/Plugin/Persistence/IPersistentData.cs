namespace S4.Plugin.Persistence
{
    /// <summary>
    /// A plugin's own data, stored as bytes in the project file under the plugin's name.
    /// </summary>
    public interface IPersistentData
    {
        byte[] Data { get; set; }
    }
}
