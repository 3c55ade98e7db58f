/*
 * Turns an archive entry into a workspace item. It wraps the entry as a definition through
 * SystemDefinitionRepository.Current, reads its acoustic model and picks a construction path by
 * the definition's runtime type. Two paths go through generic builders with an implementation made
 * by ImplementationCreator; the third builds an ExternalSoundSource, which receives most of the
 * injected services. The overload without an object collection always builds a LinearArraySource.
 * The four protected virtual steps let a subclass replace definition lookup, model lookup and
 * implementation creation.
 */
using System;
using System.ComponentModel.Composition;
using S4.SoundSources;

namespace LineArrayPlugin
{
    [Export]
    internal class SoundSourceFactory2 : IInstantiator
    {
        /// <summary>
        /// One creator per factory instance, shared by both implementation methods.
        /// </summary>
        private readonly ImplementationCreator implementationCreator;
        private readonly IUndoStack undoStack;
        private readonly IGenericBuilder<IToolWorkspace, CredentialTile, SourceImplementation> sourceBuilder;
        private readonly IFlowProvider flowProvider;
        private readonly IContextFactory2 contextProvider;
        private readonly IExecutionFactory executionFactory;
        private readonly ISessionFactory sessionFactory;
        private readonly IContextFactory contextFactory;
        private readonly Geometry.GuiFramework guiFramework;
        private readonly IAuditLogger auditLogger;
        private readonly sssogi.ISplayBoxSource splayBoxSource;
        private readonly sssogi.IOrientationSource orientationSource;
        private readonly sssogi.IPositionSource positionSource;
        private readonly sssogi.IRotationSource rotationSource;
        private readonly IGenericBuilder<IDocumentEditor, CredentialTileBase, GroupImplementation> groupBuilder;
        private readonly IPermissions permissions;
        private IViewSettings viewSettings;
        private ITimer messageBoxFactory;

        public SoundSourceFactory2(
            IUndoStack undoStack,
            IGenericBuilder<IToolWorkspace, CredentialTile, SourceImplementation> sourceBuilder,
            IGenericBuilder<IDocumentEditor, CredentialTileBase, GroupImplementation> groupBuilder,
            IFlowProvider flowProvider,
            IContextFactory2 contextProvider,
            IExecutionFactory executionFactory,
            ISessionFactory sessionFactory,
            IContextFactory contextFactory,
            Geometry.GuiFramework guiFramework,
            IAuditLogger auditLogger,
            sssogi.ISplayBoxSource splayBoxSource,
            sssogi.IOrientationSource orientationSource,
            sssogi.IPositionSource positionSource,
            sssogi.IRotationSource rotationSource,
            IPermissions permissions,
            IViewSettings viewSettings,
            ITimer messageBoxFactory
        )
        {
            // Services are only stored here, with no null checks.
            implementationCreator = new ImplementationCreator();
            this.viewSettings = viewSettings;
            this.messageBoxFactory = messageBoxFactory;
            this.permissions = permissions;
            this.groupBuilder = groupBuilder;
            this.guiFramework = guiFramework;
            this.auditLogger = auditLogger;
            this.splayBoxSource = splayBoxSource;
            this.orientationSource = orientationSource;
            this.positionSource = positionSource;
            this.rotationSource = rotationSource;
            this.contextFactory = contextFactory;
            this.sessionFactory = sessionFactory;
            this.executionFactory = executionFactory;
            this.contextProvider = contextProvider;
            this.flowProvider = flowProvider;
            this.undoStack = undoStack;
            this.sourceBuilder = sourceBuilder;
        }

        public IWorkspaceItem Create(IArchiveEntry entry, IPlacement placement, ChannelInfo2 input, ChannelInfo2 output, ChainConfig chain, IObjectCollection objects)
        {
            var definition = ResolveDefinition(entry);
            // The model is read for every definition, including the SystemDefinitionView case,
            // which does not use it.
            var model = GetDefinitionType(definition);
            // Cases are tested top to bottom, so a definition matching more than one listed type
            // takes the first matching case.
            switch (definition)
            {
                case SimpleCredentialTile _:
                {
                    // A SimpleCredentialTile gets a GroupImplementation from
                    // CreateSourceImplementation and is built by the group builder.
                    var groupImplementation = CreateSourceImplementation(model);
                    return groupBuilder.Build(definition, groupImplementation, placement, input, output, chain, objects);
                }
                case CredentialTile _:
                {
                    // A CredentialTile gets a SourceImplementation from CreateSystemImplementation
                    // and is built by the source builder.
                    var sourceImplementation = CreateSystemImplementation(model);
                    return sourceBuilder.Build((CredentialTile)definition, sourceImplementation, placement, input, output, chain, objects);
                }
                case SystemDefinitionView _:
                    return new ExternalSoundSource((SystemDefinitionView)definition, placement, input, output, chain,
                        objects, undoStack, flowProvider, contextProvider, executionFactory, sessionFactory, contextFactory, guiFramework,
                        auditLogger, splayBoxSource, orientationSource, positionSource, rotationSource, permissions, viewSettings, messageBoxFactory);
                default:
                    // Any other definition type throws ArgumentException.
                    throw new ArgumentException("Unknown implementation of abstract class SystemDefinition.");
            }
        }

        public IWorkspaceItem Create(IArchiveEntry entry, IPlacement placement, ChannelInfo2 input, ChannelInfo2 output, ChainConfig chain)
        {
            // The as cast gives null for any definition that is not a SimpleCredentialTile, and
            // that null is passed on to LinearArraySource.
            return new LinearArraySource(ResolveDefinition(entry) as SimpleCredentialTile, placement, input, output, chain, executionFactory);
        }

        protected virtual SourceImplementation CreateSystemImplementation(AcousticModel model)
        {
            return implementationCreator.CreateSource(model);
        }

        protected virtual GroupImplementation CreateSourceImplementation(AcousticModel model)
        {
            return implementationCreator.CreateGroup(model);
        }

        protected virtual AcousticModel GetDefinitionType(CredentialTileBase definition)
        {
            return SystemDefinitionRepository.GetAcousticModel(definition.Data.Data);
        }

        protected virtual CredentialTileBase ResolveDefinition(IArchiveEntry entry)
        {
            return SystemDefinitionRepository.Current.Wrap(entry, true);
        }
    }
}
