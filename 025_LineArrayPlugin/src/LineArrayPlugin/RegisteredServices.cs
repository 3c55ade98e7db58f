// Services AppContainer registers that no component takes yet (the module loader, the hash
// cache, the source and group registries), so they have no members.
namespace LineArrayPlugin
{
    internal interface IModuleLoader
    {
    }

    internal class ModuleLoader : IModuleLoader
    {
    }

    internal interface IHashCache
    {
    }

    internal class HashCache : IHashCache
    {
    }

    internal interface ISourceRegistry
    {
    }

    internal class SourceRegistry : ISourceRegistry
    {
    }

    internal interface IGroupRegistry
    {
    }

    internal class GroupRegistry : IGroupRegistry
    {
    }
}
