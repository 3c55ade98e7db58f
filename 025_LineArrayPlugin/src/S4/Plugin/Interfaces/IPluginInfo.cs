namespace S4.Plugin.Interfaces
{
    /// <summary>
    /// Declared by the main type of a sound-source plugin library that can be loaded into the
    /// program's own process: SystemFileLoader.OpenLibrary looks for a type naming it (by full
    /// name, through Mono.Cecil) and opens a library without one in an isolated host instead.
    /// </summary>
    public interface IPluginInfo
    {
    }
}
