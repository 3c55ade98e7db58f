namespace LineArrayPlugin {
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;

    /// <summary>
    /// The element as a placed acoustic component of its source's document: its definition, its
    /// position (engine frame) and aiming, each change raised as Changed with what changed; and
    /// its splay angle, chosen from Options (label, degrees), kept in radians in SplayAngleRad
    /// (a change raises PropertyChanged with "SplayAngleRad").
    /// </summary>
    internal partial class ArrayElement : INotifyPropertyChanged {
        private ComponentDefinition definition;
        private Location2 position = new Location2(0, 0, 0);
        private AxisVectors orientation = new AxisVectors();
        private IList<Tuple<string, double>> options = new List<Tuple<string, double>>();
        private double splayAngleRad;

        public event Action<ComponentEvent> Changed;

        public event PropertyChangedEventHandler PropertyChanged;

        public ComponentDefinition Definition {
            get => definition;

            set {
                definition = value;
                Changed?.Invoke(ComponentEvent.DefinitionChanged);
            }
        }

        public Location2 Position {
            get => position;

            set {
                position = value;
                Changed?.Invoke(ComponentEvent.PositionChanged);
            }
        }

        public AxisVectors Orientation {
            get => orientation;

            set {
                orientation = value;
                Changed?.Invoke(ComponentEvent.AngleChanged);
            }
        }

        public IList<Tuple<string, double>> Options {
            get => options;

            set { options = value; }
        }

        public double SplayAngleRad {
            get => splayAngleRad;

            set {
                if (splayAngleRad != value) {
                    splayAngleRad = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SplayAngleRad)));
                }
            }
        }

        /// <summary>The option whose angle is the current splay angle, or null.</summary>
        public Tuple<string, double> SelectedOption =>
            options.FirstOrDefault(option => Math.Abs(option.Item2 * Math.PI / 180d - splayAngleRad) < 1e-9);

        /// <summary>The change that sets the splay angle to the option's, for the model to apply.</summary>
        public FilterPatch SelectOption(Tuple<string, double> option) {
            double radians = option.Item2 * Math.PI / 180d;
            return new FilterPatch(state => SplayAngleRad = radians);
        }
    }
}
