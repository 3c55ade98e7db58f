/*
 * Adapts a ReceiverModel for display by caching a formatted label and a position, and refreshing
 * both whenever the model raises Changed. PropertyChanged fires only for a value that actually
 * differs. Index is read straight from the model each time.
 */
namespace LineArrayPlugin {
    using System.ComponentModel;

    internal class ReceiverViewModel : IReceiverItem {
        private readonly ReceiverModel receiver;
        private IPosition location;

        public ReceiverViewModel(ReceiverModel receiver) {
            this.receiver = receiver;
            this.receiver.Changed += onReceiverChanged;
            // These calls run before any handler can subscribe, so they only fill the initial
            // values.
            updateLabel();
            updateLocation();
        }

        public string Label { get; private set; }

        public IPosition Location {
            get {
                return location;
            }
        }

        public int Index {
            get {
                return receiver.Index;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void onReceiverChanged(object sender, ChangeArgs e) {
            updateLabel();
            updateLocation();
        }

        private void updateLabel() {
            // Formats the resource string segr with the receiver's Number.
            string label = string.Format(BRASATRA.Focus.Strings.segr, receiver.Number);
            if (label == Label) {
                return;
            }

            Label = label;
            raisePropertyChanged("Label");
        }

        private void updateLocation() {
            // The position is built from the model's Width, Height and Z.
            IPosition newLocation = new IPosition(receiver.Width, receiver.Height, receiver.Z);
            // Any non-zero move counts as a change, since its squared length exceeds
            // double.Epsilon; an identical position gives zero and returns early.
            if (!((newLocation - location).LengthSquared > double.Epsilon)) {
                return;
            }

            location = newLocation;
            raisePropertyChanged("Location");
        }

        private void raisePropertyChanged(string propertyName) {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
