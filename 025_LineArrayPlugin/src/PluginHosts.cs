/*
 * Implements two ways of finding and instantiating plugin types that implement a set of
 * interfaces, both behind ISearchSession: HasMatch answers whether any type qualifies, and Search
 * returns the objects. IsolatedPluginHost loads the plugin into its own AppDomain through a loader
 * object created inside that domain and wraps every returned remote object in a host-side wrapper
 * chosen by interface. It registers eetl objects for the loader, for each raw instance and for
 * each wrapper, so that Dispose can call cgxk on them before unloading the domain.
 * CecilPluginLoader instead reads the assembly's metadata with Mono.Cecil to find a matching type,
 * then loads a renamed copy of the file into the current domain and instantiates it there.
 */
using S4.Plugin.TransferFunction;
using S4.Plugin.VirtualDSP.OutputFilters;
using S4.SoundSources;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LineArrayPlugin
{
    public class IsolatedPluginHost : ISearchSession, IDisposable
    {
        public string Query { get; }
        /// <summary>
        /// The steps run in a fixed order: create the domain, create the loader inside it, register
        /// the loader, set khso, and only then call iipq with the plugin assembly path.
        /// </summary>
        public IsolatedPluginHost(string pluginPath)
        {
            this.Query = pluginPath;
            string assemblyPath = PathExtensions.orny(pluginPath) + PathExtensions.ornx(pluginPath) + ".dll";
            string domainName = PathExtensions.ornx(pluginPath);
            AppDomainSetup assemblySetup = new AppDomainSetup()
            {
                ApplicationBase = PathExtensions.orny(pluginPath),
                ApplicationName = domainName
            };
            System.Security.PermissionSet permissions = new System.Security.PermissionSet(System.Security.Permissions.PermissionState.Unrestricted);
            // The new domain reuses the current domain's evidence and gets an unrestricted
            // permission set.
            this.domain = AppDomain.CreateDomain(domainName, AppDomain.CurrentDomain.Evidence, assemblySetup, permissions);
            // Creates the loader type from its own assembly file inside the new domain and returns
            // a reference usable from this domain. Calls made on that reference run in the
            // plugin's domain.
            this.loader = (eesv)this.domain.CreateInstanceFromAndUnwrap(typeof(eesv).Assembly.Location, typeof(eesv).FullName);
            // The loader is tracked like any wrapper, with the host itself as state, so Dispose
            // also reaches it.
            this.Register(new eetl(this.loader, this));
            this.loader.khso = PathExtensions.orny(System.Reflection.Assembly.GetExecutingAssembly().Location);
            this.loader.iipq(assemblyPath);
        }
        /// <summary>
        /// Does its work only once; later calls return at the disposed flag. Every registered eetl
        /// gets cgxk before the list is cleared and the domain is unloaded.
        /// </summary>
        public void Dispose()
        {
            if (this.disposed)
            {
                return;
            }
            this.disposed = true;
            foreach (eetl wrapper in this.wrappers)
            {
                wrapper.cgxk();
            }
            this.wrappers.Clear();
            // AppDomain.Unload can throw while the domain is busy, so it is retried up to 100
            // times with a 10 ms pause after each failure, about one second of waiting in all. If
            // every attempt fails, the exception is swallowed and the domain stays loaded.
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    AppDomain.Unload(this.domain);
                }
                catch
                {
                    System.Threading.Thread.Sleep(10);
                    continue;
                }
                break;
            }
        }
        /// <summary>
        /// Uses the iipq overload with an out flag, and only that flag is returned.
        /// </summary>
        public bool HasMatch(IEnumerable<Type> requiredTypes)
        {
            this.loader.iipq(requiredTypes, out bool found);

            return found;
        }
        public IEnumerable<object> Search(
            IEnumerable<Type> requiredTypes,
            object state)
        {

            // A null result means no type matched and becomes an InvalidOperationException. An
            // empty sequence comes back as an empty list.
            IEnumerable<MarshalByRefObject> instances = this.loader.iipq(requiredTypes);

            if (instances is null)
                throw new InvalidOperationException("No type in the assembly implements the requested interfaces.");


            // ToList and ConvertAll run eagerly, so every instance is wrapped and registered
            // before Search returns.
            return instances.ToList().ConvertAll(instance => this.Wrap(instance, state));
        }
        /// <summary>
        /// The list is changed under the lock. Subscribing to pjng lets a wrapper remove itself
        /// later through OnWrapperReleased.
        /// </summary>
        private void Register(eetl wrapper)
        {
            lock (this.wrappersLock)
            {
                this.wrappers.Add(wrapper);
            }
            wrapper.pjng += new Action<eetl>(this.OnWrapperReleased);
        }

        /// <summary>
        /// Unsubscribes before removing, so no further pjng from this wrapper reaches the host; the
        /// removal itself happens under the lock.
        /// </summary>
        private void OnWrapperReleased(eetl wrapper)
        {
            wrapper.pjng -= new Action<eetl>(this.OnWrapperReleased);
            lock (this.wrappersLock)
            {
                this.wrappers.Remove(wrapper);
            }
        }
        /// <summary>
        /// Registers the raw instance, then picks the wrapper from the first interface test that
        /// matches, so the order of tests decides for objects implementing several interfaces. For
        /// example, an object implementing both IReportProvider and IReportProviderV2 gets eetc.
        /// One implementing IOptimizerWithFilterExport is handled by eest.jblp.uqdu before the
        /// IOptimizationEngine test is reached. Each call therefore registers two eetl objects.
        /// </summary>
        private object Wrap(MarshalByRefObject instance, object state)
        {
            this.Register(new eetl(instance, state));
            object wrapper;
            if (instance is S4.SoundSources.DllInterfaceTypes.IConfiguration)
            {
                wrapper = new eesd((S4.SoundSources.DllInterfaceTypes.IConfiguration)instance);
            }
            else if (instance is S4.SoundSources.DllInterfaceTypes.IEmbeddedGui)
            {
                wrapper = new eesf((S4.SoundSources.DllInterfaceTypes.IEmbeddedGui)instance);
            }
            else if (instance is S4.SoundSources.DllInterfaceTypes.IMouseHandles)
            {
                wrapper = new eesq((S4.SoundSources.DllInterfaceTypes.IMouseHandles)instance);
            }
            else if (instance is S4.SoundSources.DllInterfaceTypes.ISourceProperties)
            {
                wrapper = new eeth((S4.SoundSources.DllInterfaceTypes.ISourceProperties)instance);
            }
            else if (instance is S4.SoundSources.DllInterfaceTypes.IOptimizerWithFilterExport)
            {
                wrapper = eest.jblp.uqdu((S4.SoundSources.DllInterfaceTypes.IOptimizerWithFilterExport)instance);
            }
            else if (instance is S4.SoundSources.DllInterfaceTypes.IOptimizationEngine)
            {
                wrapper = new eeso((S4.SoundSources.DllInterfaceTypes.IOptimizationEngine)instance);
            }
            else if (instance is S4.SoundSources.DllInterfaceTypes.ILinearrayPinPoints)
            {
                wrapper = new eess((S4.SoundSources.DllInterfaceTypes.ILinearrayPinPoints)instance);
            }
            else if (instance is S4.SoundSources.DllInterfaceTypes.IMessages)
            {
                wrapper = new eeti((S4.SoundSources.DllInterfaceTypes.IMessages)instance);
            }
            else if (instance is S4.SoundSources.DllInterfaceTypes.IGuiTheme)
            {
                wrapper = new eesj((S4.SoundSources.DllInterfaceTypes.IGuiTheme)instance);
            }
            else if (instance is S4.SoundSources.DllInterfaceTypes.IAutoSplay)
            {
                wrapper = new eesc((S4.SoundSources.DllInterfaceTypes.IAutoSplay)instance);
            }
            else if (instance is S4.SoundSources.DllInterfaceTypes.ISplayableSystem)
            {
                wrapper = new eetj((S4.SoundSources.DllInterfaceTypes.ISplayableSystem)instance);
            }
            else if (instance is S4.SoundSources.DllInterfaceTypes.IReportProvider)
            {
                wrapper = new eetc((S4.SoundSources.DllInterfaceTypes.IReportProvider)instance);
            }
            else if (instance is S4.SoundSources.DllInterfaceTypes.IHeightLimitEditor)
            {
                wrapper = new eesk((S4.SoundSources.DllInterfaceTypes.IHeightLimitEditor)instance);
            }
            else if (instance is AFMG.ExLicencing.Definitions.IExtendedLicencingClient)
            {
                wrapper = new eesg((AFMG.ExLicencing.Definitions.IExtendedLicencingClient)instance);
            }
            else if (instance is S4.SoundSources.ILibrary)
            {
                wrapper = new eesp((S4.SoundSources.ILibrary)instance);
            }
            else if (instance is S4.SoundSources.DllInterfaceTypes.IReportProviderV2)
            {
                wrapper = new eetd((S4.SoundSources.DllInterfaceTypes.IReportProviderV2)instance);
            }
            else
            {
                // Anything matching none of the listed interfaces, with ISignalNetworkController
                // as the last test, throws with the instance's text in the message.
                if (!(instance is S4.SoundSources.DllInterfaceTypes.ISignalNetworkController))
                {
                    throw new Exception("Cannot wrap unknown type: " + instance);
                }
                wrapper = new eetf((S4.SoundSources.DllInterfaceTypes.ISignalNetworkController)instance);
            }
            // The cast requires the chosen wrapper to be a MarshalByRefObject; otherwise
            // InvalidCastException is thrown after the raw instance was already registered.
            this.Register(new eetl((MarshalByRefObject)wrapper, state));
            return wrapper;
        }
        private readonly AppDomain domain;
        private readonly eesv loader;
        private readonly List<eetl> wrappers = new List<eetl>();
        private readonly object wrappersLock = new object();
        private bool disposed;
    }

    internal class CecilPluginLoader : ISearchSession, IDisposable
    {
        public string Query { get; private set; }
        public CecilPluginLoader(string pluginPath)
        {
            this.Query = pluginPath;
        }
        /// <summary>
        /// Nothing to release: no handle is held between calls, and the copied assembly file stays
        /// on disk.
        /// </summary>
        public void Dispose()
        {
        }
        /// <summary>
        /// Reads the assembly from Query on every call.
        /// </summary>
        public bool HasMatch(IEnumerable<Type> requiredTypes)
        {
            return (from type in this.FindTypes(requiredTypes)
                    select type).Any<Mono.Cecil.TypeDefinition>();
        }
        public IEnumerable<object> Search(IEnumerable<Type> requiredTypes, object state)
        {
            // First throws InvalidOperationException when no type matches, so HasMatch is the
            // check to make beforehand. The state argument is not used.
            string fullName = this.FindTypes(requiredTypes).First<Mono.Cecil.TypeDefinition>().FullName;
            // Returns one object repeated once per required type. With three required interfaces,
            // for example, the sequence holds the same instance three times.
            return Enumerable.Repeat<object>(this.CreateInstance(fullName), requiredTypes.Count<Type>());
        }
        /// <summary>
        /// The type needs a public parameterless constructor. If GetType finds no type with that
        /// name it returns null, and Activator.CreateInstance throws ArgumentNullException.
        /// </summary>
        private object CreateInstance(string typeName)
        {
            System.IO.FileInfo fileInfo = this.GetCopyFile();
            this.EnsureCopy(fileInfo);
            return Activator.CreateInstance(System.Reflection.Assembly.LoadFrom(fileInfo.FullName).GetType(typeName));
        }
        /// <summary>
        /// Writes the copy only when the file is absent, so an existing copy is reused even after
        /// the plugin at Query changes. The assembly name is set to the copy's file name, extension
        /// included.
        /// </summary>
        private void EnsureCopy(System.IO.FileInfo copyFile)
        {
            if (!copyFile.Exists)
            {
                Mono.Cecil.AssemblyDefinition assemblyDefinition = Mono.Cecil.AssemblyDefinition.ReadAssembly(this.Query);
                assemblyDefinition.Name.Name = copyFile.Name;
                assemblyDefinition.Write(copyFile.FullName);
            }
        }
        /// <summary>
        /// The copy sits beside the plugin and is named by the hash of the Query string followed by
        /// the original file name. A negative hash keeps its minus sign in the name.
        /// </summary>
        private System.IO.FileInfo GetCopyFile()
        {
            System.IO.FileInfo fileInfo = new System.IO.FileInfo(this.Query);
            return new System.IO.FileInfo(fileInfo.DirectoryName + System.IO.Path.DirectorySeparatorChar.ToString() + this.Query.GetHashCode().ToString() + fileInfo.Name);
        }
        /// <summary>
        /// Lazy query: the assembly is read only when the result is enumerated. Only top-level
        /// types of the main module are tested, not nested types.
        /// </summary>
        private IEnumerable<Mono.Cecil.TypeDefinition> FindTypes(IEnumerable<Type> requiredTypes)
        {
            
            return from type in Mono.Cecil.AssemblyDefinition.ReadAssembly(this.Query).MainModule.Types
                   where CecilPluginLoader.ImplementsAll(type, requiredTypes)
                   select type;
        }
        /// <summary>
        /// All returns true for an empty sequence, so with no required types every top-level type
        /// matches.
        /// </summary>
        private static bool ImplementsAll(Mono.Cecil.TypeDefinition candidate, IEnumerable<Type> requiredTypes)
        {
            System.Func<Type, bool> predicate;
            predicate = (interfaceType) => CecilPluginLoader.Implements(candidate, interfaceType);

            return requiredTypes.All(predicate);
        }
        private static bool Implements(Mono.Cecil.TypeDefinition candidate, Type interfaceType)
        {
            System.Func<Mono.Cecil.TypeReference, bool> predicate;
            predicate = (reference) => reference.FullName == interfaceType.FullName;

            // Matching compares full names and looks only at interfaces recorded on the type
            // itself; interfaces reached through a base class are not listed there.
            // Mono.Cecil lists each interface as an InterfaceImplementation holding the reference.
            return candidate.Interfaces.Select(implementation => implementation.InterfaceType).Any(predicate);
        }
    }
}
