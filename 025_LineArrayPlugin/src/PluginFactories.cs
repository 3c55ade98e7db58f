/*
 * Supplies the plugin SDK's factory interfaces. Each factory returns a freshly built adapter on
 * every call, using the dependencies it was given at construction, and nothing is cached. The
 * angle pieces chain together: LineArrayStateFactory asks an IRuleFactory (which InputDataFactory
 * implements) for a section's element collection and wraps it in an AngleSelectionAdapter. The
 * resulting IElementAngleSource is what LineArrayMechanicsFactory and LineArraySplayAnglesFactory
 * accept. The euwb and euwc aliases name the two converters that SystemDefinitionFilterDataFactory
 * passes on.
 */
using S4.Plugin.AudienceAreas;
using S4.Plugin.LineArrayElements;
using S4.Plugin.LineArrayMechanics;
using S4.Plugin.LineArraySplayAngles;
using S4.Plugin.LineArraySuspension_v02;
using S4.SoundSources;

namespace LineArrayPlugin
{
    using euwb = TransferFunctionExtractor;
    using euwc = SignalProcConverter;

    /// <summary>
    /// The only factory here without an Export attribute. Every provider it returns shares the same
    /// items collection and document context.
    /// </summary>
    internal class AudienceAreasFactory : IAudienceAreaProvider
    {
        private readonly IItemCollection2<IItemContainer> items;
        private readonly IDocumentContext documentContext;
        public AudienceAreasFactory(
            IItemCollection2<IItemContainer> items,
            IDocumentContext documentContext)
        {
            this.items = items;
            this.documentContext = documentContext;
        }
        public IAudienceAreas GetAudienceAreas()
        {
            return new AudienceAreasProvider(this.items, this.documentContext);
        }
    }
    [System.ComponentModel.Composition.Export]
    internal class LineArrayElementsFactory : ILineArrayElementProvider
    {
        private readonly IAngleValidator angleValidator;
        private readonly IElementRenderer elementRenderer;
        private readonly ITimer timer;
        private readonly UndoRedoHandler undoRedoHandler;
        /// <summary>
        /// Dependencies are stored without null checks, and the same four instances are handed to
        /// every adapter this factory builds.
        /// </summary>
        public LineArrayElementsFactory(
            IAngleValidator angleValidator,
            IElementRenderer elementRenderer,
            ITimer timer,
            UndoRedoHandler undoRedoHandler)
        {
            this.angleValidator = angleValidator;
            this.elementRenderer = elementRenderer;
            this.timer = timer;
            this.undoRedoHandler = undoRedoHandler;
        }
        /// <summary>
        /// Builds a new adapter per call, so two calls for the same workspace give two separate
        /// adapters.
        /// </summary>
        public ILineArrayElements GetElements(IToolWorkspace workspace)
        {
            return new LineArrayElementsAdapter(this.angleValidator, this.elementRenderer, this.timer, workspace, this.undoRedoHandler);
        }
    }
    [System.ComponentModel.Composition.Export]
    internal class LineArraySuspensionV02Factory : ISuspensionProvider
    {
        /// <summary>
        /// Holds no state; the workspace is the only input to the adapter.
        /// </summary>
        public ILineArraySuspension_v02 GetSuspension(IToolWorkspace workspace)
        {
            return new LineArraySuspensionAdapter(workspace);
        }
    }
    [System.ComponentModel.Composition.Export]
    internal class InputDataFactory : IRuleFactory
    {
        /// <summary>
        /// Each call wraps the section in a new collection. LineArrayStateFactory reaches this
        /// method through its IRuleFactory dependency.
        /// </summary>
        public IElementCollection CreateRule(ISectionItem section)
        {
            return new LineArrayElementCollection(section);
        }
    }
    [System.ComponentModel.Composition.Export]
    internal class LineArrayMechanicsFactory : IMechanicsProvider
    {
        public ILineArrayMechanics GetMechanics(IElementAngleSource angleSource)
        {
            return new LineArrayMechanicsAdapter(angleSource);
        }

    }
    [System.ComponentModel.Composition.Export]
    internal class LineArrayStateFactory : IElementFactory
    {
        private readonly IRuleFactory ruleFactory;
        private readonly ITimer timer;
        public LineArrayStateFactory(
            IRuleFactory ruleFactory,
            ITimer timer)
        {
            this.ruleFactory = ruleFactory;
            this.timer = timer;
        }
        
        /// <summary>
        /// Builds the rule from the section first, then passes the rule and the section, with the
        /// options and the shared timer, to the adapter. Each call gets its own collection.
        /// </summary>
        public IElementAngleSource CreateElements(
            ISectionItem section,
            IOptionSet options)
        {
            return new AngleSelectionAdapter(this.ruleFactory.CreateRule(section), section, options, this.timer);
        }
    }
    [System.ComponentModel.Composition.Export]
    internal class LineArraySplayAnglesFactory : ISplayAngleProvider
    {
        public ILineArraySplayAngles GetSplayAngles(IElementAngleSource angleSource)
        {
            return new LineArraySplayAnglesAdapter(angleSource);
        }
    }
    [System.ComponentModel.Composition.Export]
    internal class SystemDefinitionFilterDataFactory : ISystemDefinitionProvider
    {
        private readonly euwb transferFunctionExtractor;
        private readonly euwc signalProcConverter;
        public SystemDefinitionFilterDataFactory(
            euwb transferFunctionExtractor,
            euwc signalProcConverter)
        {
            // Both converters are checked with Guard.NotNull before being stored, and every
            // provider built later receives these same two instances.
            Guard.NotNull(transferFunctionExtractor, "extractTransferFunctionFromGenericFilterBank");
            Guard.NotNull(signalProcConverter, "signalProcS3ToS4Converter");
            this.transferFunctionExtractor = transferFunctionExtractor;
            this.signalProcConverter = signalProcConverter;
        }
        public S4.Plugin.SystemDefinitionFilterData.ISystemDefinitionFilterData GetSystemFilter(SystemSpec systemSpec)
        {
            // Builds one provider per call for the given spec.
            return new SystemDefinitionFilterDataProvider(systemSpec, this.transferFunctionExtractor, this.signalProcConverter);
        }
    }
    [System.ComponentModel.Composition.Export]
    internal class LineArraySuspensionFactory : ILineArraySuspensionProvider
    {
        /// <summary>
        /// Returns the pinpoint adapter for the workspace. This is separate from the _v02
        /// suspension factory above, which builds a LineArraySuspensionAdapter.
        /// </summary>
        public S4.Plugin.LineArraySuspension.ILineArraySuspension GetSuspensionData(IToolWorkspace workspace)
        {
            return new SuspensionPinpointAdapter(workspace);
        }
    }
}
