using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace LineArrayPlugin
{
    /// <summary>
    /// Lives in a plugin's own AppDomain (IsolatedPluginHost creates it there): loads the plugin
    /// assembly and makes instances of its types that implement the interfaces the host asks for.
    /// Assemblies the plugin needs from the host are looked up in khso.
    /// </summary>
    public class eesv : MarshalByRefObject
    {
        private readonly List<Assembly> assemblies = new List<Assembly>();
        private string hostDirectory;

        public eesv()
        {
            AppDomain.CurrentDomain.AssemblyResolve += OnAssemblyResolve;
        }

        /// <summary>
        /// The host program's directory.
        /// </summary>
        public string khso
        {
            get { return hostDirectory; }
            set { hostDirectory = value; }
        }

        /// <summary>
        /// Loads the plugin assembly.
        /// </summary>
        public void iipq(string assemblyPath)
        {
            assemblies.Add(Assembly.LoadFrom(assemblyPath));
        }

        /// <summary>
        /// Whether some type of the plugin implements every required interface.
        /// </summary>
        public void iipq(IEnumerable<Type> requiredTypes, out bool found)
        {
            found = FindTypes(requiredTypes.ToList()).Any();
        }

        /// <summary>
        /// One new instance of each plugin type that implements every required interface, or null
        /// when there is none.
        /// </summary>
        public IEnumerable<MarshalByRefObject> iipq(IEnumerable<Type> requiredTypes)
        {
            List<Type> matches = FindTypes(requiredTypes.ToList()).ToList();
            if (matches.Count == 0)
            {
                return null;
            }
            return matches.Select(type => (MarshalByRefObject)Activator.CreateInstance(type)).ToArray();
        }

        /// <summary>
        /// The loader stays alive as long as its domain.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        private IEnumerable<Type> FindTypes(IList<Type> requiredTypes)
        {
            return assemblies
                .SelectMany(assembly => assembly.GetTypes())
                .Where(type => type.IsClass && !type.IsAbstract && requiredTypes.All(required => required.IsAssignableFrom(type)));
        }

        private Assembly OnAssemblyResolve(object sender, ResolveEventArgs args)
        {
            if (string.IsNullOrEmpty(hostDirectory))
            {
                return null;
            }
            string path = Path.Combine(hostDirectory, new AssemblyName(args.Name).Name + ".dll");
            return File.Exists(path) ? Assembly.LoadFrom(path) : null;
        }
    }
}
