/*
 * Builds the application's Castle Windsor container from objects the host hands in, then resolves
 * AppServices, the root from which Windsor builds the rest of the object graph on demand. The
 * constructor only stores the host objects, creates two state stores and creates the container
 * with a collection sub-resolver. ResolveRoot runs RegisterAll, which calls an optional static
 * hook, registers components directly, through registrar classes and through export-attribute
 * scans, then calls a second hook. Many services have several implementations. Named keys from
 * ServiceKeys pin a chosen one into a given constructor parameter, while an unpinned dependency
 * gets Windsor's default, the first registration made for that service. Dispose disposes the
 * container and the components it tracks.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Forms;
using Castle.MicroKernel.Registration;
using Castle.Windsor;
using PathProvider = LineArrayPlugin.ViewNodeFactory;
// The FIR writer's channels to the amplifier platform's service (018).
using ChannelFactory = ChannelProvider;
using DefaultChannelFactory = ArmoniaChannelProvider;

namespace LineArrayPlugin
{
    /// <summary>
    /// Owns one WindsorContainer for its whole life. Call ResolveRoot, or RegisterAll, once per
    /// instance: the explicitly named registrations, such as ServiceKeys.ComponentKey27, would be
    /// made a second time, and Windsor rejects a duplicate component name with an exception.
    /// </summary>
    internal class AppContainer : IDisposable
    {
        private readonly IDiagram diagram;
        private readonly ColorSpectrumModel colorSpectrumModel;
        private readonly IObjectCollection connectorObjects;
        /// <summary>
        /// Created in the constructor rather than passed in, and registered as ComponentKey16.
        /// AudienceAreaOverlayFactory takes it as its third IObjectCollection.
        /// </summary>
        private readonly IObjectCollection secondStateStore;
        /// <summary>
        /// Created in the constructor and registered as ComponentKey15, the second
        /// IObjectCollection that AudienceAreaOverlayFactory takes.
        /// </summary>
        private readonly IObjectCollection firstStateStore;
        private readonly Geometry.IViewMessenger viewMessenger;
        private readonly IObjectCollection coverageObjects;
        /// <summary>
        /// Created in the constructor, filled by RegisterAll and disposed by Dispose. GetContainer
        /// hands out this same object.
        /// </summary>
        private readonly WindsorContainer container;
        private readonly MappingToggleState mappingToggleState;
        private readonly IDocumentContext documentContext;
        private readonly UndoRedoHandler undoRedoHandler;
        /// <summary>
        /// Registered near the end as ComponentKey13, the IObjectCollection that most pinned
        /// constructor parameters in this class name.
        /// </summary>
        private readonly IObjectCollection primaryObjects;
        /// <summary>
        /// Not registered as a service of its own. It only becomes the Action constructor value of
        /// ActionActivator, the IActivator component.
        /// </summary>
        private readonly Action activationAction;
        private readonly IDockPanel dockPanel;
        private readonly ToolStripStatusLabel statusLabel;
        /// <summary>
        /// Never registered as an instance. It is only passed to
        /// CoreComponentRegistrar.RegisterHost, so IChangeSource dependencies resolved here get the
        /// BackgroundCalculator components unless that registrar adds something else.
        /// </summary>
        private readonly IChangeSource changeSource;
        private readonly IProjectInfo projectInfo;
        private readonly DatabaseService databaseService;
        private readonly ISettingsHolder settingsHolder;
        private readonly IQueryObjectFactory queryObjectFactory;
        private readonly ISnapshotFactory snapshotFactory;
        private readonly IArchiveCodec archiveCodec;
        private readonly IChangeReceiver changeReceiver;
        private readonly ICalculatorHost calculatorHost;

        /// <summary>
        /// Static, so one value is shared by every AppContainer in the process. Set it before
        /// ResolveRoot runs, because RegisterAll reads it only once, at its start or its end.
        /// </summary>
        private static Action<WindsorContainer> beforeRegistration;
        private static Action<WindsorContainer> afterRegistration;

        /// <summary>
        /// Nothing is registered here. Registration waits for RegisterAll, so hooks set after
        /// construction but before ResolveRoot still take effect.
        /// </summary>
        public AppContainer(
            Geometry.IViewMessenger viewMessenger,
            IDockPanel dockPanel,
            IDocumentContext documentContext,
            UndoRedoHandler undoRedoHandler,
            MappingToggleState mappingToggleState,
            IObjectCollection primaryObjects,
            IObjectCollection connectorObjects,
            IObjectCollection coverageObjects,
            ColorSpectrumModel colorSpectrumModel,
            IDiagram diagram,
            ToolStripStatusLabel statusLabel,
            Action activationAction,
            ICalculatorHost calculatorHost,
            IChangeSource changeSource,
            IProjectInfo projectInfo,
            DatabaseService databaseService,
            ISettingsHolder settingsHolder,
            IQueryObjectFactory queryObjectFactory,
            ISnapshotFactory snapshotFactory,
            IArchiveCodec archiveCodec,
            IChangeReceiver changeReceiver)
        {
            this.viewMessenger = viewMessenger;
            this.dockPanel = dockPanel;
            this.documentContext = documentContext;
            this.undoRedoHandler = undoRedoHandler;
            this.mappingToggleState = mappingToggleState;
            this.primaryObjects = primaryObjects;
            this.connectorObjects = connectorObjects;
            this.coverageObjects = coverageObjects;
            this.colorSpectrumModel = colorSpectrumModel;
            this.diagram = diagram;
            this.statusLabel = statusLabel;
            this.activationAction = activationAction;
            this.calculatorHost = calculatorHost;
            this.changeSource = changeSource;
            this.projectInfo = projectInfo;
            this.databaseService = databaseService;
            this.settingsHolder = settingsHolder;
            this.queryObjectFactory = queryObjectFactory;
            this.snapshotFactory = snapshotFactory;
            this.archiveCodec = archiveCodec;
            this.changeReceiver = changeReceiver;
            // Two separate StateStoreImpl objects, so ComponentKey15 and ComponentKey16 never
            // share state even though they have the same type.
            firstStateStore = new StateStoreImpl();
            secondStateStore = new StateStoreImpl();
            container = new WindsorContainer();
            // With the collection sub-resolver, a constructor parameter of type IEnumerable, array
            // or list of a service receives every component registered for that service, not just
            // the default. Passing true injects an empty collection when none is registered,
            // instead of leaving the dependency unresolvable.
            container.Kernel.Resolver.AddSubResolver(new Castle.MicroKernel.Resolvers.SpecializedResolvers.CollectionResolver(container.Kernel, true));
        }

        /// <summary>
        /// The hook gets the container when nothing is registered in it yet except the
        /// sub-resolver. Anything it registers comes first, so it becomes the default for its
        /// services. If it is named by a type's full name, the export scans skip that type.
        /// </summary>
        internal static Action<WindsorContainer> BeforeRegistration
        {
            get { return beforeRegistration; }
            set { beforeRegistration = value; }
        }

        /// <summary>
        /// The hook runs after every registration, including the instance collections. A second
        /// implementation added here for an existing service does not become the default, because
        /// Windsor keeps the first registration as the default unless a registration is marked as
        /// default.
        /// </summary>
        internal static Action<WindsorContainer> AfterRegistration
        {
            get { return afterRegistration; }
            set { afterRegistration = value; }
        }

        /// <summary>
        /// Disposing the container decommissions the components it created and tracks, including
        /// the IChartContainer built in RegisterGui, whose factory registration leaves its
        /// lifecycle to the container.
        /// </summary>
        public void Dispose()
        {
            container.Dispose();
        }

        /// <summary>
        /// The first call registers everything and then resolves the root.
        /// </summary>
        public AppServices ResolveRoot()
        {
            RegisterAll();
            // Dependencies are resolved only now. A registration that names a component key nobody
            // registered, or a factory cast that fails, surfaces as an exception here rather than
            // inside RegisterAll.
            return container.Resolve<AppServices>();
        }

        /// <summary>
        /// Objects resolved through the returned container share their singletons with the
        /// AppServices graph. The container stays owned by this AppContainer, and Dispose disposes
        /// it.
        /// </summary>
        public IWindsorContainer GetContainer()
        {
            return container;
        }

        /// <summary>
        /// Windsor resolves on demand, so a registration may name a component that is registered
        /// later. For example, ComponentKey12 to ComponentKey16 are pinned throughout but only
        /// registered by RegisterObjectCollections near the end. Order matters in only two ways:
        /// where several registrations share a service, the earliest becomes the default, and the
        /// export scans skip component names that earlier steps already took.
        /// </summary>
        internal void RegisterAll()
        {
            InvokeBeforeRegistration();
            // Runs straight after the before hook, so the marked types take their names before any
            // scan checks HasComponent.
            RegisterMarkedComponents();
            // Runs this early so that SelectionCollection (ComponentKey17) is the first
            // IObjectCollection and SelectionTracker2 the first IItemCollection2 of
            // IItemContainer, which makes them the defaults for unpinned parameters.
            RegisterSelection();
            // Host objects are registered before the export scans, so they stay the defaults for
            // their interfaces even if an exported class implements the same interface.
            RegisterInstances();
            // Registering AppServices itself early only fixes its component name and overrides.
            // Its dependencies are still resolved at ResolveRoot.
            RegisterAppServices();
            // Only the presence of a MEF export attribute is checked. Its contract name and type
            // are ignored, and every interface the class implements becomes a service. Passing
            // false skips inherited attributes, so a class whose export is declared only on a base
            // type is not picked up. ComponentExportAttribute is an export attribute too, so the
            // types the marked scan registered are skipped (Windsor rejects a second component of
            // the same name).
            container.Register(Classes.FromThisAssembly().IncludeNonPublicTypes().Where(t => t.GetCustomAttributes(false).Any(a => a is ExportAttribute) && !container.Kernel.HasComponent(t.FullName))
                .WithServiceAllInterfaces().LifestyleSingleton());
            // Unlike the neighbouring scans, this one omits IncludeNonPublicTypes, so only public
            // exported types in that assembly are registered. These assemblies are now this one,
            // so each scan skips the types an earlier scan registered (Windsor rejects a second
            // component of the same name).
            container.Register(Classes.FromAssemblyContaining<DialogModule>().Where(t => t.GetCustomAttributes(false).Any(a => a is ExportAttribute) && !container.Kernel.HasComponent(t.FullName)).WithServiceAllInterfaces().LifestyleSingleton());
            container.Register(Classes.FromAssemblyContaining<PluginModule>().IncludeNonPublicTypes().Where(t => t.GetCustomAttributes(false).Any(a => a is ExportAttribute) && !container.Kernel.HasComponent(t.FullName))
                .WithServiceAllInterfaces().LifestyleSingleton());
            container.Register(Classes.FromAssemblyContaining<ssogw.OrientationModule>().IncludeNonPublicTypes().Where(t => t.GetCustomAttributes(false).Any(a => a is ExportAttribute) && !container.Kernel.HasComponent(t.FullName))
                .WithServiceAllInterfaces().LifestyleSingleton());
            container.Register(Classes.FromAssemblyContaining<AppHost.HostModule>().IncludeNonPublicTypes().Where(t => t.GetCustomAttributes(false).Any(a => a is ExportAttribute) && !container.Kernel.HasComponent(t.FullName))
                .WithServiceAllInterfaces().LifestyleSingleton());
            container.Register(Classes.FromAssemblyContaining<s4fsg.GuiModule>().IncludeNonPublicTypes().Where(t => t.GetCustomAttributes(false).Any(a => a is ExportAttribute) && !container.Kernel.HasComponent(t.FullName))
                .WithServiceAllInterfaces().LifestyleSingleton());
            // Through the using aliases, this registers the ChannelProvider service implemented by
            // ArmoniaChannelProvider.
            ContainerExtensions.RegisterSingleton<ChannelFactory, DefaultChannelFactory>(container);
            ContainerExtensions.RegisterSingleton<Geometry.IViewFactory, ReportFactoryBase.ViewFactory>(container);
            ContainerExtensions.RegisterSingleton<Geometry.IEditorViewFactory, ReportFactoryBase.EditorViewFactory>(container);
            // ModuleRegistrar adds its registrations at this point in the order. Anything it
            // registers for a service already registered above does not become that service's
            // default.
            ModuleRegistrar.RegisterModules(container);
            RegisterModuleConfiguration();
            RegisterProjectCollections();
            RegisterItemSources();
            RegisterEditingComponents();
            RegisterEditors();
            RegisterViews();
            RegisterChartPresenter();
            RegisterCanvas();
            RegisterVisualization();
            RegisterConnectorVisuals();
            RegisterObservers();
            RegisterGui();
            RegisterViewServices();
            RegisterDirectSound();
            RegisterImageExport();
            RegisterCalculation();
            RegisterHost();
            RegisterCoreComponents();
            RegisterElementFactory();
            RegisterHashing();
            RegisterConnections();
            RegisterApplicationServices();
            RegisterSourceComponents();
            RegisterBuilders();
            RegisterModelServices();
            RegisterMapping();
            // SecondaryRegistrar runs after the view, GUI and calculation steps, so the defaults
            // those steps set win over any second registration it makes for the same services.
            SecondaryRegistrar.RegisterSecondary(container);
            // These two scans come after nearly all explicit registrations. An exported class here
            // that implements an interface already registered above only joins that interface's
            // collection and does not become its default.
            container.Register(Classes.FromAssemblyContaining<HandlerModule>().Where(t => t.GetCustomAttributes(false).Any(a => a is ExportAttribute) && !container.Kernel.HasComponent(t.FullName)).WithServiceAllInterfaces()
                .LifestyleSingleton());
            container.Register(Classes.FromAssemblyContaining<ReportFactoryBase.CommandModule>().Where(t => t.GetCustomAttributes(false).Any(a => a is ExportAttribute) && !container.Kernel.HasComponent(t.FullName)).WithServiceAllInterfaces()
                .LifestyleSingleton());
            // These four ssogw sources are registered for sssogi interfaces, one implementation
            // each, with no pinned dependencies.
            ContainerExtensions.RegisterSingleton<sssogi.IOrientationSource, ssogw.OrientationSource>(container);
            ContainerExtensions.RegisterSingleton<sssogi.ISplayBoxSource, ssogw.SplayBoxSource>(container);
            ContainerExtensions.RegisterSingleton<sssogi.IPositionSource, ssogw.PositionSource>(container);
            ContainerExtensions.RegisterSingleton<sssogi.IRotationSource, ssogw.RotationSource>(container);
            RegisterSelectionCommand();
            // ComponentKey27 and ComponentKey28 are two IEditTransactionFactory components, and
            // both read the ComponentKey13 collection. Because ComponentKey27 is registered first
            // of the two, it is the default for an unpinned IEditTransactionFactory unless an
            // earlier step registered that service.
            container.Register(Component.For<IEditTransactionFactory>().ImplementedBy<AreaPresenterFactory>().Named(ServiceKeys.ComponentKey27)
                .DependsOn(Dependency.OnComponent(typeof(IObjectCollection), ServiceKeys.ComponentKey13)).LifestyleSingleton());
            container.Register(Component.For<IEditTransactionFactory>().ImplementedBy<SourceEditTransactionFactory>().Named(ServiceKeys.ComponentKey28)
                .DependsOn(Dependency.OnComponent(typeof(IObjectCollection), ServiceKeys.ComponentKey13)).LifestyleSingleton());
            // Comes after ComponentKey27 and ComponentKey28 only by convention. The pins it sets
            // are looked up by name when SourceRefProvider is first resolved.
            RegisterSourceRefProvider();
            ContainerExtensions.RegisterSingleton<IHistory, ProfileCommands>(container);
            // No lifestyle is given, so Windsor's default, singleton, applies. The same host
            // Action is passed every time, and there is only one ActionActivator.
            container.Register(Component.For<IActivator>().ImplementedBy<ActionActivator>()
                .DependsOn(Dependency.OnValue<System.Action>(activationAction)));
            ContainerExtensions.RegisterSingleton<IProducer2, MappingPointsDataObjectFactory>(container);
            // Pinned to ComponentKey36 (SimulationSettingsData). Without the pin it would get the
            // default IEnabledSource, which, among the registrations in RegisterCalculation, is
            // ComponentKey35 (MappingSettingsDataObject), because that one is registered first.
            container.Register(Component.For<IEntryTracker>().ImplementedBy<ReceiverMappingSession>()
                .DependsOn(Dependency.OnComponent(typeof(IEnabledSource), ServiceKeys.ComponentKey36)).LifestyleSingleton());
            ContainerExtensions.RegisterSingleton<Geometry.IViewFactory2, ReportFactoryBase.AutoSplayViewFactory>(container);
            ContainerExtensions.RegisterSingleton<IReader2, SystemDefinitionProvider>(container);
            ContainerExtensions.RegisterSingleton<IInstantiatorTry, LicensedSourceFactory>(container);
            ContainerExtensions.RegisterSingleton<IFlagCheck, LicenseValidator>(container);
            ContainerExtensions.RegisterSingleton<IStringLookup, BaseLicenseChecking>(container);
            container.Register(Component.For<IWireBuilder>().ImplementedBy<Box2DCaseVisuFactory>()
                .DependsOn(Dependency.OnComponent(typeof(IObjectCollection), ServiceKeys.ComponentKey13)).LifestyleSingleton());
            container.Register(Component.For<IWireFactory>().ImplementedBy<ElementVisuFactory>()
                .DependsOn(Dependency.OnComponent(typeof(IObjectCollection), ServiceKeys.ComponentKey13)).LifestyleSingleton());
            // Uses the System.IO.Abstractions file system over the real disk. Because the first
            // registration wins, a different IFileSystem registered in BeforeRegistration would
            // become the default instead.
            ContainerExtensions.RegisterSingleton<System.IO.Abstractions.IFileSystem, System.IO.Abstractions.FileSystem>(container);
            // The PathProvider using alias makes ViewNodeFactory the implementation of
            // IPathProvider.
            ContainerExtensions.RegisterSingleton<IPathProvider, PathProvider>(container);
            // SelectedSourceFinder reads the project selection (ComponentKey18,
            // ProjectSelectionService), not the default IObjectCollection, which is
            // SelectionCollection.
            container.Register(Component.For<ITryParser>().ImplementedBy<SelectedSourceFinder>()
                .DependsOn(Dependency.OnComponent(typeof(IObjectCollection), ServiceKeys.ComponentKey18)).LifestyleSingleton());
            ContainerExtensions.RegisterSingleton<ITryLookup, BoxElementFilter>(container);
            ContainerExtensions.RegisterSingleton<IRefreshable, LogoSyncer>(container);
            ContainerExtensions.RegisterSingleton<IAuditLogger, ModalHostFactory>(container);
            // Pinned to ComponentKey26 (ItemContainerCollection). Unpinned, the parameter would
            // receive SelectionTracker2, because RegisterSelection registers that one well before
            // RegisterProjectCollections registers ComponentKey26.
            container.Register(Component.For<IAudienceAreaProvider>().ImplementedBy<AudienceAreasFactory>()
                .DependsOn(Dependency.OnComponent(ContainerExtensions.ParameterNameOf<IItemCollection2<IItemContainer>>(typeof(AudienceAreasFactory), 0, 0), ServiceKeys.ComponentKey26)).LifestyleSingleton());
            // The host's collections come last, so none of them can become the default
            // IObjectCollection. Every consumer has to name them by key.
            RegisterObjectCollections();
            // Runs after everything else, so a hook can see or add to the complete registration
            // set before AppServices is resolved.
            InvokeAfterRegistration();
        }

        /// <summary>
        /// Each of the two closed IGenericBuilder services gets two implementations. The
        /// ObservedBuilder registration comes first and is the default for a single dependency,
        /// while a collection dependency receives both. The two ObservedBuilder closures have
        /// different full type names, so their default component names do not collide.
        /// </summary>
        private void RegisterBuilders()
        {
            container.Register(Component.For<IGenericBuilder<IToolWorkspace, CredentialTile, IRequest>>()
                .ImplementedBy<ObservedBuilder<IToolWorkspace, CredentialTile, IRequest>>().LifestyleSingleton());
            container.Register(Component.For<IGenericBuilder<IToolWorkspace, CredentialTile, IRequest>>()
                .ImplementedBy<ResultBuilder>().LifestyleSingleton());
            container.Register(Component.For<IGenericBuilder<IDocumentEditor, CredentialTileBase, GroupImplementation>>()
                .ImplementedBy<ObservedBuilder<IDocumentEditor, CredentialTileBase, GroupImplementation>>().LifestyleSingleton());
            container.Register(Component.For<IGenericBuilder<IDocumentEditor, CredentialTileBase, GroupImplementation>>()
                .ImplementedBy<SoundSourceBuilderFactory>().LifestyleSingleton());
        }

        /// <summary>
        /// The model-side services on AppServices' path: the filter-activity entries, the
        /// project's messages, the projections' greatest height, the audience-area drawing tool,
        /// the calculation cache's configuration and folder, the preset filters' entries, the
        /// messages dialog's list, the built-in optimizer, a sound source's rotate handles, and the
        /// optimization runs with the parts ExternalSoundSource makes them from.
        /// </summary>
        private void RegisterModelServices()
        {
            // Registered after the export scans and the GUI and calculation steps, so these only
            // become defaults for services that no earlier step registered.
            ContainerExtensions.RegisterSingleton<IMerger, SubscriptionMerger>(container);
            ContainerExtensions.RegisterSingleton<IEntryBuilder, BankFiltersEntryBuilder>(container);
            ContainerExtensions.RegisterSingleton<IEntryFactory, BankSettingsEntryFactory>(container);
            // A single ProjectIssues singleton serves both ITransformer and IGenerator, so both
            // services resolve to the same object.
            container.Register(Component.For<ITransformer, IGenerator>().ImplementedBy<ProjectIssues>().LifestyleSingleton());
            ContainerExtensions.RegisterSingleton<ILengthSource, GlobalMaxHeight>(container);
            ContainerExtensions.RegisterSingleton<IPortProvider, TiltHandleToolFactory>(container);
            ContainerExtensions.RegisterSingleton<ISpan, CalculationCachingConfiguration>(container);
            ContainerExtensions.RegisterSingleton<IUnitInfo, TempFolderInformation>(container);
            ContainerExtensions.RegisterSingleton<ILookup, FilterEntryLookup>(container);
            ContainerExtensions.RegisterSingleton<IEventSourceProvider, ReportFactoryBase.ProjectMessagesListViewFactory>(container);
            ContainerExtensions.RegisterSingleton<Geometry.IOptimizerProvider, ReportFactoryBase.BuiltInOptimizerProvider>(container);
            // The sound source's rotate handles: the source is highlighted in the highlighted
            // objects (Key13), the dragged connector shown in the dragged objects (Key14).
            ContainerExtensions.RegisterSingleton<IBranchFactory, ChildEditBranchFactory>(container);
            // The literal strings must match RotateConnectorDragToolFactory's constructor
            // parameter names. Elsewhere this class looks names up with ParameterNameOf, so a
            // renamed parameter there does not need a matching edit here.
            container.Register(Component.For<IBranchBuilderFrom>().ImplementedBy<RotateConnectorDragToolFactory>()
                .DependsOn(Dependency.OnComponent("highlightingSelection", ServiceKeys.ComponentKey13), Dependency.OnComponent("draggedSelection", ServiceKeys.ComponentKey14)).LifestyleSingleton());
            // Only the highlighting parameter is pinned, to ComponentKey13. Any other
            // IObjectCollection parameter RotateViewportDragToolFactory has would get the default,
            // SelectionCollection.
            container.Register(Component.For<IBranchBuilder>().ImplementedBy<RotateViewportDragToolFactory>()
                .DependsOn(Dependency.OnComponent("highlightingSelection", ServiceKeys.ComponentKey13)).LifestyleSingleton());
            // The two static values are read once, when RegisterModelServices runs, and the
            // singleton OptimizationSessionFactory receives those same objects.
            container.Register(Component.For<IVisibilityFactory>().ImplementedBy<OptimizationSessionFactory>()
                .DependsOn(Dependency.OnValue<OptimizerSettings>(ReportFactoryBase.OptimizationDefaults.Settings), Dependency.OnValue<LimitRange>(ReportFactoryBase.OptimizationLimits.Range)).LifestyleSingleton());
            // The documentContext object passed to AppContainer is supplied as the constructor
            // value for ProjectAudienceProvider's ProjectModel-typed parameter.
            container.Register(Component.For<ProjectAudienceProvider>().DependsOn(Dependency.OnValue<ProjectModel>(documentContext)).LifestyleSingleton());
            // From here on, concrete classes are registered as their own service, so consumers
            // take them by class rather than by interface, each as one shared instance.
            container.Register(Component.For<OptimizationVariableFactory>().LifestyleSingleton());
            container.Register(Component.For<OptimizationConstraintSet>().LifestyleSingleton());
            ContainerExtensions.RegisterSingleton<IOptimizerEnvironment, GuiOptimizerEnvironment>(container);
            ContainerExtensions.RegisterSingleton<IPositionConstraint, PositionConstraint>(container);
            ContainerExtensions.RegisterSingleton<IHorizontalAimConstraint, HorizontalAimConstraint>(container);
            ContainerExtensions.RegisterSingleton<IVerticalAimConstraint, VerticalAimConstraint>(container);
            ContainerExtensions.RegisterSingleton<ISplayConstraint, SplayConstraint>(container);
            ContainerExtensions.RegisterSingleton<IElementCountConstraint, ElementCountConstraint>(container);
            container.Register(Component.For<HeightConstraint>().LifestyleSingleton());
            container.Register(Component.For<WeightConstraint>().LifestyleSingleton());
            container.Register(Component.For<IirPreconditionChecker>().LifestyleSingleton());
            container.Register(Component.For<IirSelectionChecker>().LifestyleSingleton());
            container.Register(Component.For<SoundSourceWhitelistChecker>().LifestyleSingleton());
            container.Register(Component.For<SignatureVerifier2>().LifestyleSingleton());
            container.Register(Component.For<SignatureKeyProvider>().LifestyleSingleton());
        }

        private void RegisterSourceComponents()
        {
            ContainerExtensions.RegisterSingleton<ISourceRegistry, SourceRegistry>(container);
            ContainerExtensions.RegisterSingleton<IGroupRegistry, GroupRegistry>(container);
        }

        private void RegisterHashing()
        {
            ContainerExtensions.RegisterSingleton<s4sig.HashFunction, s4sig.DefaultHashFunction>(container);
            ContainerExtensions.RegisterSingleton<s4sig.HashDataAggregator, s4sig.DefaultHashDataAggregator>(container);
            ContainerExtensions.RegisterSingleton<IHashCache, HashCache>(container);
        }

        private void RegisterElementFactory()
        {
            ContainerExtensions.RegisterSingleton<S4.Report.IElementFactory, MessageCollection>(container);
        }

        /// <summary>
        /// Registered right after the before hook, so these types are the first registrations for
        /// every interface they implement, unless the hook registered the same interface.
        /// </summary>
        private void RegisterMarkedComponents()
        {
            // The export scan in RegisterAll skips the types registered here, which it would
            // otherwise register again under the same default component name.
            container.Register(Classes.FromThisAssembly().IncludeNonPublicTypes().Where(t => t.GetCustomAttributes(false).Any(a => a is ComponentExportAttribute))
                .WithServiceAllInterfaces().LifestyleSingleton());
        }

        private void RegisterApplicationServices()
        {
            // A new ApplicationRegistrar is created for each call and is not kept. It only adds
            // registrations to this container.
            new ApplicationRegistrar().RegisterServices(container);
        }

        /// <summary>
        /// SourceRefProvider takes one IItemCollection2 of IItemContainer and two
        /// IEditTransactionFactory parameters. The last ParameterNameOf argument, 0 then 1, tells
        /// the two factory parameters apart, so ComponentKey27 and ComponentKey28 each reach a
        /// definite parameter instead of both getting the default.
        /// </summary>
        private void RegisterSourceRefProvider()
        {
            string itemsParameter = ContainerExtensions.ParameterNameOf<IItemCollection2<IItemContainer>>(typeof(SourceRefProvider), 0, 0);
            string firstFactoryParameter = ContainerExtensions.ParameterNameOf<IEditTransactionFactory>(typeof(SourceRefProvider), 0, 0);
            string secondFactoryParameter = ContainerExtensions.ParameterNameOf<IEditTransactionFactory>(typeof(SourceRefProvider), 0, 1);
            container.Register(Component.For<ISourceRefProvider>().ImplementedBy<SourceRefProvider>()
                .DependsOn(Dependency.OnComponent(itemsParameter, ServiceKeys.ComponentKey26))
                .DependsOn(Dependency.OnComponent(firstFactoryParameter, ServiceKeys.ComponentKey27))
                .DependsOn(Dependency.OnComponent(secondFactoryParameter, ServiceKeys.ComponentKey28))
                .LifestyleSingleton());
        }

        /// <summary>
        /// LockableSelectionCommand's collection is pinned to the project selection
        /// (ComponentKey18), and its ILockable to ComponentKey17. ComponentKey17 is the same
        /// SelectionCollection singleton that RegisterSelection registers for both
        /// IObjectCollection and ILockable.
        /// </summary>
        private void RegisterSelectionCommand()
        {
            string collectionParameter = ContainerExtensions.ParameterNameOf<IObjectCollection>(typeof(LockableSelectionCommand), 0, 0);
            string lockableParameter = ContainerExtensions.ParameterNameOf<ILockable>(typeof(LockableSelectionCommand), 0, 0);
            container.Register(Component.For<IPrepare2>().ImplementedBy<LockableSelectionCommand>()
                .DependsOn(Dependency.OnComponent(collectionParameter, ServiceKeys.ComponentKey18))
                .DependsOn(Dependency.OnComponent(lockableParameter, ServiceKeys.ComponentKey17))
                .LifestyleSingleton());
        }

        /// <summary>
        /// An unset hook is simply skipped, so registration also works with no hooks at all.
        /// </summary>
        private void InvokeBeforeRegistration()
        {
            if (beforeRegistration != null) {
                beforeRegistration(container);
            }
        }

        /// <summary>
        /// Like the before hook, this one is read from the static field at call time, so the value
        /// set last before ResolveRoot is the one that runs.
        /// </summary>
        private void InvokeAfterRegistration()
        {
            if (afterRegistration != null) {
                afterRegistration(container);
            }
        }

        /// <summary>
        /// The audience zones' mapping calculation (ZoneMappingAggregatorFactory, registered by
        /// CoreComponentRegistrar) is bound to one aggregated progress when the program starts.
        /// </summary>
        private void RegisterMapping()
        {
            ContainerExtensions.RegisterSingleton<IAttachable, AggregatedProgress>(container);
            ContainerExtensions.RegisterSingleton<IFinalizer2, MappingCalculationStart>(container);
        }

        private void RegisterHost()
        {
            // The only use of the changeSource constructor argument. What it is registered as
            // depends on CoreComponentRegistrar.
            CoreComponentRegistrar.RegisterHost(container, changeSource);
        }

        private void RegisterCoreComponents()
        {
            ComponentRegistrar.RegisterCoreComponents(container);
        }

        /// <summary>
        /// The calculation services. Several here are named so that consumers elsewhere in this
        /// class can pick them by key.
        /// </summary>
        private void RegisterCalculation()
        {
            // A system definition's filter as the calculation takes it (SystemDefinitionFilterDataFactory).
            ContainerExtensions.RegisterSingleton<TransferFunctionExtractor, TransferFunctionExtractor>(container);
            ContainerExtensions.RegisterSingleton<SignalProcConverter, SignalProcConverter>(container);
            ContainerExtensions.RegisterSingleton<IRunnerFactory, ProgressBarViewFactory>(container);
            ContainerExtensions.RegisterSingleton<IHandleFactory3, HandleFactory3>(container);
            ContainerExtensions.RegisterSingleton<ITracker, SideviewUpdaterFactory>(container);
            // MappingLevelsUpdater follows the ComponentKey02 background calculator. Unpinned, it
            // would get ComponentKey01, the first IChangeSource registered in this method.
            container.Register(Component.For<MappingLevelsUpdater>().ImplementedBy<MappingLevelsUpdater>()
                .DependsOn(Dependency.OnComponent(typeof(IChangeSource), ServiceKeys.ComponentKey02)).LifestyleSingleton());
            ContainerExtensions.RegisterSingleton<IValueSource, SoundPressureSettings>(container);
            ContainerExtensions.RegisterSingleton<IThresholdSource, SummationSettingsDataObject>(container);
            ContainerExtensions.RegisterSingleton<ICollectionFactory, ArrayConfigurationProvider>(container);
            ContainerExtensions.RegisterSingleton<IItemCollection2<IKeyedCollection>, AcousticSourceCollection>(container);
            // ComponentKey35 and ComponentKey36 are two IEnabledSource components. ComponentKey35
            // is registered first, so it is the default, and the consumers that need simulation
            // settings (ReceiverMappingSession, DirectSoundCalculation) pin ComponentKey36.
            ContainerExtensions.RegisterNamed<IEnabledSource, MappingSettingsDataObject>(container, ServiceKeys.ComponentKey35);
            ContainerExtensions.RegisterNamed<IEnabledSource, SimulationSettingsData>(container, ServiceKeys.ComponentKey36);
            ContainerExtensions.RegisterSingleton<IWorkerProvider, LevelSpectraDataObjectFactory>(container);
            ContainerExtensions.RegisterSingleton<IElementResolver, PositionConverter>(container);
            ContainerExtensions.RegisterSingleton<IBoundsSource, ProjectStateObserver>(container);
            ContainerExtensions.RegisterSingleton<IValueSource2, ProjectDataObject>(container);
            ContainerExtensions.RegisterSingleton<IProcessFactory, SpectrumMappingCalculationFactory>(container);
            ContainerExtensions.RegisterSingleton<IPointTransformer, TransferFunctionMultiplier>(container);
            ContainerExtensions.RegisterSingleton<IItemFactory, AcousticSourceFactory>(container);
            ContainerExtensions.RegisterSingleton<IWorkerLauncher, DirectSoundSimulationFactory>(container);
            ContainerExtensions.RegisterSingleton<IRegistry, CalculationRegistry>(container);
            // Two BackgroundCalculator components of the same class. Being named separately, each
            // is its own singleton with separate state. AppServices, MappingLevelsUpdater and
            // PointGrouper pin ComponentKey02, while ComponentKey01, registered first, is the
            // default for unpinned IChangeSource parameters.
            ContainerExtensions.RegisterNamed<IChangeSource, BackgroundCalculator>(container, ServiceKeys.ComponentKey01);
            ContainerExtensions.RegisterNamed<IChangeSource, BackgroundCalculator>(container, ServiceKeys.ComponentKey02);
            ContainerExtensions.RegisterSingleton<IChannelData, GridResult>(container);
            ContainerExtensions.RegisterSingleton<IChannelHolder, NotifyingDataObject>(container);
            ContainerExtensions.RegisterSingleton<IChannelReader, ProjectionView>(container);
            // GridSink and, above, the converters are registered as their own class, so they are
            // taken by class, as one instance each.
            ContainerExtensions.RegisterSingleton<GridSink, GridSink>(container);
            ContainerExtensions.RegisterSingleton<IControllerFactory, SimulationSettingsDataFactory>(container);
            ContainerExtensions.RegisterSingleton<IBuildFactory, LevelLineMappingPointsDataObjectFactory>(container);
            ContainerExtensions.RegisterSingleton<IGroupSet, AreaLevelLineCollection>(container);
            ContainerExtensions.RegisterSingleton<IGroupProvider, AreaLevelLinePointsFactory>(container);
        }

        /// <summary>
        /// The image-export chain's services, one singleton implementation each and none pinned, so
        /// each consumer gets the single registration for its interface.
        /// </summary>
        private void RegisterImageExport()
        {
            ContainerExtensions.RegisterSingleton<IToggle, ImageExporter>(container);
            ContainerExtensions.RegisterSingleton<IBitmapFactory, SystemRenderer>(container);
            ContainerExtensions.RegisterSingleton<IBitmapSource, SideViewBitmapRenderer>(container);
            ContainerExtensions.RegisterSingleton<ReportFactoryBase.ViewMetrics, ReportFactoryBase.DefaultViewMetrics>(container);
            ContainerExtensions.RegisterSingleton<Geometry.ChartViewSource, ReportFactoryBase.MessageFormatter>(container);
            ContainerExtensions.RegisterSingleton<IBitmapSink, WatermarkAdder>(container);
            ContainerExtensions.RegisterSingleton<IBitmapCombiner, SideViewProjection>(container);
            ContainerExtensions.RegisterSingleton<IImageFactory, BitmapRenderer>(container);
        }

        /// <summary>
        /// Observer factories, several registered for IHandleFactory2. Through the collection
        /// sub-resolver, a parameter taking all IHandleFactory2 components receives every one of
        /// them.
        /// </summary>
        private void RegisterObservers()
        {
            ContainerExtensions.RegisterSingleton<IOpenerUntyped, UntypedOpener>(container);
            // Each of these two registrations makes one singleton serve two services, so the
            // IHandleFactory2 entry and the IOpener entry are the same object.
            container.Register(Component.For<IHandleFactory2, IOpener<ISectionItem>>().ImplementedBy<SectionItemObserverFactory>().LifestyleSingleton());
            container.Register(Component.For<IHandleFactory2, IOpener<IItemContainer>>().ImplementedBy<ItemObserverFactory>().LifestyleSingleton());
            ContainerExtensions.RegisterSingleton<IHandleFactory2, NameObserverFactory>(container);
            ContainerExtensions.RegisterSingleton<IOpener<IPlacedItem>, PlacedItemObserverFactory>(container);
            ContainerExtensions.RegisterSingleton<IOpener<ILabelItem>, LabelItemObserverFactory>(container);
            // Each closed ModelObserverFactory has its own full type name, so the four
            // registrations get distinct default component names and do not collide.
            ContainerExtensions.RegisterSingleton<IHandleFactory2, ModelObserverFactory<ISectionItem, IWorkspaceItem>>(container);
            ContainerExtensions.RegisterSingleton<IHandleFactory2, ModelObserverFactory<IItemContainer, AudienceZoneBase>>(container);
            ContainerExtensions.RegisterSingleton<IHandleFactory2, ModelObserverFactory<IPlacedItem, ReceiverModel>>(container);
            ContainerExtensions.RegisterSingleton<IHandleFactory2, ModelObserverFactory<ILabelItem, LineSegment>>(container);
        }

        private void RegisterDirectSound()
        {
            // Pinned to ComponentKey36, like ReceiverMappingSession. No lifestyle is given, so
            // Windsor's default, singleton, applies.
            container.Register(Component.For<IScopedSession, DirectSoundCalculation>()
                .DependsOn(Dependency.OnComponent(typeof(IEnabledSource), ServiceKeys.ComponentKey36)));
        }

        private void RegisterSelection()
        {
            ContainerExtensions.RegisterSingleton<IStepControl, AttachableGroup>(container);
            // Named ComponentKey17, with one singleton serving IObjectCollection and ILockable. As
            // the first IObjectCollection registered after the marked scan, it is the default that
            // every unpinned IObjectCollection parameter receives.
            container.Register(Component.For<IObjectCollection, ILockable>().ImplementedBy<SelectionCollection>().Named(ServiceKeys.ComponentKey17)
                .LifestyleSingleton());
            // This registration makes SelectionTracker2 the default IItemCollection2 of
            // IItemContainer, so consumers that need all the project's zones pin ComponentKey26
            // instead.
            ContainerExtensions.RegisterSingleton<IItemCollection2<IItemContainer>, SelectionTracker2<IItemContainer>>(container);
            ContainerExtensions.RegisterSingleton<IDataTransfer, ProjectAwareOperation>(container);
        }

        /// <summary>
        /// Each ViewHost is paired with the IItemMirror registered under the same key. For example,
        /// the host named SideViewMouseWheelZoomEditingComponent gets the collection under
        /// ComponentKey08, which holds only WheelZoomTool.
        /// </summary>
        private void RegisterEditingComponents()
        {
            RegisterViewHost(ServiceKeys.ComponentKey08, "SideViewMouseWheelZoomEditingComponent");
            RegisterViewHost(ServiceKeys.ComponentKey09, "StatusBarInfoEditingComponent");
            RegisterViewHost(ServiceKeys.ComponentKey10, "ContextMenuEditingComponent");
            // These three IItemMirror registrations must use the keys given to RegisterViewHost
            // above, or that host's collection would name a component that does not exist.
            ContainerExtensions.RegisterNamed<IItemMirror, WheelZoomTool>(container, ServiceKeys.ComponentKey08);
            ContainerExtensions.RegisterNamed<IItemMirror, RootTreeItem>(container, ServiceKeys.ComponentKey09);
            ContainerExtensions.RegisterNamed<IItemMirror, DefaultZoneVisual>(container, ServiceKeys.ComponentKey10);
            RegisterCoverageAreaEditing();
        }

        /// <summary>
        /// Chain for ComponentKey11: the ViewHost named CoverageAreaCollectionEditingComponent gets
        /// ZoneVisualRegistry (ComponentKey11), which gets CoverageAreaLayerFactory
        /// (ComponentKey32), which reads the host's coverage objects (ComponentKey12).
        /// </summary>
        private void RegisterCoverageAreaEditing()
        {
            RegisterViewHost(ServiceKeys.ComponentKey11, "CoverageAreaCollectionEditingComponent");
            var collectionParameter = ContainerExtensions.ParameterNameOf<IObjectCollection>(typeof(CoverageAreaLayerFactory), 0, 0);
            container.Register(Component.For<IAccumulator<IConnection>>().ImplementedBy<CoverageAreaLayerFactory>()
                .DependsOn(Dependency.OnComponent(collectionParameter, ServiceKeys.ComponentKey12)).LifestyleSingleton().Named(ServiceKeys.ComponentKey32));
            // One singleton serves both IItemMirror and IEnabledState of IConnection, so the
            // toggle state and the mirror in the editing host are the same object.
            container.Register(Component.For<IItemMirror, IEnabledState<IConnection>>().ImplementedBy<ZoneVisualRegistry<IConnection>>().Named(ServiceKeys.ComponentKey11).LifestyleSingleton()
                .DependsOn(Dependency.OnComponent(typeof(IAccumulator<IConnection>), ServiceKeys.ComponentKey32)));
            // A second IStepControl after AttachableGroup, which RegisterSelection registers
            // earlier. AttachableGroup remains the default, and both appear in an IStepControl
            // collection.
            ContainerExtensions.RegisterSingleton<IStepControl, ReceiverToggle>(container);
        }

        /// <summary>
        /// The ViewHost is registered under IMeasureProvider with the given name as its component
        /// name, so every host needs a distinct name. Its IItemMirror collection holds only the
        /// component under componentKey, not every IItemMirror.
        /// </summary>
        private void RegisterViewHost(string componentKey, string name)
        {
            container.Register(Component.For<IMeasureProvider>().ImplementedBy<ViewHost>()
                .DependsOn(Dependency.OnComponentCollection<IEnumerable<IItemMirror>>(componentKey)).LifestyleSingleton().Named(name));
        }

        /// <summary>
        /// One implementation each for module loading and configuration. ChangeRefresher is taken
        /// by class.
        /// </summary>
        private void RegisterModuleConfiguration()
        {
            ContainerExtensions.RegisterSingleton<IModuleLoader, ModuleLoader>(container);
            ContainerExtensions.RegisterSingleton<ModuleConfiguration, DefaultModuleConfiguration>(container);
            ContainerExtensions.RegisterSingleton<ChangeRefresher, ChangeRefresher>(container);
        }

        /// <summary>
        /// The side view's canvas (the chart container under Key22) is the ApplicationContext its
        /// presenter drives; the level view's camera follows it.
        /// </summary>
        private void RegisterCanvas()
        {
            // The ApplicationContext is the IChartContainer object itself, cast at resolve time,
            // and the cast throws if ComponentKey22 does not build an ApplicationContext. Because
            // the same object is already owned by the ComponentKey22 component, managedExternally
            // true keeps the container from decommissioning it a second time.
            container.Register(Component.For<ApplicationContext>()
                .UsingFactoryMethod(kernel => (ApplicationContext)kernel.Resolve<IChartContainer>(ServiceKeys.ComponentKey22), managedExternally: true));
            ContainerExtensions.RegisterSingleton<IEnvelope, SectionCamera>(container);
        }

        private void RegisterAppServices()
        {
            // Pins for AppServices's constructor. It gets the ComponentKey02 calculator rather
            // than the default ComponentKey01, SelectionCollection and the project selection in
            // its first and second IObjectCollection parameters, and the ComponentKey22 chart
            // container.
            var overrides = new ServiceOverride[]
            {
                Dependency.OnComponent(typeof(IChangeSource), ServiceKeys.ComponentKey02),
                Dependency.OnComponent(ContainerExtensions.ParameterNameOf<IObjectCollection>(typeof(AppServices), 0, 0), ServiceKeys.ComponentKey17),
                Dependency.OnComponent(ContainerExtensions.ParameterNameOf<IObjectCollection>(typeof(AppServices), 0, 1), ServiceKeys.ComponentKey18),
                Dependency.OnComponent(typeof(IChartContainer), ServiceKeys.ComponentKey22),
                // The object properties view finds the selected zone among all the project's zones,
                // not in the selection tracker unpinned resolution would supply.
                Dependency.OnComponent(ContainerExtensions.ParameterNameOf<IItemCollection2<IItemContainer>>(typeof(AppServices), 0, 0), ServiceKeys.ComponentKey26)
            };
            // The same type is passed as both service and implementation, so consumers and
            // ResolveRoot resolve it by class.
            ContainerExtensions.RegisterWithOverrides<AppServices, AppServices>(container, overrides);
        }

        private void RegisterProjectCollections()
        {
            // ProjectSelectionService is registered only by name. Because SelectionCollection is
            // registered earlier, it never becomes the default IObjectCollection, and consumers
            // reach it through ComponentKey18.
            ContainerExtensions.RegisterNamed<IObjectCollection, ProjectSelectionService>(container, ServiceKeys.ComponentKey18);
            ContainerExtensions.RegisterSingleton<IModeSource, ModeSource>(container);
            // ComponentKey26 holds all the project's zones. It is not the default for its service,
            // because SelectionTracker2 is registered first, so every consumer that wants it pins
            // this key.
            ContainerExtensions.RegisterNamed<IItemCollection2<IItemContainer>, ItemContainerCollection>(container, ServiceKeys.ComponentKey26);
            ContainerExtensions.RegisterSingleton<IItemCollection2<IPlacedItem>, PlacedItemCollection>(container);
            ContainerExtensions.RegisterSingleton<IItemCollection2<IEditableItem>, ZoneAreaCollection>(container);
            // SectionItemCollection reads the ComponentKey13 host collection instead of the
            // default SelectionCollection.
            container.Register(Component.For<IItemCollection2<ISectionItem>>().ImplementedBy<SectionItemCollection>()
                .DependsOn(Dependency.OnComponent(typeof(IObjectCollection), ServiceKeys.ComponentKey13)).LifestyleSingleton());
        }

        private void RegisterObjectCollections()
        {
            // These five host and constructor-made collections become reachable only through their
            // keys, because SelectionCollection, registered much earlier, stays the default
            // IObjectCollection.
            container.Register(Component.For<IObjectCollection>().Instance(primaryObjects).Named(ServiceKeys.ComponentKey13));
            container.Register(Component.For<IObjectCollection>().Instance(connectorObjects).Named(ServiceKeys.ComponentKey14));
            container.Register(Component.For<IObjectCollection>().Instance(firstStateStore).Named(ServiceKeys.ComponentKey15));
            container.Register(Component.For<IObjectCollection>().Instance(secondStateStore).Named(ServiceKeys.ComponentKey16));
            container.Register(Component.For<IObjectCollection>().Instance(coverageObjects).Named(ServiceKeys.ComponentKey12));
            // CachedCalculatorFactory is named ComponentKey37. Its own dependencies are resolved
            // by default.
            container.Register(Component.For<IWorkerFactoryProvider>().ImplementedBy<CachedCalculatorFactory>().LifestyleSingleton().Named(ServiceKeys.ComponentKey37));
        }

        private void RegisterGui()
        {
            // This scan runs before the explicit GUI registrations below, so an exported class
            // here that implements one of those interfaces becomes that interface's default ahead
            // of them.
            container.Register(Classes.FromAssemblyContaining<ReportFactoryBase.EditorModule>().Where(t => t.GetCustomAttributes(false).Any(a => a is ExportAttribute) && !container.Kernel.HasComponent(t.FullName)).WithServiceAllInterfaces()
                .LifestyleSingleton());
            // One dialog service: the exports' save-file dialogs (IViewSettings, jbwr) are its too.
            container.Register(Component.For<DialogFactory, IViewSettings, jbwr>().ImplementedBy<ExportDialogImpl>().LifestyleSingleton());
            ContainerExtensions.RegisterSingleton<Geometry.GuiFramework, ReportFactoryBase.GuiFrameworkImpl>(container);
            ContainerExtensions.RegisterSingleton<IWindowHost, BusyWindow>(container);
            ContainerExtensions.RegisterSingleton<Geometry.IProgressViewFactory, ReportFactoryBase.ProgressViewFactory>(container);
            ContainerExtensions.RegisterSingleton<Geometry.IProgressBarFactory, ReportFactoryBase.ProgressBarFactory>(container);
            // Transient views: each resolve creates a new object, so every toolbar, panel or view
            // that asks for one gets its own control.
            ContainerExtensions.RegisterTransient<Geometry.ngfr, ReportFactoryBase.ToolbarView>(container);
            ContainerExtensions.RegisterTransient<Geometry.ngev, ReportFactoryBase.ChartPanel>(container);
            ContainerExtensions.RegisterSingleton<Geometry.GuiFactory, ReportFactoryBase.ArrayEditorViewFactory>(container);
            // The search dialogs' views (App.Listing's factories take them by class).
            ContainerExtensions.RegisterSingleton<Shared.ResultsFactory, Shared.ResultsFactory>(container);
            ContainerExtensions.RegisterSingleton<Shared.ResultsFactory2, Shared.ResultsFactory2>(container);
            ContainerExtensions.RegisterSingleton<Shared.PaginationViewFactory, Shared.PaginationViewFactory>(container);
            ContainerExtensions.RegisterSingleton<Shared.ItemPanelsFactory, Shared.ItemPanelsFactory>(container);
            ContainerExtensions.RegisterTransient<ChildrenHost, ElementContainer>(container);
            ContainerExtensions.RegisterTransient<Geometry.IViewLayout, ReportFactoryBase.ViewLayout>(container);
            ContainerExtensions.RegisterTransient<Geometry.ISelectionView, ReportFactoryBase.SelectionView>(container);
            ContainerExtensions.RegisterTransient<Geometry.IScaleView, ReportFactoryBase.ScaleView>(container);
            ContainerExtensions.RegisterTransient<Geometry.ICursorView, ReportFactoryBase.CursorView>(container);
            ContainerExtensions.RegisterTransient<Geometry.IGridView, ReportFactoryBase.GridView>(container);
            ContainerExtensions.RegisterTransient<Geometry.ILegendView, ReportFactoryBase.LegendView>(container);
            ContainerExtensions.RegisterTransient<Geometry.ILabelView, ReportFactoryBase.LabelView>(container);
            ContainerExtensions.RegisterTransient<Geometry.IRulerView, ReportFactoryBase.RulerView>(container);
            ContainerExtensions.RegisterTransient<Geometry.ngeu, ReportFactoryBase.ColorLegendPanel>(container);
            ContainerExtensions.RegisterTransient<Geometry.ngdy, ReportFactoryBase.SidebarSettingsView>(container);
            ContainerExtensions.RegisterTransient<Geometry.ViewState, ReportFactoryBase.ViewStateImpl>(container);
            // The chart container is built once, when RegisterAll runs, not at first resolve.
            // Every resolve of ComponentKey22, and the ApplicationContext cast in RegisterCanvas,
            // returns this same object.
            IChartContainer chartContainer = new ConfigurationBuilder().Build();
            // managedExternally false leaves the container in charge of this object's lifecycle,
            // so it is decommissioned when the container is disposed. No lifestyle is given, so it
            // is a singleton.
            container.Register(Component.For<IChartContainer>().UsingFactoryMethod<IChartContainer>(() => chartContainer, managedExternally: false).Named(ServiceKeys.ComponentKey22));
        }

        /// <summary>
        /// The view-side services the presenters and controllers make their views with: the
        /// source's input-configuration chooser, the manage-system-definitions dialog, the areas'
        /// end texts, the settings editors' confirm frame, the toolbars' edit, background-image
        /// and lock items, the background images, the plug-in metadata field (an [Export] of its
        /// own) and the view finder. The listing's item panels take
        /// the names (as the listing names a database item's properties) of what they show.
        /// </summary>
        private void RegisterViewServices()
        {
            ContainerExtensions.RegisterSingleton<Geometry.IInputConfigurationViewFactory, ReportFactoryBase.InputConfigurationViewFactory>(container);
            ContainerExtensions.RegisterSingleton<Geometry.IManageSystemDefinitionsViewFactory, ManageSystemDefinitionsViewFactory>(container);
            ContainerExtensions.RegisterSingleton<IDialogFactory, AreaEndLabelsFactory>(container);
            ContainerExtensions.RegisterSingleton<Geometry.ControlProvider, ReportFactoryBase.ActionControlFactory>(container);
            ContainerExtensions.RegisterTransient<Geometry.ngfs, ReportFactoryBase.EditCommandsToolbarItems>(container);
            ContainerExtensions.RegisterTransient<Geometry.ngec, ReportFactoryBase.BackgroundImageToolbarItem>(container);
            ContainerExtensions.RegisterSingleton<Geometry.nggw, ReportFactoryBase.LabelSelectionViewFactory>(container);
            ContainerExtensions.RegisterSingleton<ISkinProvider, SkinProvider>(container);
            // The item panels receive exactly these five property names, in this order.
            container.Register(Component.For<Shared.ItemPanelPropertyProvider>()
                .DependsOn(Dependency.OnValue<IEnumerable<string>>(new[] { "Name", "Manufacturer", "Version", "Id", "Description" })).LifestyleSingleton());
            // The views' finder is the view messenger given (ServiceLocator.riwg()).
            container.Register(Component.For<Geometry.ngfh>().UsingFactoryMethod(() => (Geometry.ngfh)viewMessenger));
        }

        /// <summary>
        /// ChartVisualizerPresenter's two IObjectProvider parameters are pinned by position: the
        /// first to ComponentKey03 (CombinedItemsSource), the second to ComponentKey04
        /// (ToolbarItemsHost). Unpinned, both would get the default IObjectProvider.
        /// </summary>
        private void RegisterChartPresenter()
        {
            // ItemsProviderRegistrar also supplies ProviderKey, one of the three names in
            // CombinedItemsSource's provider collection.
            ItemsProviderRegistrar.Register(container);
            var firstProviderParameter = ContainerExtensions.ParameterNameOf<IObjectProvider>(typeof(ChartVisualizerPresenter), 0, 0);
            var secondProviderParameter = ContainerExtensions.ParameterNameOf<IObjectProvider>(typeof(ChartVisualizerPresenter), 0, 1);
            // No lifestyle is given, so the presenter is a singleton by Windsor's default.
            container.Register(Component.For<IHolder>().ImplementedBy<ChartVisualizerPresenter>()
                .DependsOn(Dependency.OnComponent(firstProviderParameter, ServiceKeys.ComponentKey03))
                .DependsOn(Dependency.OnComponent(secondProviderParameter, ServiceKeys.ComponentKey04)));
        }

        /// <summary>
        /// The two IObjectProviders that ChartVisualizerPresenter pins. CombinedItemsSource is
        /// registered first and is the default IObjectProvider unless an earlier step registered
        /// one.
        /// </summary>
        private void RegisterItemSources()
        {
            RegisterCombinedItemsSource();
            RegisterToolbarItemsHost();
        }

        private void RegisterViews()
        {
            ViewRegistrar.Register(container);
        }

        private void RegisterEditors()
        {
            var registrar = new EditorRegistrar(container);
            registrar.Register();
        }

        private void RegisterVisuals()
        {
            VisualsRegistrar.Register(container);
        }

        /// <summary>
        /// Five more ElementVisu singletons. The VisuCollection registrations in the following
        /// methods add to the same service, so a collection of ElementVisu receives them all.
        /// </summary>
        private void RegisterChartVisuals()
        {
            ContainerExtensions.RegisterSingleton<ElementVisu, ChartPlotView>(container);
            ContainerExtensions.RegisterSingleton<ElementVisu, OriginMarkerGroup>(container);
            ContainerExtensions.RegisterSingleton<ElementVisu, ArrowLayer>(container);
            ContainerExtensions.RegisterSingleton<ElementVisu, HeightLimitVisu>(container);
            ContainerExtensions.RegisterSingleton<ElementVisu, GridSeriesBinder>(container);
        }

        private void RegisterConnectorVisuals()
        {
            // ConnectorVisuFactory reads the ComponentKey14 host collection.
            container.Register(Component.For<IWireSource>().ImplementedBy<ConnectorVisuFactory>().DependsOn(Dependency.OnComponent(typeof(IObjectCollection), ServiceKeys.ComponentKey14))
                .LifestyleSingleton());
        }

        /// <summary>
        /// Order inside this method sets which ElementVisu registration comes first and is
        /// therefore the default for a single ElementVisu dependency.
        /// </summary>
        private void RegisterVisualization()
        {
            RegisterVisuals();
            RegisterChartVisuals();
            RegisterCoverageAreaVisuals();
            RegisterSectionVisuals();
            RegisterAudienceAreaVisuals();
            RegisterSourceVisuals();
            RegisterPointGrouper();
        }

        /// <summary>
        /// ComponentKey25, the VisuCollection of IConnection, is built from ComponentKey24, the
        /// highlight factory, which reads the coverage objects in ComponentKey12.
        /// </summary>
        private void RegisterCoverageAreaVisuals()
        {
            var collectionParameter = ContainerExtensions.ParameterNameOf<IObjectCollection>(typeof(CoverageAreaHighlightFactory), 0, 0);
            container.Register(Component.For<IWireWriter<IConnection>>().ImplementedBy<CoverageAreaHighlightFactory>()
                .DependsOn(Dependency.OnComponent(collectionParameter, ServiceKeys.ComponentKey12)).LifestyleSingleton().Named(ServiceKeys.ComponentKey24));
            // One singleton serves both as an ElementVisu and as the VisuCollection class, so the
            // copy in the ElementVisu collection and the one resolved by class are the same
            // object.
            container.Register(Component.For<ElementVisu, VisuCollection<IConnection>>().ImplementedBy<VisuCollection<IConnection>>()
                .DependsOn(Dependency.OnComponent(typeof(IWireWriter<IConnection>), ServiceKeys.ComponentKey24)).LifestyleSingleton().Named(ServiceKeys.ComponentKey25));
        }

        private void RegisterInstances()
        {
            ContainerExtensions.RegisterInstance<Geometry.IViewMessenger>(container, viewMessenger);
            ContainerExtensions.RegisterInstance<IDockPanel>(container, dockPanel);
            ContainerExtensions.RegisterInstance<IDocumentContext>(container, documentContext);
            ContainerExtensions.RegisterInstance<UndoRedoHandler>(container, undoRedoHandler);
            ContainerExtensions.RegisterInstance<MappingToggleState>(container, mappingToggleState);
            // The same ColorSpectrumModel instance serves ISelectableItem and its own class.
            container.Register(Component.For<ISelectableItem, ColorSpectrumModel>().Instance(colorSpectrumModel));
            ContainerExtensions.RegisterInstance<IDiagram>(container, diagram);
            ContainerExtensions.RegisterInstance<ToolStripStatusLabel>(container, statusLabel);
            ContainerExtensions.RegisterInstance<ICalculatorHost>(container, calculatorHost);
            ContainerExtensions.RegisterInstance<IProjectInfo>(container, projectInfo);
            // The local database is also the search dialogs' server (App.Listing.ILocalServer).
            container.Register(Component.For<DatabaseService, App.Listing.ILocalServer>().Instance(databaseService));
            ContainerExtensions.RegisterInstance<ISettingsHolder>(container, settingsHolder);
            // One host query factory serves both the local IQueryObjectFactory and the App.Listing
            // interface of the same name.
            container.Register(Component.For<IQueryObjectFactory, App.Listing.IQueryObjectFactory>().Instance(queryObjectFactory));
            ContainerExtensions.RegisterInstance<ISnapshotFactory>(container, snapshotFactory);
            ContainerExtensions.RegisterInstance<IArchiveCodec>(container, archiveCodec);
            ContainerExtensions.RegisterInstance<IChangeReceiver>(container, changeReceiver);
        }

        private void RegisterCombinedItemsSource()
        {
            // CombinedItemsSource receives exactly the three named providers, in the order
            // ComponentKey05, ComponentKey06, ProviderKey, not every IItemProvider2 registered.
            container.Register(Component.For<IObjectProvider>().ImplementedBy<CombinedItemsSource>()
                .DependsOn(Dependency
                    .OnComponentCollection<IEnumerable<IItemProvider2>>(ServiceKeys.ComponentKey05, ServiceKeys.ComponentKey06, ItemsProviderRegistrar.ProviderKey))
                .Named(ServiceKeys.ComponentKey03)
                .LifestyleSingleton());
            // These two registrations supply the first two names in that provider collection. A
            // key changed on only one side would leave the collection pointing at a missing
            // component.
            ContainerExtensions.RegisterNamed<IItemProvider2, ItemsFeedSource>(container, ServiceKeys.ComponentKey05);
            ContainerExtensions.RegisterNamed<IItemProvider2, ItemVisibilityController>(container, ServiceKeys.ComponentKey06);
        }

        private void RegisterToolbarItemsHost()
        {
            // Named ComponentKey04 so that ChartVisualizerPresenter can take it as its second
            // provider.
            container.Register(Component.For<IObjectProvider>().ImplementedBy<ToolbarItemsHost>()
                .Named(ServiceKeys.ComponentKey04)
                .LifestyleSingleton());
        }

        private void RegisterSourceVisuals()
        {
            // The source visuals' collection. Its IWireWriter of IPlacedItem is
            // SourceVisualFactory, the only registration for that service here.
            ContainerExtensions.RegisterSingleton<ElementVisu, VisuCollection<IPlacedItem>>(container);
            // The second IObjectCollection parameter, index 1, is pinned to ComponentKey13. A
            // first IObjectCollection parameter, if SourceVisualFactory has one, gets the default.
            // No lifestyle is given, so it is a singleton.
            var collectionParameter = ContainerExtensions.ParameterNameOf<IObjectCollection>(typeof(SourceVisualFactory), 0, 1);
            container.Register(Component.For<IWireWriter<IPlacedItem>>().ImplementedBy<SourceVisualFactory>()
                .DependsOn(Dependency.OnComponent(collectionParameter, ServiceKeys.ComponentKey13)));
        }

        private void RegisterAudienceAreaVisuals()
        {
            ContainerExtensions.RegisterSingleton<ElementVisu, VisuCollection<IItemContainer>>(container);
            // SelectedObjectVisuFactory has no pins, so any IObjectCollection it takes is the
            // default, SelectionCollection.
            ContainerExtensions.RegisterSingleton<IWireWriter<IItemContainer>, SelectedObjectVisuFactory>(container);
            var labelsParameter = ContainerExtensions.ParameterNameOf<IObjectCollection>(typeof(FrontBackLabelsFactory), 0, 0);
            container.Register(Component.For<IWireCreatorFrom>().ImplementedBy<FrontBackLabelsFactory>()
                .DependsOn(Dependency.OnComponent(labelsParameter, ServiceKeys.ComponentKey13)).LifestyleSingleton());
            // AudienceAreaOverlayFactory takes three IObjectCollection parameters, pinned by
            // position to ComponentKey13, then ComponentKey15 and ComponentKey16. The last two are
            // the two state stores this class creates in its constructor.
            var primaryParameter = ContainerExtensions.ParameterNameOf<IObjectCollection>(typeof(AudienceAreaOverlayFactory), 0, 0);
            var firstStateParameter = ContainerExtensions.ParameterNameOf<IObjectCollection>(typeof(AudienceAreaOverlayFactory), 0, 1);
            var secondStateParameter = ContainerExtensions.ParameterNameOf<IObjectCollection>(typeof(AudienceAreaOverlayFactory), 0, 2);
            container.Register(Component.For<IEndpointMaker>().ImplementedBy<AudienceAreaOverlayFactory>()
                .DependsOn(Dependency.OnComponent(primaryParameter, ServiceKeys.ComponentKey13))
                .DependsOn(Dependency.OnComponent(firstStateParameter, ServiceKeys.ComponentKey15))
                .DependsOn(Dependency.OnComponent(secondStateParameter, ServiceKeys.ComponentKey16))
                .LifestyleSingleton());
        }

        private void RegisterSectionVisuals()
        {
            ContainerExtensions.RegisterSingleton<ElementVisu, VisuCollection<ISectionItem>>(container);
        }

        /// <summary>
        /// PointGrouper follows the ComponentKey02 calculator, like AppServices and
        /// MappingLevelsUpdater, rather than the default ComponentKey01.
        /// </summary>
        private void RegisterPointGrouper()
        {
            container.Register(Component.For<IMatrixSource>().ImplementedBy<PointGrouper>()
                .DependsOn(Dependency.OnComponent(typeof(IChangeSource), ServiceKeys.ComponentKey02))
                .LifestyleSingleton());
        }

        private void RegisterConnections()
        {
            // ConnectionCollection's IObjectCollection is pinned to ComponentKey17, the same
            // object it would get unpinned, since SelectionCollection is the default. The pin
            // keeps that choice even if another IObjectCollection is later registered first.
            container.Register(Component.For<IItemCollection2<IConnection>>().ImplementedBy<ConnectionCollection>()
                .DependsOn(Dependency.OnComponent(typeof(IObjectCollection), ServiceKeys.ComponentKey17))
                .LifestyleSingleton());
        }
    }
}
