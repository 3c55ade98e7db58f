namespace LineArrayPlugin {
    using System.Collections.Generic;
    using System.Drawing.Drawing2D;
    using BRASATRA.Focus.Model.SoundSources.Linearray;

    /// <summary>
    /// Start and End are derived from Offset, the rotation and the shape's points. They are cached
    /// until Reset.
    /// </summary>
    internal partial class ArrayElement : IItemModel {
        private readonly object syncRoot = new object();
        private IGeometry shape;
        private Vector32 end;
        private List<string> tags;
        private double weight;
        private System.Guid id;
        private string title;
        private AxisVectors origin;
        private Vector32 start;
        private Vector32 offset;
        private List<GraphicsPath> paths;
        private System.Func<ArrayElement, ElementCoefficients> coefficientSource;

        public ArrayElement(IGeometry geometry) {
            shape = geometry;
            offset = new Vector32();
            origin = new AxisVectors();
            paths = null;
            start = null;
            end = null;
            tags = new List<string>();
            id = System.Guid.NewGuid();
        }

        public IGeometry Shape {
            get => shape;

            set {
                if (shape == value) {
                    return;
                }

                shape = value;
                // Changing the shape drops the cached points and clears the title. It then raises
                // Removed.
                this.Reset();
                title = "";
                this.RaiseRemoved();
            }
        }

        /// <summary>The element's box type (its Shape).</summary>
        public IGeometry BoxType => Shape;

        public List<string> Tags {
            get => tags;

            set {
                if (tags != value) {
                    tags = value;
                    EventHelper.Raise(this.Renamed);
                }
            }
        }

        public string Title {
            get => title;

            set {
                if (title != value) {
                    title = value;
                    this.RaiseMoved();
                }
            }
        }

        public double Weight {
            get => weight;

            set {
                // Changes smaller than double.Epsilon raise no Added event.
                if (System.Math.Abs(weight - value) > double.Epsilon) {
                    weight = value;
                    EventHelper.Raise(this.Added);
                }
            }
        }

        public System.Guid Id {
            get => id;

            set { id = value; }
        }

        public AxisVectors Origin => origin;

        public Vector32 Start {
            get {
                if (start == null) {
                    start = Offset.Clone();
                    // Rotates the shape's anchor in the XZ plane and adds it to Offset. Y comes
                    // from Offset alone. Example: anchor (1, 0, 0) at 90 degrees gives cos 0 and
                    // sin 1, so X gains 0 and Z gains 1.
                    start.X += Shape.Anchor.X * Origin.Elevation.Cos - Shape.Anchor.Z * Origin.Elevation.Sin;
                    start.Z += Shape.Anchor.Z * Origin.Elevation.Cos + Shape.Anchor.X * Origin.Elevation.Sin;
                }

                return start;
            }
        }

        public Vector32 End {
            get {
                if (end == null) {
                    end = Offset.Clone();
                    // Same rotation as in Start, applied to the shape's origin point.
                    end.X += Shape.Origin.X * Origin.Elevation.Cos - Shape.Origin.Z * Origin.Elevation.Sin;
                    end.Z += Shape.Origin.Z * Origin.Elevation.Cos + Shape.Origin.X * Origin.Elevation.Sin;
                }

                return end;
            }
        }

        public Vector32 Offset => offset;

        /// <summary>The box shape the element is built from (Shape), as the engine reads it.</summary>
        public IGeometry qgxx => Shape;

        /// <summary>The element's box (Shape), as the reports read its name and catalog id.</summary>
        public IGeometry Box => Shape;

        /// <summary>The element's gain in dB (Weight).</summary>
        public double Gain => Weight;

        /// <summary>The element's aiming (Angles: azimuth, elevation, roll in radians) by index.</summary>
        public lasu qgxt => new lasu(Angles[0], Angles[1], Angles[2]);

        /// <summary>The id of the input configuration chosen for the element (Title).</summary>
        public string PresetId => Title;

        /// <summary>The ids of the filters chosen in the configuration's slots, in slot order (Tags).</summary>
        public List<string> ParameterIds => Tags;

        /// <summary>
        /// The coefficient set the data engine assigns the element from its input configuration
        /// (Title) and the filters chosen in its slots (Tags); null while no engine holds the
        /// element or no configuration of its box is chosen.
        /// </summary>
        public ElementCoefficients qgya => coefficientSource == null ? null : coefficientSource(this);

        /// <summary>Lets the data engine holding the element assign its coefficient set (qgya).</summary>
        internal void SetCoefficientSource(System.Func<ArrayElement, ElementCoefficients> source) {
            coefficientSource = source;
        }

        /// <summary>
        /// The element's splay angle: the label of the chosen option ("" when none is chosen) and
        /// the angle in radians (SplayAngleRad).
        /// </summary>
        public System.Tuple<string, double> qgxu => System.Tuple.Create(SelectedOption?.Item1 ?? "", SplayAngleRad);

        /// <summary>
        /// The chosen splay angle as (its index among Options, its label); (-1, "") when none is
        /// chosen.
        /// </summary>
        public System.Tuple<int, string> Revision {
            get {
                var selected = SelectedOption;
                return selected == null ? System.Tuple.Create(-1, "") : System.Tuple.Create(Options.IndexOf(selected), selected.Item1);
            }
        }

        /// <summary>The change that sets the element's gain (Weight) to the value, for the model to apply.</summary>
        public FilterPatch CreatePatch(double gain) {
            return new FilterPatch(state => Weight = gain);
        }

        /// <summary>The filters chosen for the element: the tags that name one, in slot order.</summary>
        public ElementFilters Filters => new ElementFilters(this);

        public event System.Action Added;

        public event System.Action Removed;

        public event System.Action Moved;

        public event System.Action Renamed;

        /// <summary>
        /// Copies the element without raising events. The copy shares the shape, keeps the same Id,
        /// gets a new tag list, and starts with empty caches.
        /// </summary>
        public ArrayElement Snapshot() {
            var copy = new ArrayElement(this.Shape);
            copy.weight = this.weight;
            copy.origin = this.origin.Clone();
            copy.offset = this.offset.Clone();
            copy.id = this.id;
            copy.title = this.title;
            copy.definition = this.definition;
            copy.options = this.options;
            copy.splayAngleRad = this.splayAngleRad;

            for (var i = 0; i < this.tags.Count; i++) {
                copy.tags.Add(this.tags[i]);
            }

            return copy;
        }

        public void Reset() {
            lock (syncRoot) {
                end = null;
                paths = null;
                start = null;
            }
        }

        public void Shift(Vector32 position, double angle) {
            // Uses an exact comparison. Caches are reset only on a real change, and no event is
            // raised.
            if (offset.X != position.X || offset.Y != position.Y || offset.Z != position.Z || origin.Elevation.Angle != angle) {
                offset.CopyFrom(position);
                origin.Elevation.Angle = angle;
                this.Reset();
            }
        }

        private void RaiseRemoved() {
            System.Action handler = this.Removed;
            if ((handler != null)) {
                handler();
            }
        }

        private void RaiseMoved() {
            System.Action handler = this.Moved;
            if ((handler != null)) {
                handler();
            }
        }
    }

    /// <summary>
    /// The filters chosen for an element (Entries: their names): its input configuration (Input,
    /// the element's Title, from its input library) and one stage a choice of it (Stages, also
    /// Definitions), each holding the filter its tag slot names.
    /// </summary>
    internal class ElementFilters {
        private readonly ArrayElement element;

        public ElementFilters(ArrayElement element) {
            this.element = element;
            Entries = element.Tags.FindAll(tag => !string.IsNullOrEmpty(tag));
        }

        public IList<string> Entries { get; }

        /// <summary>The chosen input configuration; null when the library has none of the element's Title.</summary>
        public InputConfiguration Input {
            get {
                InputConfiguration configuration = null;
                element.InputLibrary?.Configurations.TryGetValue(element.Title ?? "", out configuration);
                return configuration;
            }
        }

        public IList<FilterSlot> Stages {
            get {
                var stages = new List<FilterSlot>();
                InputConfiguration input = Input;
                for (int i = 0; input != null && i < input.Choices.Count; i++) {
                    stages.Add(new FilterSlot(element, i, input.Choices[i]));
                }

                return stages;
            }
        }

        public IList<FilterSlot> Definitions => Stages;

        /// <summary>
        /// The change that chooses the input configuration: the element's Title becomes its name
        /// and each of its choices starts on its first filter.
        /// </summary>
        public FilterPatch CreateInputPatch(InputConfiguration configuration) {
            var tags = new List<string>();
            foreach (ChoiceDefinition choice in configuration.Choices) {
                tags.Add(System.Linq.Enumerable.FirstOrDefault(choice.FilterDefinitions.Keys) ?? "");
            }

            return new FilterPatch(state => {
                element.Title = configuration.Name;
                element.Tags = tags;
            });
        }
    }

    /// <summary>
    /// One filter stage of an element (a choice of its input configuration): the filter definitions
    /// it offers (Library) and the filter chosen in the element's tag slot (Filter, also Entry).
    /// </summary>
    internal class FilterSlot {
        public FilterSlot(ArrayElement element, int index, ChoiceDefinition library) {
            Library = library;
            Filter = new SlotFilter(element, index, library);
        }

        public ChoiceDefinition Library { get; }

        public SlotFilter Filter { get; }

        public SlotFilter Entry => Filter;
    }

    /// <summary>The filter chosen in a stage: its definition (by the tag's name) and the change that chooses another.</summary>
    internal class SlotFilter {
        private readonly ArrayElement element;
        private readonly int index;
        private readonly ChoiceDefinition library;

        public SlotFilter(ArrayElement element, int index, ChoiceDefinition library) {
            this.element = element;
            this.index = index;
            this.library = library;
        }

        /// <summary>The chosen definition; null when the tag slot names none of the library's.</summary>
        public FilterDefinition Definition {
            get {
                FilterDefinition definition = null;
                if (index < element.Tags.Count) {
                    library.FilterDefinitions.TryGetValue(element.Tags[index] ?? "", out definition);
                }

                return definition;
            }
        }

        public FilterPatch CreatePatch(FilterDefinition definition) {
            return new FilterPatch(state => {
                var tags = new List<string>(element.Tags);
                while (tags.Count <= index) {
                    tags.Add("");
                }

                tags[index] = definition.Key;
                element.Tags = tags;
            });
        }
    }
}
