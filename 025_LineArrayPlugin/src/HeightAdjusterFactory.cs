/*
 * Hands out a new SoundSourceHeightAdjuster on every Get call, each built around the given source
 * and the one bounding box factory injected here, so the adjusters share that factory and nothing
 * else.
 */
using System.ComponentModel.Composition;

namespace LineArrayPlugin
{
    /// <summary>
    /// Provides a <see cref="SoundSourceHeightAdjuster"/> for a source.
    /// </summary>
    [Export]
    internal class HeightAdjusterFactory : IScalerProvider
    {
        private readonly IFormattingFactory _boundingBoxFactory;

        public HeightAdjusterFactory(IFormattingFactory boundingBoxFactory)
        {
            _boundingBoxFactory = boundingBoxFactory;
        }

        /// <inheritdoc/>
        public IScaler Get(ISectionItem source)
        {
            return new SoundSourceHeightAdjuster(source, _boundingBoxFactory);
        }
    }
}
