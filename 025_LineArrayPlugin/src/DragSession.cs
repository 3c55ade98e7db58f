/*
 * Captures, when a drag of a source starts, the offset from the grab point to the source and the
 * source's starting position, and builds two appliers up front: one from the snap objects and one
 * from the stacker builder. GetApplier picks between them by reading the modifier keys each time
 * it is called, so the choice can change in the middle of a drag.
 */
using System;
using System.Windows.Forms;

namespace LineArrayPlugin
{
    /// <summary>
    /// Holds the state of a source being dragged.
    /// </summary>
    internal class DragSession
    {
        private readonly ISectionItem _soundSource;
        private readonly Point2D _grabOffset;
        private readonly Func<Keys> _getModifierKeys;
        private readonly IPosition _initialPosition;
        private readonly IApplier2 _snapApplier;
        private readonly IApplier2 _stackApplier;

        public DragSession(ISectionItem soundSource, Point2D grabPoint, Func<Keys> getModifierKeys, CompositeSnapper snapObjects, IItemCollection2<ISectionItem> soundSourcesCollection, IApplierBuilder stackerBuilder)
        {
            Guard.NotNull(soundSource, "soundSource");
            Guard.NotNull(getModifierKeys, "getModifierKeys");
            Guard.NotNull(snapObjects, "snapObjects");
            Guard.NotNull(soundSourcesCollection, "soundSourcesCollection");
            _soundSource = soundSource;
            // The offset runs from the grab point to the owner's location; with location (10, 4)
            // and grab point (8, 5) it is (2, -1).
            double offsetX = _soundSource.Owner.Location.X - grabPoint.X;
            double offsetY = _soundSource.Owner.Location.Y - grabPoint.Y;
            _grabOffset = new Point2D(offsetX, offsetY);
            _getModifierKeys = getModifierKeys;
            _initialPosition = _soundSource.Owner.Location.Position;
            // Each factory gets its own ArrayPointsFactory. When the builder is a
            // SoundSourceStackerFactory, the result is a SoundSourceStacker, which measures the
            // other sources now, at drag start.
            _stackApplier = stackerBuilder.Create(soundSource, soundSourcesCollection, new ArrayPointsFactory(), new HeightAdjusterFactory(new ArrayPointsFactory()));
            _snapApplier = new SoundSourceSettingsCommandFactory().Create(soundSource, snapObjects);
        }

        /// <summary> The dragged source. </summary>
        public ISectionItem SoundSource
        {
            get { return _soundSource; }
        }

        private IApplier2 GetApplier()
        {
            // The comparison is against exactly Keys.Control, so Control combined with Shift or
            // Alt, or no modifier at all, yields the snap applier.
            if (_getModifierKeys() != Keys.Control)
            {
                return _snapApplier;
            }
            return _stackApplier;
        }
    }
}
