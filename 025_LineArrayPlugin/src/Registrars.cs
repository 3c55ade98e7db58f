using System;
using Castle.MicroKernel.Registration;
using Castle.Windsor;

namespace LineArrayPlugin
{
    /// <summary>
    /// Registers the edit session of the top view (inserting receivers and audience areas): its
    /// toolbar items join the combined items source under ProviderKey, and it is one of the chart's
    /// editors.
    /// </summary>
    internal static class ItemsProviderRegistrar
    {
        /// <summary>The component name of the edit session, new each run like ServiceKeys.</summary>
        public static string ProviderKey { get; } = Guid.NewGuid().ToString();

        public static void Register(WindsorContainer container)
        {
            container.Register(Component.For<IItemProvider2, IMeasureProvider>().ImplementedBy<EditSession>()
                .Named(ProviderKey).LifestyleSingleton());
        }
    }

    /// <summary>
    /// Registers the factories the editing tools and the edit session build their parts with
    /// (acceptors, port connections and lookups, path finding, hit tests, placement writers).
    /// </summary>
    internal class EditorRegistrar
    {
        private readonly WindsorContainer container;

        public EditorRegistrar(WindsorContainer container)
        {
            this.container = container;
        }

        public void Register()
        {
            container.RegisterSingleton<IAcceptorProvider, DefaultActionFactory>();
            container.RegisterSingleton<IPortConnector, ModeFactory>();
            container.RegisterSingleton<IPortLookup, HandleTrackerFactory>();
            container.RegisterSingleton<IPortFinder, SoundSourceEditSessionFactory>();
            container.RegisterSingleton<IPathFinder, VenueLayoutNodeFactory>();
            container.RegisterSingleton<IPortLinker, PanelFactory>();
            container.RegisterSingleton<IPointTransform, GridSnapper>();
            container.RegisterSingleton<IHitTester, RayHitFinder>();
            container.RegisterSingleton<IPlacementWriter, LabelAdder>();
            container.RegisterSingleton<IDataReader, ItemAssigner>();
            container.RegisterSingleton<IGeometryCalculator, DimensionCreator>();
            container.RegisterSingleton<IApplierBuilder, SoundSourceStackerFactory>();
        }
    }

    /// <summary>
    /// Registers the side view's parts: the projections of the project's items (one factory a
    /// kind of item, combined into one), the shown section (the tracker over the editable
    /// section), the projection of the shown object, the view's bounds, the project summary, and
    /// the secondary properties window.
    /// </summary>
    internal static class ViewRegistrar
    {
        public static void Register(WindsorContainer container)
        {
            // The combined factory comes first, so it is the default; the collection it takes
            // gets the per-kind factories.
            container.RegisterSingleton<IProviderFactory, CompositeProjectionFactory>();
            container.RegisterSingleton<IProviderFactory, GenericProjectionFactory<ISectionItem>>();
            container.RegisterSingleton<IProviderFactory, GenericProjectionFactory<IItemContainer>>();
            container.RegisterSingleton<IProviderFactory, GenericProjectionFactory<IPlacedItem>>();
            container.RegisterSingleton<IProviderFactory, GenericProjectionFactory<ILabelItem>>();
            // The tracker comes first and takes the editable section as the plane it follows.
            container.RegisterSingleton<IBasePlane, BoundsTracker>();
            container.Register(Component.For<IBasePlane, IPlaneBounds>().ImplementedBy<EditableSection>().LifestyleSingleton());
            // The side view's projection: the host is linked to the projection of the object the
            // side view shows (the selection, Key17), made by the combined factory.
            container.Register(Component.For<IChannelNode, IProvidedItem>().ImplementedBy<ProjectionHost>().LifestyleSingleton()
                .OnCreate((kernel, host) => new ProjectionBinder(kernel.Resolve<IObjectCollection>(ServiceKeys.ComponentKey17), kernel.Resolve<IProviderFactory>(), host)));
            // The plane the side view's visuals are laid out in: the shown object's projection.
            container.RegisterSingleton<IExtentSource, WrappedModelSource>();
            container.RegisterSingleton<IBoundsProvider, ViewAdapter>();
            container.RegisterSingleton<IRange, ProjectSummary>();
            container.RegisterSingleton<IMovable, SummationOptionsCache>();
            // The plugins' secondary properties and the window that shows those of the selection.
            container.Register(Component.For<IKeyValueWriter, IKeyValueSource>().ImplementedBy<SecondaryPropertiesRegistry>().LifestyleSingleton());
            container.Register(Component.For<ITagProvider, ISecondaryPropertiesState>().ImplementedBy<SecondaryPropertiesHost>().LifestyleSingleton());
        }
    }

    /// <summary>
    /// Registers the factories of the scene nodes the views show: model nodes, the nodes of
    /// objects (expanded venue layouts) and of reported issues.
    /// </summary>
    internal static class VisualsRegistrar
    {
        public static void Register(WindsorContainer container)
        {
            container.RegisterSingleton<IPathFactory, ModelNodeFactory>();
            container.RegisterSingleton<IPathResolver, ObjectMirrorFactory>();
            container.RegisterSingleton<IPathFactoryFor, ReportIssueFactory>();
        }
    }
}
