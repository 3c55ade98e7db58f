/*
 * Plain IFlagSet holding six independent booleans, all false on creation.
 * SoundSourceSettingsCopier reads IsSoloed, IsMuted and IsArmed to decide which of the three
 * position values to copy, and IsLocked, IsPinned and IsHidden to decide which orientation angles
 * to take from the source.
 */
namespace LineArrayPlugin
{
    internal class DefaultCopySettings : IFlagSet
    {
        private bool _x;
        private bool _y;
        private bool _z;
        private bool _azimuth;
        private bool _elevation;
        private bool _roll;

        public bool IsSoloed
        {
            get { return _x; }
            set { _x = value; }
        }

        public bool IsMuted
        {
            get { return _y; }
            set { _y = value; }
        }

        public bool IsArmed
        {
            get { return _z; }
            set { _z = value; }
        }

        public bool IsLocked
        {
            get { return _azimuth; }
            set { _azimuth = value; }
        }

        public bool IsPinned
        {
            get { return _elevation; }
            set { _elevation = value; }
        }

        public bool IsHidden
        {
            get { return _roll; }
            set { _roll = value; }
        }
    }
}
