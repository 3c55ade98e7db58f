/*
 * Declares small contracts that stand apart from each other: a typed cache lookup built from
 * bytes, a dirty flag with keyed saving of persistent data, binding workspace items to a plugin
 * module type, output-count changes, and an integer minimum and maximum.
 */
namespace LineArrayPlugin
{
    internal interface IByteLoader
    {
        CacheLookup<T> LoadFromBytes<T>(byte[] data) where T : class;
    }

    public interface IPersistenceTarget
    {
        bool IsDirty2
        {
            get;
        }

        void SaveData(string key, S4.Plugin.Persistence.IPersistentData data);
    }

    internal interface IModuleBinding<T> where T : IWorkspaceItem
    {
        S4.Plugin.PluginInstanceModuleType ModuleType
        {
            get;
        }

        void Bind(PluginRegistration registration, T item);
    }

    /// <summary>
    /// Bindings is read-only, so a set is only read as a sequence of IModuleBinding&lt;T&gt; that
    /// all share its T.
    /// </summary>
    internal interface IModuleBindingSet<T> where T : IWorkspaceItem
    {
        System.Collections.Generic.IEnumerable<IModuleBinding<T>> Bindings
        {
            get;
        }
    }

    internal interface IOutputChangeHandler
    {
        void ApplyOutputChange(IWorkspaceItem item, S4.Plugin.VDSP.ChangeOutCountOp.IChangeOutputsOperation operation);
    }

    public interface IRangeLimits
    {
        int Minimum
        {
            get;
        }

        int Maximum
        {
            get;
        }
    }
}
