/*
 * Mutable set of switches that tells CopySoundSourceSettingsCommand which clip properties to copy.
 * It also holds the flag set that the coordinate step runner is built with.
 */
namespace LineArrayPlugin
{
    internal class CopyOptions
    {
        bool _level;
        private bool _delay;
        private IFlagSet _coordinates;
        private bool _xCoordinate;
        private bool _yCoordinate;
        private bool _zCoordinate;

        /// <summary>
        /// Coordinates starts as a DefaultCopySettings with all six flags false. It can't be
        /// replaced from outside, only changed through its own setters.
        /// </summary>
        public CopyOptions()
        {
            Coordinates = new DefaultCopySettings();
        }

        /// <summary>
        /// All five switches start false, so a fresh CopyOptions copies no clip property.
        /// </summary>
        public bool CopyName
        {
            get { return _level; }
            set { _level = value; }
        }

        public bool CopyGain
        {
            get { return _delay; }
            set { _delay = value; }
        }

        public IFlagSet Coordinates
        {
            get { return _coordinates; }
            private set { _coordinates = value; }
        }

        public bool CopyPlacement
        {
            get { return _xCoordinate; }
            set { _xCoordinate = value; }
        }

        public bool CopyExtent
        {
            get { return _yCoordinate; }
            set { _yCoordinate = value; }
        }

        public bool CopyPriority
        {
            get { return _zCoordinate; }
            set { _zCoordinate = value; }
        }
    }
}
