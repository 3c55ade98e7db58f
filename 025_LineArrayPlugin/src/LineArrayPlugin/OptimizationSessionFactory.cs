using System;
using Castle.MicroKernel;
using Castle.Windsor;

namespace LineArrayPlugin
{
    /// <summary>
    /// Makes the optimization run of a source (OptimizerPresenter starts one when the optimizer
    /// asks for a new optimization). The optimization engines, their views and the state they run
    /// in are not part of the program: the installed engine registers them in the container, and
    /// each run resolves them there, handed the program's settings, limits, variables and
    /// constraints. With no engine installed, the session gets none and no run starts.
    /// </summary>
    internal class OptimizationSessionFactory : IVisibilityFactory
    {
        /// <summary>The container keys of the engines' views, named as their windows.</summary>
        public const string FirViewKey = "FIRmakerWindow";
        public const string VendorViewKey = "DrarovoOptimizerWindow";

        private readonly IDocumentContext document;
        private readonly OptimizerSettings settings;
        private readonly LimitRange range;
        private readonly IContentProvider contentProvider;
        private readonly OptimizationVariableFactory variables;
        private readonly OptimizationConstraintSet constraints;
        private readonly ProjectAudienceProvider audience;
        private readonly IAuditLogger windowService;
        private readonly IirPreconditionChecker preconditions;

        public OptimizationSessionFactory(IDocumentContext document, OptimizerSettings settings, LimitRange range, IContentProvider contentProvider, OptimizationVariableFactory variables, OptimizationConstraintSet constraints, ProjectAudienceProvider audience, IAuditLogger windowService, IirPreconditionChecker preconditions)
        {
            this.document = document;
            this.settings = settings;
            this.range = range;
            this.contentProvider = contentProvider;
            this.variables = variables;
            this.constraints = constraints;
            this.audience = audience;
            this.windowService = windowService;
            this.preconditions = preconditions;
        }

        public IVisibility Get(IWorkspaceItem item)
        {
            if (!preconditions.IsMet(item))
            {
                throw new Exception("Cannot start optimization without license");
            }
            IWindsorContainer engines = ServiceLocator.Current();
            Arguments arguments = new Arguments()
                .AddTyped(new OptimizerSettings(settings))
                .AddTyped(range)
                .AddTyped(variables)
                .AddTyped(constraints);
            return new OptimizationSession(document, item, windowService,
                Engine<Geometry.IFirOptimizationFactory>(engines, arguments),
                Engine<Geometry.IVendorOptimizationFactory>(engines, arguments),
                contentProvider,
                Engine<IOptimizerViewFactory>(engines, FirViewKey),
                Engine<IOptimizerViewFactory>(engines, VendorViewKey),
                Engine<IStateProvider2>(engines, arguments),
                new SourceGroupComputer(),
                Engine<IReader3>(engines, arguments),
                new EvaluatorFactory().Compile(),
                audience);
        }

        /// <summary>
        /// An engine's part, or null when no engine brings it: the session then refuses a source
        /// without a licence itself (its stage picks no engine).
        /// </summary>
        private static T Engine<T>(IWindsorContainer engines, Arguments arguments) where T : class
        {
            return engines.Kernel.HasComponent(typeof(T)) ? engines.Resolve<T>(arguments) : null;
        }

        private static T Engine<T>(IWindsorContainer engines, string key) where T : class
        {
            return engines.Kernel.HasComponent(key) ? engines.Resolve<T>(key) : null;
        }
    }

    /// <summary>Gives a source's filter channels: one group of the source over the placement.</summary>
    internal class SourceGroupComputer : IComputer
    {
        public IFilterChannelGroup Compute(IWorkspaceItem item, IPlacement placement)
        {
            return new SourceGroupProvider(new[] { item }, placement);
        }
    }
}
