/*
 * Declares a disposable search session that matches and searches by a set of types, a registry of
 * plugin instances keyed by string, and a grouping of names by Severity2.
 */
using System.Collections.Generic;

namespace LineArrayPlugin
{
    public interface ISearchSession : System.IDisposable
    {
        string Query
        {
            get;
        }

        bool HasMatch(IEnumerable<System.Type> types);

        IEnumerable<object> Search(IEnumerable<System.Type> types, object context);
    }

    /// <summary>
    /// All three members take a string key first; Register also takes a sequence of names, and
    /// FindInstances a single name.
    /// </summary>
    internal interface IPluginLookup
    {
        System.Collections.Generic.IEnumerable<S4.Plugin.IPluginInstance> FindInstances(string key, string name);

        void Remove(string key);

        void Register(string key, S4.Plugin.IPluginInstance instance, System.Collections.Generic.IEnumerable<string> names);
    }

    public interface IGroupedNames
    {
        System.Collections.Generic.IDictionary<Severity2, System.Collections.Generic.IEnumerable<string>> NamesByKey
        {
            get;
        }

        System.Collections.Generic.IEnumerable<string> AllNames
        {
            get;
        }
    }
}
