/*
 * Creates a new SoundSourceStacker on every call, with the arguments unchanged. Each stacker
 * measures the other sources' boxes when it is created.
 */
namespace LineArrayPlugin
{
    /// <summary>
    /// Creates <see cref="SoundSourceStacker"/> instances.
    /// </summary>
    internal class SoundSourceStackerFactory : IApplierBuilder
    {
        /// <inheritdoc/>
        public IApplier2 Create(ISectionItem source, IItemCollection2<ISectionItem> allSources, IFormattingFactory boundingBoxFactory, IScalerProvider heightAdjustmentProvider)
        {
            return new SoundSourceStacker(source, allSources, boundingBoxFactory, heightAdjustmentProvider);
        }
    }
}
