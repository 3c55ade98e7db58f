/*
 * Exports three MEF factories, each building one plugin object from its arguments: a Convolver, a
 * StereoConvolver stage, or a ConvolutionChain.
 */
using System.ComponentModel.Composition;

namespace LineArrayPlugin
{
    [Export]
    class ConvolverFactory : IContextFactory
    {
        /// <summary>
        /// The Convolver creates its energy sink here and detaches it when disposed.
        /// </summary>
        public IDisposableContext CreateConvolver(ChainConfig config, IDocumentSession session)
        {
            return new Convolver(config, session);
        }
    }

    [Export]
    class StageFactory : ISessionFactory
    {
        public IDisposableSession CreateStage(IDocumentSession session, ChannelInfo2 input, ChannelInfo2 output, IWorkspaceItem item)
        {
            return new StereoConvolver(session, input, output, item);
        }
    }

    [Export]
    class ChainFactory : IExecutionFactory
    {
        /// <summary>
        /// Passes every argument through unchanged; mode and validate decide which stages the chain
        /// builds.
        /// </summary>
        public IExecution CreateChain(IDocumentSession session, ChannelInfo2 input, ChannelInfo2 output, ConvolutionChain.ChainMode mode, bool validate, IWorkspaceItem item, ChannelInfo2 finalOutput)
        {
            return new ConvolutionChain(session, input, output, mode, validate, item, finalOutput);
        }
    }
}
