/*
 * Holds the shared dependencies and builds a new SoundSourceEditSession for each sound source
 * passed to FindPort. Only layerInfo is checked here. The other dependencies are checked by the
 * session constructor, so a null one throws ArgumentNullException when FindPort runs, not at
 * construction.
 */
using System;

namespace LineArrayPlugin
{
    internal class SoundSourceEditSessionFactory : IPortFinder
    {
        private readonly IChannelIndices layerInfo;
        private readonly IBranchFactory childEditFactory;
        private readonly IViewResolver connectorResolver;
        private readonly IBranchBuilderFrom discreteHandleBuilder;
        private readonly IBranchBuilder continuousHandleBuilder;
        private readonly IChannelWriterFactory tiltedPlaneFactory;

        public SoundSourceEditSessionFactory(IChannelIndices layerInfo, IBranchFactory childEditFactory, IViewResolver connectorResolver,
        IBranchBuilderFrom discreteHandleBuilder, IBranchBuilder continuousHandleBuilder, IChannelWriterFactory tiltedPlaneFactory)
        {
            if (layerInfo == null)
            {
                throw new ArgumentNullException("layerInfo");
            }
            this.layerInfo = layerInfo;
            this.childEditFactory = childEditFactory;
            this.connectorResolver = connectorResolver;
            this.discreteHandleBuilder = discreteHandleBuilder;
            this.continuousHandleBuilder = continuousHandleBuilder;
            this.tiltedPlaneFactory = tiltedPlaneFactory;
        }

        /// <summary>
        /// The session takes the connector resolver after both handle builders, so it is passed in
        /// that position.
        /// </summary>
        public IHandlerBase FindPort(ISectionItem soundSource)
        {
            return new SoundSourceEditSession(soundSource, this.layerInfo, this.childEditFactory,
            this.discreteHandleBuilder, this.continuousHandleBuilder, this.connectorResolver,
            this.tiltedPlaneFactory);
        }
    }
}
