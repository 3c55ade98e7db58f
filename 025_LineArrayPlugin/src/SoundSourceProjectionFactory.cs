/*
 * Exported for MEF, this factory creates a SoundSourceProjection for each sound source it is
 * given. The constructor checks all six dependencies for null and throws ArgumentNullException on
 * the first one it finds. It checks the height source first, then the bounds setting, then the
 * four collections, and stores them only after every check passes. Provide passes the source along
 * with all the stored references, so every projection it creates shares the same height source,
 * collections and bounds setting.
 */
using System;

namespace LineArrayPlugin
{
    [System.ComponentModel.Composition.Export]
    class SoundSourceProjectionFactory : IProvider<ISectionItem>
    {
        private ILengthSource maxHeight;

        private IItemCollection2<ISectionItem> soundSources;

        private IItemCollection2<IItemContainer> audienceZones;

        private IItemCollection2<IPlacedItem> receivers;
        
        private IItemCollection2<ILabelItem> lineSegments;

        /// <summary>
        /// Unlike ReceiverProjectionFactory, this factory also carries an IBoundsSetting and passes
        /// it to every projection.
        /// </summary>
        private IBoundsSetting boundsSetting;

        public SoundSourceProjectionFactory(ILengthSource globalMaxHeight,
                                IItemCollection2<ISectionItem> soundSourceCollection,
                                IItemCollection2<IItemContainer> audienceZoneCollection,
                                IItemCollection2<IPlacedItem> receiverCollection,
                                IItemCollection2<ILabelItem> lineSegmentCollection,
                                IBoundsSetting options)
        {
            if (globalMaxHeight == null)
            {
                throw new ArgumentNullException("Cannot create sound source projection " +
                                        "factory without valid global max " +
                                        "height.");
            }

            // The options check comes before the collection checks, so when several arguments are
            // null, the options message is the one thrown.
            if (options == null)
            {
                throw new ArgumentNullException("Cannot create sound source projection " +
                                        "factory without valid options.");
            }

            if (soundSourceCollection == null)
            {
                throw new ArgumentNullException("Cannot create sound source projection " +
                                        "factory without valid soundsource " +
                                        "collection.");
            }

            if (audienceZoneCollection == null)
            {
                throw new ArgumentNullException("Cannot create sound source projection " +
                                        "factory without valid audience " +
                                        "zone collection.");
            }

            if (receiverCollection == null)
            {
                throw new ArgumentNullException("Cannot create sound source projection " +
                                        "factory without valid receiver " +
                                        "collection.");
            }

            if (lineSegmentCollection == null)
            {
                throw new ArgumentNullException("Cannot create sound source projection " +
                                        "factory without valid " +
                                        "horizontal-line-segment collection.");
            }

            // Fields are assigned only after all checks, so a failed constructor never leaves a
            // partly filled factory.
            maxHeight = globalMaxHeight;

            soundSources = soundSourceCollection;

            audienceZones = audienceZoneCollection;

            receivers = receiverCollection;

            lineSegments = lineSegmentCollection;

            boundsSetting = options;
        }
        public IProvidedItem Provide(ISectionItem soundSource)
        {
            // A new instance is created on each call, and the factory keeps no record of the
            // projections it has created.
            return new SoundSourceProjection(soundSource,
                                               maxHeight,
                                               soundSources,
                                               audienceZones,
                                               receivers,
                                               lineSegments,
                                               boundsSetting);
        }
    }
}
