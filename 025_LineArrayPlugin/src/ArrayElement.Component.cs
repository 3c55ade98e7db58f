namespace LineArrayPlugin {
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;

    /// <summary>
    /// The element as a placed acoustic component of its source's document: its definition, its
    /// position (Offset, engine frame; also Location) and aiming (Origin; also Angles), each
    /// change raised as Changed with what changed; its shape under the name Geometry; and
    /// its splay angle, chosen from Options (label, degrees), kept in radians in SplayAngleRad
    /// (a change raises PropertyChanged with "SplayAngleRad").
    /// </summary>
    internal partial class ArrayElement : INotifyPropertyChanged {
        private ComponentDefinition definition;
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

        /// <summary>Where the element hangs (Offset), as a point.</summary>
        public Location2 Position {
            get => Offset.qkau();

            set {
                Offset.CopyFrom(new Vector32(value));
                this.Reset();
                Changed?.Invoke(ComponentEvent.PositionChanged);
            }
        }

        /// <summary>How the element is aimed (Origin).</summary>
        public AxisVectors Orientation {
            get => Origin;

            set {
                origin = value;
                this.Reset();
                Changed?.Invoke(ComponentEvent.AngleChanged);
            }
        }

        /// <summary>Where the element is drawn from (Position).</summary>
        public Location2 Location => Position;

        /// <summary>The aiming (Origin) in radians: azimuth, elevation (the tilt) and roll.</summary>
        public double[] Angles => new[] { Origin.Azimuth.Radians, Origin.Elevation.Radians, Origin.Roll.Radians };

        /// <summary>The element's shape (Shape).</summary>
        public IGeometry Geometry => Shape;

        /// <summary>The element's filters (Filters), as the filter project reads them.</summary>
        public ElementFilters Filter => Filters;

        /// <summary>Where the element's input configurations come from (its Definition).</summary>
        public ComponentDefinition InputLibrary => Definition;

        /// <summary>The element's box kind, by the key the tool's Geometries hold it under.</summary>
        public BoxReference Reference => new BoxReference(Shape.Key);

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

        /// <summary>
        /// The change that sets the splay angle to the option's, for the model to apply: on the
        /// model's element of this Id (a snapshot of the element keeps it), else on this one.
        /// </summary>
        public FilterPatch SelectOption(Tuple<string, double> option) {
            double radians = option.Item2 * Math.PI / 180d;
            return new FilterPatch(state => (state.GetCollection<ArrayElement>().FirstOrDefault(element => element.Id == Id) ?? this).SplayAngleRad = radians);
        }
    }
}
