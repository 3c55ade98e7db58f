namespace LineArrayPlugin
{
    /// <summary>
    /// Moves a source so that its bottom or top lies at a given height.
    /// </summary>
    internal class SoundSourceHeightAdjuster : IScaler
    {
        private readonly ISectionItem _soundSource;
        private readonly IFormattingFactory _soundSourceBoundingBoxFactory;

        public SoundSourceHeightAdjuster(ISectionItem soundSource, IFormattingFactory soundSourceBoundingBoxFactory)
        {
            Guard.NotNull(soundSource, "soundSource");
            Guard.NotNull(soundSourceBoundingBoxFactory, "soundSourceBoundingBoxFactory");
            _soundSource = soundSource;
            _soundSourceBoundingBoxFactory = soundSourceBoundingBoxFactory;
        }

        /// <summary>
        /// Puts the bottom of the source at <paramref name="height"/>.
        /// </summary>
        public void Expand(double height)
        {
            // The bottom offset is Z minus MinZ. With Z 5 and MinZ 4.2 the offset is 0.8, so
            // Expand(2) sets Z to 2.8 and the bottom lies at 2.
            SetHeight(height + GetBottomOffset());
        }

        /// <summary>
        /// Puts the top of the source at <paramref name="height"/>.
        /// </summary>
        public void Shrink(double height)
        {
            // The top offset is MaxZ minus Z. With MaxZ 5.5 and Z 5 the offset is 0.5, so
            // Shrink(3) sets Z to 2.5 and the top lies at 3.
            SetHeight(height - GetTopOffset());
        }

        private double GetBottomOffset()
        {
            return _soundSource.Owner.Location.Z - _soundSourceBoundingBoxFactory.Create(_soundSource).BorderBox.MinZ;
        }

        private double GetTopOffset()
        {
            return _soundSourceBoundingBoxFactory.Create(_soundSource).BorderBox.MaxZ - _soundSource.Owner.Location.Z;
        }

        private void SetHeight(double height)
        {
            // Only Z changes; X and Y are kept.
            _soundSource.Owner.Location.Position = _soundSource.Owner.Location.Position.WithZ(height);
        }
    }
}
