/*
 * Holds fourteen boolean option flags used to choose which parts of a layout get copied.
 */
namespace LineArrayPlugin
{
    internal class FilterSettings : IOptionsFlags, IFlagSet
    {
        /// <summary>
        /// Soloed, Muted, Locked and Hidden default to false. The remaining ten flags default to
        /// true, and those defaults match the values DefaultSettingsFactory sets.
        /// </summary>
        private bool soloed;
        private bool muted;
        private bool locked;
        private bool hidden;
        private bool armed = true;
        private bool pinned = true;
        private bool snapEnabled = true;
        private bool gridVisible = true;
        private bool labelShown = true;
        private bool linked = true;
        private bool mirrored = true;
        private bool inverted = true;
        private bool smoothed = true;
        private bool animated = true;

        public FilterSettings()
        {
        }

        /// <summary>
        /// Sets thirteen of the flags. IsHidden is not a parameter, so it keeps its field default
        /// of false.
        /// </summary>
        public FilterSettings(bool isSoloed, bool isMuted, bool isArmed, bool isLocked, bool isPinned, bool isSnapEnabled, bool isGridVisible, bool isLabelShown, bool isLinked, bool isMirrored, bool isInverted, bool isSmoothed, bool isAnimated)
        {
            IsSoloed = isSoloed;
            IsMuted = isMuted;
            armed = isArmed;
            IsLocked = isLocked;
            pinned = isPinned;
            snapEnabled = isSnapEnabled;
            gridVisible = isGridVisible;
            labelShown = isLabelShown;
            linked = isLinked;
            mirrored = isMirrored;
            inverted = isInverted;
            smoothed = isSmoothed;
            animated = isAnimated;
        }

        public bool IsSoloed { get => soloed; set => soloed = value; }

        public bool IsMuted { get => muted; set => muted = value; }

        public bool IsArmed { get => armed; set => armed = value; }

        public bool IsLocked { get => locked; set => locked = value; }

        public bool IsPinned { get => pinned; set => pinned = value; }

        public bool IsHidden { get => hidden; set => hidden = value; }

        public bool IsSnapEnabled { get => snapEnabled; set => snapEnabled = value; }

        public bool IsGridVisible { get => gridVisible; set => gridVisible = value; }

        public bool IsLabelShown { get => labelShown; set => labelShown = value; }

        public bool IsLinked { get => linked; set => linked = value; }

        public bool IsMirrored { get => mirrored; set => mirrored = value; }

        public bool IsSmoothed { get => smoothed; set => smoothed = value; }

        public bool IsInverted { get => inverted; set => inverted = value; }

        public bool IsAnimated { get => animated; set => animated = value; }
    }
}
