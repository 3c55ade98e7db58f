using System;
using System.ComponentModel.Composition;
using System.Linq;
using Castle.MicroKernel;
using Castle.MicroKernel.Registration;
using Castle.Windsor;

/// <summary>
/// The program-wide locator of the user-interface services (views, message boxes, the GUI
/// framework) that code reaches without a constructor: its own container, built on first use from
/// the exported components, so that it serves the main window before AppContainer exists. Inside
/// namespace LineArrayPlugin it is global::ServiceLocator (LineArrayPlugin.ServiceLocator is the
/// edition profile's).
/// </summary>
public static class ServiceLocator
{
    private static readonly object syncRoot = new object();
    private static IWindsorContainer container;
    private static ServiceResolver resolver;
    private static Geometry.IViewMessenger views;

    /// <summary>
    /// The locator's container.
    /// </summary>
    public static IWindsorContainer Current()
    {
        lock (syncRoot)
        {
            if (container == null)
            {
                container = CreateContainer();
            }
            return container;
        }
    }

    public static IWindsorContainer GetCurrent()
    {
        return Current();
    }

    /// <summary>
    /// Resolves services by type (uaxr), for the filter controllers and the message boxes.
    /// </summary>
    public static ServiceResolver zv()
    {
        lock (syncRoot)
        {
            return resolver ?? (resolver = new ServiceResolver(Current()));
        }
    }

    public static ServiceResolver zu()
    {
        return zv();
    }

    public static ServiceResolver GetSettings()
    {
        return zu();
    }

    public static ServiceResolver GetUnits()
    {
        return zv();
    }

    /// <summary>
    /// Makes views by their interface (pohv) and the docked view hosts (pohw).
    /// </summary>
    public static Geometry.IViewMessenger riwg()
    {
        lock (syncRoot)
        {
            return views ?? (views = new ViewMessenger(Current()));
        }
    }

    private static IWindsorContainer CreateContainer()
    {
        WindsorContainer created = new WindsorContainer();
        // Components take their services through their constructors only: with any class made on
        // request, property injection would fill a view's settable properties (ActiveControl ...).
        created.Kernel.ComponentModelBuilder.RemoveContributor(created.Kernel.ComponentModelBuilder.Contributors
            .OfType<Castle.MicroKernel.ModelBuilder.Inspectors.PropertiesDependenciesModelInspector>().Single());
        created.Kernel.Resolver.AddSubResolver(new Castle.MicroKernel.Resolvers.SpecializedResolvers.CollectionResolver(created.Kernel, true));
        // The same convention as AppContainer's: every exported type under all its interfaces.
        created.Register(Classes.FromAssemblyContaining<ServiceResolver>().IncludeNonPublicTypes()
            .Where(t => t.GetCustomAttributes(false).Any(a => a is ExportAttribute))
            .WithServiceAllInterfaces().LifestyleSingleton());
        // The GUI framework (MainWindow.ImportSystemFiles): the thread that first asks for it.
        created.Register(Component.For<Geometry.GuiFramework>().ImplementedBy<ReportFactoryBase.GuiFrameworkImpl>().LifestyleSingleton());
        // Each docked view host (pohw) is a window of its own.
        created.Register(Component.For<Geometry.IFilterView>().ImplementedBy<LineArrayPlugin.FilterViewHost>().LifestyleTransient());
        // Each element of a line array gets its own row in the editor's filter panel.
        created.Register(Component.For<Geometry.IElementView>().ImplementedBy<Geometry.ElementFilterView>().LifestyleTransient());
        // Message boxes and dialogs are asked for by their class: each request gets a new one.
        created.Register(Component.For<Castle.MicroKernel.Resolvers.ILazyComponentLoader>().ImplementedBy<ConcreteClassLoader>());
        return created;
    }

    /// <summary>
    /// Registers a concrete class the first time it is asked for, as its own service, a new
    /// instance on every request.
    /// </summary>
    private class ConcreteClassLoader : Castle.MicroKernel.Resolvers.ILazyComponentLoader
    {
        public IRegistration Load(string name, Type service, Arguments arguments)
        {
            if (service == null || !service.IsClass || service.IsAbstract || service.IsGenericTypeDefinition)
            {
                return null;
            }
            return Component.For(service).ImplementedBy(service).LifestyleTransient();
        }
    }

    /// <summary>
    /// The views by interface: each request gets the view registered for it; a docked view host
    /// gets its title and its layout key as the constructor arguments "title" and "key". It is
    /// also the view finder of the side view's parts (Geometry.ngfh).
    /// </summary>
    private class ViewMessenger : Geometry.IViewMessenger, Geometry.ngfh
    {
        private readonly IWindsorContainer views;

        public ViewMessenger(IWindsorContainer views)
        {
            this.views = views;
        }

        public object pohv(Type viewType)
        {
            return views.Resolve(viewType);
        }

        public Geometry.IFilterView pohw(string title, string key)
        {
            return (Geometry.IFilterView)views.Resolve(typeof(Geometry.IFilterView), new Arguments().AddNamed("title", title).AddNamed("key", key));
        }
    }
}

/// <summary>
/// Resolves services from the locator's container by type.
/// </summary>
public class ServiceResolver
{
    private readonly IWindsorContainer container;

    public ServiceResolver(IWindsorContainer container)
    {
        this.container = container;
    }

    public T uaxr<T>()
    {
        return container.Resolve<T>();
    }

    public object Resolve(Type service)
    {
        return container.Resolve(service);
    }
}
