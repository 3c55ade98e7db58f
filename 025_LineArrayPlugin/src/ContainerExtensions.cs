using System;
using System.Linq;
using System.Collections.Generic;
using Castle.MicroKernel.Registration;
using Castle.Windsor;

namespace LineArrayPlugin
{
    public static class ContainerExtensions
    {
        static string ParameterNameOf(Type type, Type parameterType, int ctor, int pos)
        {
            // ctor indexes the array from GetConstructors, which holds public instance
            // constructors only; an index past its end makes ElementAt throw
            // ArgumentOutOfRangeException.
            var constructorInfos = type.GetConstructors();
            var parameterInfos = constructorInfos.ElementAt(ctor).GetParameters();
            // Only parameters whose type is exactly parameterType count, not derived or
            // implementing types. The second Where indexes within that filtered list, so First
            // returns the pos-th match. For (IObjectCollection a, int n, IObjectCollection b), pos
            // 0 gives "a" and pos 1 gives "b". With pos or more matches missing, First throws
            // InvalidOperationException.
            var unnecc = parameterInfos.Where((pi, i) => pi.ParameterType == parameterType)
                .Where((pi, count) => count >= pos);
            var nec = unnecc.First();
            var name = nec.Name;
            return name;
        }

        /// <summary>
        /// gets the name of a constructor parameter of the type <typeparamref name="TComponent"/>
        /// </summary>
        /// <param name="ctor">the index of the constructor</param>
        /// <param name="pos">the index among the parameters of the type <typeparamref name="TComponent"/></param>
        public static string ParameterNameOf<TComponent>(this Type type, int ctor = 0, int pos = 0)
        {
            return ParameterNameOf(type, typeof(TComponent), ctor, pos);
        }

        /// <summary>
        /// makes an interface resolveable by its implementation under the given name (singleton lifestyle).
        /// </summary>
        public static void RegisterNamed<TService, TImpl>(this WindsorContainer container, string name) where TService : class where TImpl : TService
        {
            container.Register(Component.For<TService>().ImplementedBy<TImpl>().Named(name).LifestyleSingleton());
        }

        /// <summary>
        /// makes an interface resolveable by its implementation (transient lifestyle).
        /// </summary>
        public static void RegisterTransient<TService, TImpl>(this WindsorContainer container) where TService : class where TImpl : TService
        {
            // Transient: each resolve builds a new TImpl.
            container.Register(Component.For<TService>().ImplementedBy<TImpl>().LifestyleTransient());
        }

        /// <summary>
        /// registers a type as to be used for the resolution of an interface for the current scope (singleton lifestyle).
        /// </summary>
        public static void RegisterWithOverrides<TService, TImpl>(this WindsorContainer container, IEnumerable<ServiceOverride> overrides) where TService : class where TImpl : TService
        {
            var register = Component.For<TService>().ImplementedBy<TImpl>().LifestyleSingleton();
            // Every override goes onto the one registration before Register; an empty sequence
            // leaves a plain singleton.
            foreach (var serviceOverride in overrides)
            {
                register.DependsOn(serviceOverride);
            }
            container.Register(register);
        }

        /// <summary>
        /// registers a type as to be used for the resolution of an interface for the current scope (singleton lifestyle).
        /// </summary>
        public static void RegisterWithOverride<TService, TImpl>(this WindsorContainer container, ServiceOverride dep) where TService : class where TImpl : TService
        {
            var register = Component.For<TService>().ImplementedBy<TImpl>().LifestyleSingleton();
            register.DependsOn(dep);
            container.Register(register);
        }

        /// <summary>
        /// registers a type as to be used for the resolution of an interface for the current scope (singleton lifestyle).
        /// </summary>
        public static void RegisterSingleton<TService, TImpl>(this WindsorContainer container) where TService : class where TImpl : TService
        {
            // The registrars once lived in separate assemblies; now one implementation can be
            // registered twice (the modal host factory is), and Windsor rejects a second component
            // of the same name. The first registration already serves TService.
            if (container.Kernel.HasComponent(typeof(TImpl).FullName))
            {
                return;
            }
            container.Register(Component.For<TService>().ImplementedBy<TImpl>().LifestyleSingleton());
        }

        /// <summary>
        /// registers an instance as an interface for use as a dependency resolution
        /// </summary>
        public static void RegisterInstance<TService>(this WindsorContainer container, TService service) where TService : class
        {
            // The container hands out this same object on every resolve instead of building one.
            container.Register(Component.For<TService>().Instance(service));
        }
        
        /// <summary>
        /// registers an instance as an interface for use as a dependency resolution
        /// </summary>
        public static void RegisterNamedInstance<TService>(this WindsorContainer container, TService service, string name) where TService : class
        {
            container.Register(Component.For<TService>().Instance(service).Named(name));
        }
    }
}
