using System.ComponentModel;

namespace LineArrayPlugin
{
    /// <summary>
    /// The pose of a sound source in the document: its position and its orientation axes. Setting
    /// either raises PropertyChanged with "Position" or "Orientation".
    /// </summary>
    internal class PoseRecord : INotifyPropertyChanged
    {
        private Location2 position;
        private AxisVectors orientation;

        public PoseRecord(Location2 position, AxisVectors orientation)
        {
            this.position = position;
            this.orientation = orientation;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public Location2 Position
        {
            get => position;
            set
            {
                position = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Position"));
            }
        }

        public AxisVectors Orientation
        {
            get => orientation;
            set
            {
                orientation = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Orientation"));
            }
        }
    }
}
