/*
 * Registers the plugin's components in a Castle Windsor container through several registrar
 * classes, each started by a static method that is handed the container. Components that must be
 * picked out by name are registered under keys from ServiceKeys. Later registrations use
 * Dependency.OnComponent to bind constructor dependencies to those names, forming chains such as
 * object collection to presenter factory to VisuCollection to level view. Windsor looks these
 * names up when a component is resolved, not when it is registered, so a name may be registered
 * after the component that refers to it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Castle.MicroKernel.Registration;
using Castle.Windsor;

namespace LineArrayPlugin
{
    /// <summary>
    /// Exports the marked part through MEF with the default contract given by the base attribute's
    /// parameterless form.
    /// </summary>
    class ComponentExportAttribute : ExportAttribute
    {
        public ComponentExportAttribute()
        {
        }
    }

    class ComponentRegistrar
    {
        private readonly WindsorContainer _wsc;

        private ComponentRegistrar(WindsorContainer wsc)
        {
            this._wsc = wsc;
        }

        public static void RegisterCoreComponents(WindsorContainer wsc)
        {
            new ComponentRegistrar(wsc).RegisterCoreComponents();
        }

        private void RegisterCoreComponents()
        {
            // The presenter factory's IObjectCollection dependency is bound to the component named
            // ComponentKey12. The factory is named ComponentKey19 so that the collection below can
            // ask for it. With no lifestyle given, Windsor's default singleton applies.
            _wsc.Register(Component.For<IWireWriter<IConnection>>().ImplementedBy<SoundSourcePresenterFactory>()
                .DependsOn(Dependency.OnComponent(typeof(IObjectCollection), ServiceKeys.ComponentKey12)).Named(ServiceKeys.ComponentKey19));
            // VisuCollection is both service and implementation and takes the factory named
            // ComponentKey19; its own name, ComponentKey23, is the one the level view overrides
            // refer to.
            _wsc.Register(Component.For<VisuCollection<IConnection>>().ImplementedBy<VisuCollection<IConnection>>()
                .DependsOn(Dependency.OnComponent(typeof(IWireWriter<IConnection>), ServiceKeys.ComponentKey19)).LifestyleSingleton().Named(ServiceKeys.ComponentKey23));
            // The chart container is built once, during registration, and the factory method
            // returns that captured object on every call. It is a different object from the one
            // CoreComponentRegistrar registers under ComponentKey21.
            var chartContainer = new ConfigurationBuilder().Build();
            _wsc.Register(Component.For<IChartContainer>().UsingFactoryMethod(() => chartContainer).Named(ServiceKeys.ComponentKey20));

            // The curve-edit factory (ComponentKey33) uses collection ComponentKey12, and the
            // IItemMirror registry (ComponentKey29) is bound to that factory by name.
            _wsc.Register(Component.For<IAccumulator<IConnection>>().ImplementedBy<CurveEditHandlerFactory>()
                .DependsOn(Dependency.OnComponent(typeof(IObjectCollection), ServiceKeys.ComponentKey12)).LifestyleSingleton().Named(ServiceKeys.ComponentKey33));
            _wsc.Register(Component.For<IItemMirror>().ImplementedBy<ZoneVisualRegistry<IConnection>>().Named(ServiceKeys.ComponentKey29).LifestyleSingleton()
                .DependsOn(Dependency.OnComponent(typeof(IAccumulator<IConnection>), ServiceKeys.ComponentKey33)));
            _wsc.Register(Component.For<IRangeBuilder>().ImplementedBy<ExtendedOptimizerFactory>().Named(ServiceKeys.ComponentKey30).LifestyleSingleton());
            _wsc.Register(Component.For<IRangeProvider>().ImplementedBy<LevelRangeQueryFactory>().Named(ServiceKeys.ComponentKey31).LifestyleSingleton());
            // LevelViewDockContent has two IObjectCollection parameters, told apart by position:
            // ParameterNameOf(0, 0) names the first parameter of that type in constructor 0 and
            // ParameterNameOf(0, 1) the second, so they bind to ComponentKey17 and ComponentKey13.
            // The lookup throws from First if constructor 0 has fewer such parameters than the
            // position asks for. The remaining entries bind by type to the named components above
            // and to ComponentKey02.
            var deps = new List<ServiceOverride>{ 
                Dependency.OnComponent(typeof(IChangeSource), ServiceKeys.ComponentKey02), 
                Dependency.OnComponent(typeof(LevelViewDockContent).ParameterNameOf<IObjectCollection>(0, 0), ServiceKeys.ComponentKey17), 
                Dependency.OnComponent(typeof(LevelViewDockContent).ParameterNameOf<IObjectCollection>(0, 1), ServiceKeys.ComponentKey13),
                Dependency.OnComponent(typeof(IChartContainer), ServiceKeys.ComponentKey20),
                Dependency.OnComponent(typeof(ElementVisu), ServiceKeys.ComponentKey23),
                Dependency.OnComponent(typeof(IItemMirror), ServiceKeys.ComponentKey29),
                Dependency.OnComponent(typeof(IRangeBuilder), ServiceKeys.ComponentKey30),
                Dependency.OnComponent(typeof(IRangeProvider), ServiceKeys.ComponentKey31),
            };
            _wsc.RegisterWithOverrides<LevelViewDockContent, LevelViewDockContent>(deps);
        }
    }

    class SecondaryRegistrar
    {
        private readonly WindsorContainer _wsc;

        private SecondaryRegistrar(WindsorContainer wsc)
        {
            this._wsc = wsc;
        }

        public static void RegisterSecondary(WindsorContainer wsc)
        {
            new SecondaryRegistrar(wsc).RegisterSecondary();
        }

        private void RegisterSecondary()
        {
            // The extension returns early when a component named by ModalHostFactory's full type
            // name already exists, so the earlier registration's services are left as they were.
            _wsc.RegisterSingleton<IAuditLogger, ModalHostFactory>();
            // The command component's IObjectCollection dependency is bound to the component named
            // ComponentKey18.
            _wsc.RegisterWithOverride<ITransaction, SourceSelectionCommands>(Dependency.OnComponent(typeof(IObjectCollection), ServiceKeys.ComponentKey18));
        }
    }

    /// <summary>
    /// these are the names of the parts the application depends on
    /// </summary>
    class ServiceKeys
    {
        /// <summary>
        /// Each key is a new GUID string created when ServiceKeys is first used, so the names
        /// change on every run and can only be matched by reading these properties. Windsor rejects
        /// a second component under a name already in use.
        /// </summary>
        public static string ComponentKey01 { get; } = Guid.NewGuid().ToString();
        public static string ComponentKey02 { get; } = Guid.NewGuid().ToString();
        public static string ComponentKey03 { get; } = Guid.NewGuid().ToString();
        public static string ComponentKey04 { get; } = Guid.NewGuid().ToString();
        public static string ComponentKey05 { get; } = Guid.NewGuid().ToString();
        public static string ComponentKey06 { get; } = Guid.NewGuid().ToString();
        public static string ComponentKey07 { get; } = Guid.NewGuid().ToString();
        public static string ComponentKey08 { get; } = Guid.NewGuid().ToString();
        public static string ComponentKey09 { get; } = Guid.NewGuid().ToString();
        public static string ComponentKey10 { get; } = Guid.NewGuid().ToString();
        public static string ComponentKey11 { get; } = Guid.NewGuid().ToString();
        public static string ComponentKey12 { get; } = Guid.NewGuid().ToString();
        public static string ComponentKey13 { get; } = Guid.NewGuid().ToString();
        public static string ComponentKey14 { get; } = Guid.NewGuid().ToString();
        public static string ComponentKey15 { get; } = Guid.NewGuid().ToString();
        public static string ComponentKey16 { get; } = Guid.NewGuid().ToString();
        public static string ComponentKey17 { get; } = Guid.NewGuid().ToString();
        public static string ComponentKey18 { get; } = Guid.NewGuid().ToString();
        public static string ComponentKey19 { get; } = Guid.NewGuid().ToString();
        public static string ComponentKey20 { get; } = Guid.NewGuid().ToString();
        public static string ComponentKey21 { get; } = Guid.NewGuid().ToString();
        public static string ComponentKey22 { get; } = Guid.NewGuid().ToString();
        public static string ComponentKey23 { get; } = Guid.NewGuid().ToString();
        public static string ComponentKey24 { get; } = Guid.NewGuid().ToString();
        public static string ComponentKey25 { get; } = Guid.NewGuid().ToString();
        public static string ComponentKey26 { get; } = Guid.NewGuid().ToString();
        public static string ComponentKey27 { get; } = Guid.NewGuid().ToString();
        public static string ComponentKey28 { get; } = Guid.NewGuid().ToString();
        public static string ComponentKey29 { get; } = Guid.NewGuid().ToString();
        public static string ComponentKey30 { get; } = Guid.NewGuid().ToString();
        public static string ComponentKey31 { get; } = Guid.NewGuid().ToString();
        public static string ComponentKey32 { get; } = Guid.NewGuid().ToString();
        public static string ComponentKey33 { get; } = Guid.NewGuid().ToString();
        public static string ComponentKey34 { get; } = Guid.NewGuid().ToString();
        public static string ComponentKey35 { get; } = Guid.NewGuid().ToString();
        public static string ComponentKey36 { get; } = Guid.NewGuid().ToString();
        public static string ComponentKey37 { get; } = Guid.NewGuid().ToString();
    }

    class ApplicationRegistrar
    {
        public void RegisterServices(WindsorContainer wsc)
        {
            // Each call goes through the extension that skips an implementation whose full type
            // name is already a component name, so repeating an implementation here or in another
            // registrar adds nothing.
            wsc.RegisterSingleton<Support.IServiceOne, Support.ServiceOneImpl>();
            wsc.RegisterSingleton<Support.FlagFilterFactory, Support.ServiceTwoImpl>();
            wsc.RegisterSingleton<Support.IServiceThree, Support.ServiceThreeImpl>();
            wsc.RegisterSingleton<Support.IServiceFour, Support.ServiceFourImpl>();
            wsc.RegisterSingleton<Support.IServiceFive, Support.ServiceFiveImpl>();
            wsc.RegisterSingleton<Support.IServiceSix, Support.ServiceSixImpl>();
            wsc.RegisterSingleton<Support.IServiceSeven, Support.ServiceSevenImpl>();
            wsc.RegisterSingleton<sui.IServiceNineteen, suw.ServiceNineteenImpl>();
            wsc.RegisterSingleton<Support.IServiceEight, Support.ServiceEightImpl>();
            wsc.RegisterSingleton<sui.IServiceTwenty, suw.ServiceTwentyImpl>();
            wsc.RegisterSingleton<Support.IServiceNine, Support.ServiceNineImpl>();
            wsc.RegisterSingleton<sui.IServiceTwentyOne, suw.ServiceTwentyOneImpl>();
            wsc.RegisterSingleton<Support.IServiceTen, Support.ServiceTenImpl>();
            wsc.RegisterSingleton<sui.IServiceTwentyTwo, suw.ServiceTwentyTwoImpl>();
            wsc.RegisterSingleton<Geometry.IServiceTwentyThree, ReportFactoryBase.ServiceTwentyThreeImpl>();
            wsc.RegisterSingleton<Support.IServiceEleven, Support.ServiceElevenImpl>();
            wsc.RegisterSingleton<Support.IServiceTwelve, Support.ServiceTwelveImpl>();
            wsc.RegisterSingleton<Support.IServiceThirteen, Support.ServiceThirteenImpl>();
            wsc.RegisterSingleton<Support.CombinedFilterFactory, Support.ServiceFourteenImpl>();
            wsc.RegisterSingleton<Support.IServiceFifteen, Support.ServiceFifteenImpl>();
            wsc.RegisterSingleton<Support.IServiceSixteen, Support.ServiceSixteenImpl>();
            wsc.RegisterSingleton<Support.IServiceSeventeen, Support.ServiceSeventeenImpl>();
        }
    }

    class ModuleRegistrar
    {
        public static void RegisterModules(WindsorContainer wsc)
        {
            wsc.RegisterSingleton<IOrderService, OrderService>();
            wsc.RegisterSingleton<Support.IServiceEighteen, Support.ServiceEighteenImpl>();
            // The workflow context is read from AppHost.tglx.whgm at registration time and
            // registered as a fixed instance, so assigning a different object to that member later
            // does not reach the container.
            IWorkflowContext workflowContext = AppHost.tglx.whgm;
            wsc.RegisterInstance(workflowContext);
            wsc.RegisterSingleton<IServiceTwentyFour, ServiceTwentyFourImpl>();
            wsc.RegisterSingleton<IServiceTwentyFive, ServiceTwentyFiveImpl>();
        }
    }

    class CoreComponentRegistrar
    {
        private readonly WindsorContainer _wsc;
        private readonly IChangeSource _changeSource;

        private CoreComponentRegistrar(WindsorContainer wsc, IChangeSource changeSource)
        {
            this._wsc = wsc;
            this._changeSource = changeSource;
        }

        public static void RegisterHost(WindsorContainer wsc, IChangeSource changeSource)
        {
            new CoreComponentRegistrar(wsc, changeSource).RegisterHost();
        }

        private void RegisterHost()
        {
            // Windsor takes the first of the four IConnectorFactory registrations below,
            // SelectedSoundSourceOutlineFactory, as the default for a plain resolve, while
            // resolving all of them returns all four.
            RegisterBindings();
            // This calls the class's own private RegisterSingleton, not the container extension,
            // so there is no check for an implementation that is already registered.
            this.RegisterSingleton<IBootstrapService, ConfigurationBuilder>();
            RegisterSelection();
            this.RegisterSingleton<IConnectorFactory, SelectedSoundSourceOutlineFactory>();
            this.RegisterSingleton<IConnectorFactory, SoundSourceMarkerVisualFactory>();
            this.RegisterSingleton<IConnectorFactory, ActiveSoundSourceVisualFactory>();
            this.RegisterSingleton<IConnectorFactory, TopViewWireFrameVisualFactory>();
            // The controller's IChartContainer is the one named ComponentKey21, which
            // RegisterChartContainer registers at the end; the name is looked up only when the
            // controller is resolved.
            _wsc.Register(Component.For<ISignalHolder>().ImplementedBy<TopViewSoundSourcesController>()
                .DependsOn(Dependency.OnComponent(typeof(IChartContainer), ServiceKeys.ComponentKey21)).LifestyleSingleton());
            RegisterChartContainer();
        }

        private void RegisterSelection()
        {
            // Takes the second IObjectCollection parameter of SelectionPair's first constructor,
            // so only that parameter binds to ComponentKey13 and the first is left to Windsor's
            // default resolution by type.
            var parameterName = typeof(SelectionPair).ParameterNameOf<IObjectCollection>(0, 1);
            _wsc.Register(Component.For<IPair>().ImplementedBy<SelectionPair>()
                .DependsOn(Dependency.OnComponent(parameterName, ServiceKeys.ComponentKey13)).LifestyleSingleton());
        }

        private void RegisterChartContainer()
        {
            // A second, separately built chart container, distinct from the one registered under
            // ComponentKey20.
            var chartContainer = new ConfigurationBuilder().Build();
            _wsc.Register(Component.For<IChartContainer>().UsingFactoryMethod(() => chartContainer).Named(ServiceKeys.ComponentKey21));
        }

        private void RegisterBindings()
        {
            // The change source passed to RegisterHost becomes a named instance so that the binder
            // below can ask for exactly it.
            _wsc.Register(Component.For<IChangeSource>().Instance(_changeSource).Named(ServiceKeys.ComponentKey34));
            // The binder factory gets three named dependencies: an item collection
            // (ComponentKey26), the change source above (ComponentKey34) and a worker factory
            // provider (ComponentKey37). It has no lifestyle call, so Windsor's default singleton
            // applies.
            _wsc.Register(Component.For<IBinderHandle>().ImplementedBy<ZoneMappingAggregatorFactory>()
                .DependsOn(Dependency.OnComponent(typeof(IItemCollection2<IItemContainer>), ServiceKeys.ComponentKey26))
                .DependsOn(Dependency.OnComponent(typeof(IChangeSource), ServiceKeys.ComponentKey34))
                .DependsOn(Dependency.OnComponent(typeof(IWorkerFactoryProvider), ServiceKeys.ComponentKey37)));
        }

        /// <summary>
        /// Registers under the implementation's full type name with no duplicate check, so Windsor
        /// rejects a second call with the same TImpl. Different implementations of one service, as
        /// with IConnectorFactory, can be registered side by side.
        /// </summary>
        private void RegisterSingleton<TService, TImpl>() where TService : class where TImpl : TService
        {
            _wsc.Register(Component.For<TService>().ImplementedBy<TImpl>().LifestyleSingleton());
        }
    }
}
