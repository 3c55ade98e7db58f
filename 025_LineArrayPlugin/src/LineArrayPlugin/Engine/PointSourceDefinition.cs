// A line array's definition as the source views and the report name it (LinearraySystem).
global using ClusterLayout = LineArrayPlugin.LinearrayDefinition;

using System;
using System.Collections.Generic;
using System.Linq;

namespace LineArrayPlugin
{
    /// <summary>
    /// A system definition as the data engine evaluates it: each box is a point source, sitting
    /// and aiming where its element (the state's ArrayElement objects: one a box of the
    /// definition, or a line array's boxes with their offsets and splay angles as its geometry
    /// places them, which then form one group) is placed. A box's level falls 6 dB per doubling of distance from its sensitivity at 1 m,
    /// shaped by its coverage angles (s4fs.PointSource), the same in every band; the sound
    /// arrives after distance / speed of sound, the speed following the air's temperature.
    /// </summary>
    internal abstract class PointSourceDefinition : IPathSink
    {
        private readonly List<IList<IPathItem>> groups;
        private Tuple<IList<ArrayElement>, IList<IList<IPathItem>>> placedPaths;

        protected PointSourceDefinition(AcousticModel spec, IEnumerable<IEnumerable<s4fs.BoxData>> boxGroups)
        {
            Spec = spec;
            groups = boxGroups
                .Select((group, row) => (IList<IPathItem>)group.Select((box, column) => (IPathItem)new BoxPath(box, new eutx(row, column))).ToList().AsReadOnly())
                .ToList();
            State = new PathState();
            Model = new PatchFactory(State);
            Model.GetCollection<ArrayElement>().AddRange(BuildElements());
            foreach (ArrayElement element in State.GetCollection<ArrayElement>())
            {
                element.SetCoefficientSource(CreateCoefficients);
            }
            State.Changed += RaiseChanged;
            // The source's pose as the scene models read it (the model's first pose), kept as the state's.
            var pose = new PoseRecord(State.Position, PoseAxes());
            Model.GetCollection<PoseRecord>().Add(pose);
            State.Changed += () => { pose.Position = State.Position; pose.Orientation = PoseAxes(); };
            SpeedOfSound = s4fs.PointSource.StandardSpeedOfSound;
        }

        /// <summary>
        /// The state's aiming (the plan's azimuth, elevation and roll) in the frame of the pose's
        /// position, turned a quarter the other way (ReverseRotation), as the scene controller turns
        /// it back (InvertRotation) into the source's section.
        /// </summary>
        private AxisVectors PoseAxes()
        {
            var calculator = new SoundSourceGeometryCalculator();
            EulerAngles angles = calculator.ToEulerAngles(GeometryExtensions.ReverseRotation(calculator.FromEulerAngles(State.Orientation.Horizontal.Radians, State.Orientation.Vertical.Radians, State.Orientation.Rotation.Radians)));
            return new AxisVectors(angles.Alpha * 180 / Math.PI, angles.Beta * 180 / Math.PI, angles.Gamma * 180 / Math.PI);
        }

        /// <summary>The decoded system definition the boxes come from.</summary>
        public AcousticModel Spec { get; }

        /// <summary>The patch maker under the name of the source's kind.</summary>
        public PatchFactory Loudspeaker => Model;

        public PatchFactory Cluster => Model;

        public PatchFactory Linearray => Model;

        /// <summary>The element of the box at index (also xfib).</summary>
        public ArrayElement GetElement(int index)
        {
            return Model.Elements[index];
        }

        public ArrayElement xfib(int index)
        {
            return GetElement(index);
        }

        /// <summary>The definition itself, as the filter project reads its layout (Definition.Layout).</summary>
        public PointSourceDefinition Definition => this;

        /// <summary>The patch maker changes are applied through (Model).</summary>
        public PatchFactory Patches => Model;

        /// <summary>The boxes as the definition now places them, and the frame they hang from.</summary>
        public DefinitionLayout Layout => new DefinitionLayout(State, Model);

        /// <summary>Where the source is and how it is aimed.</summary>
        public PathState State { get; private set; }

        /// <summary>In m/s; the speed used when no air is given to xfie.</summary>
        public double SpeedOfSound { get; set; }

        /// <summary>
        /// The boxes' path items, one a placed element. They are made again only when the elements
        /// change, so a move or an aim change keeps the source's channels (their keys follow the items).
        /// </summary>
        public override IList<IList<IPathItem>> GetPaths()
        {
            var placed = State.GetObjects<ArrayElement>();
            if (placed.Count == 0)
            {
                return groups.AsReadOnly();
            }
            var cached = placedPaths;
            if (cached != null && cached.Item1.Count == placed.Count && cached.Item1.Zip(placed, ReferenceEquals).All(same => same))
            {
                return cached.Item2;
            }
            IList<IList<IPathItem>> paths;
            if (placed.Count == groups.Sum(boxes => boxes.Count))
            {
                // The elements built for the definition's boxes, one a box: each box keeps its group.
                int index = 0;
                paths = groups.Select(boxes => (IList<IPathItem>)boxes.Select(item => (IPathItem)new BoxPath(((BoxPath)item).Box, ((BoxPath)item).whvb, placed[index++])).ToList().AsReadOnly()).ToList().AsReadOnly();
            }
            else
            {
                var group = placed.Select((element, column) => (IPathItem)new BoxPath(FindBox(element.Shape.Name), new eutx(0, column), element)).ToList().AsReadOnly();
                paths = new List<IList<IPathItem>> { group }.AsReadOnly();
            }
            placedPaths = Tuple.Create(placed, paths);
            return paths;
        }

        public override void xfie(int row, int column, IEdgeRef location, IPathRef atmosphere, bool flag, BandSet bands, out IResult response, out double travelTime)
        {
            var path = (BoxPath)GetPaths()[row][column];
            var box = path.Box;

            // The program's azimuth a points along (cos a, sin a) in its own frame, which is
            // (sin a, −cos a) in the engine's (y, −x) frame; its elevation e turns that up. A
            // placed element sits at its offset (x forward along the source's aim, y to its left,
            // z up) and is tilted up from the source's aim by its own angle, as the side view
            // turns it.
            double azimuth = State.Orientation.Horizontal.Degrees * Math.PI / 180.0;
            double elevation = State.Orientation.Vertical.Degrees * Math.PI / 180.0;
            double boxX = State.Position.X;
            double boxY = State.Position.Y;
            double boxZ = State.Position.Z;
            double tilt = 0.0;
            if (path.Element != null)
            {
                Vector32 offset = path.Element.Offset;
                double sinA = Math.Sin(azimuth), cosA = Math.Cos(azimuth);
                double sinE = Math.Sin(elevation), cosE = Math.Cos(elevation);
                boxX += offset.X * cosE * sinA + offset.Y * cosA - offset.Z * sinE * sinA;
                boxY += -offset.X * cosE * cosA + offset.Y * sinA + offset.Z * sinE * cosA;
                boxZ += offset.X * sinE + offset.Z * cosE;
                tilt = path.Element.Origin.Elevation.Degrees;
            }

            double dx = location.X - boxX;
            double dy = location.Y - boxY;
            double dz = location.Z - boxZ;
            double horizontal = Math.Sqrt(dx * dx + dy * dy);
            double distance = Math.Sqrt(horizontal * horizontal + dz * dz);

            double towards = Math.Atan2(dy, dx);
            double aimed = Math.Atan2(-Math.Cos(azimuth), Math.Sin(azimuth));
            double horizontalOff = NormalizeDegrees((towards - aimed) * 180.0 / Math.PI);
            double verticalOff = Math.Atan2(dz, horizontal) * 180.0 / Math.PI - State.Orientation.Vertical.Degrees - tilt;

            double level = s4fs.PointSource.Level(box, distance, horizontalOff, verticalOff);
            double magnitude = Math.Pow(10.0, level / 20.0);
            int count = bands.bahz().Length;
            var realParts = Enumerable.Repeat(magnitude, count).ToArray();
            var imaginaryParts = new double[count];
            var transform = new SpectralTransform(bands);
            transform.SetSpectrum(bands, realParts, imaginaryParts, 0.0);
            response = transform;
            double speedOfSound = atmosphere != null ? SoundAtmosphere.ComputeSpeedOfSound(atmosphere.Temperature) : SpeedOfSound;
            travelTime = s4fs.PointSource.TravelTime(distance, speedOfSound);
        }

        public override void xfig(int row, int[] columns, bool flag, BandSet bands, ISegment input, out IPathPair first, out IPathPair output, out double lowest, out double highest)
        {
            input.Input.xehy(out var inputBands, out var inputLevels);
            double[] sum = new double[inputLevels.Length];
            double[] firstLevels = null;
            var group = GetPaths()[row];
            foreach (int column in columns)
            {
                var box = ((BoxPath)group[column]).Box;
                double[] levels = inputLevels.Select(level => level + box.Sensitivity).ToArray();
                if (firstLevels == null)
                    firstLevels = levels;
                for (int i = 0; i < sum.Length; i++)
                    sum[i] += Math.Pow(10.0, levels[i] / 10.0);
            }
            double[] summed = sum.Select(power => 10.0 * Math.Log10(power)).ToArray();
            first = new IPathPair(inputBands, firstLevels ?? summed);
            output = new IPathPair(inputBands, summed);
            lowest = summed.Length == 0 ? double.NaN : summed.Min();
            highest = summed.Length == 0 ? double.NaN : summed.Max();
        }

        public override IPathSink Clone()
        {
            var copy = (PointSourceDefinition)base.Clone();
            copy.State = new PathState
            {
                Position = State.Position,
                Orientation = State.Orientation.Clone(),
                Data = State.Data,
            };
            copy.State.Changed += copy.RaiseChanged;
            copy.Model = new PatchFactory(copy.State);
            copy.Model.GetCollection<ArrayElement>().AddRange(Model.Elements.Select(element => element.Snapshot()));
            copy.Model.GetCollection<ArrayGeometry>().AddRange(Model.GetCollection<ArrayGeometry>().Snapshot());
            return copy;
        }

        /// <summary>
        /// The elements of the boxes, shaped as their catalog entries: within a group each box
        /// hangs below the one before it (a line array's boxes one under the other, straight until
        /// splayed), the first at the source's point; each offers its type's splay angles and is
        /// what its definition entry makes it (its name, aimed forward, and its input configurations).
        /// </summary>
        private IEnumerable<ArrayElement> BuildElements()
        {
            var elements = new List<ArrayElement>();
            foreach (IList<IPathItem> group in groups)
            {
                double top = 0.0;
                foreach (BoxPath path in group)
                {
                    EaseEntry entry = Spec.Entries.Find(path.Box.Name) ?? new EaseEntry(path.Box);
                    var element = new ArrayElement(ElementDefinition.FromEntry(entry));
                    element.Definition = ComponentDefinition.Of(path.Box.Name, Spec.Entries.Find(path.Box.Name));
                    element.Options = entry.SplayAngles.Select(angle => Tuple.Create(angle.Text, angle.Value)).ToList();
                    element.Shift(new Vector32(0.0, 0.0, top), 0.0);
                    top -= path.Box.Height;
                    elements.Add(element);
                }
            }
            return elements;
        }

        /// <summary>
        /// An element's coefficient set: the configuration of its box that its Title names, and
        /// for each slot of it the slot's binding and the filter of the slot's filter set whose id
        /// the element's tag for the slot holds. Null when no configuration of the box is chosen.
        /// </summary>
        private ElementCoefficients CreateCoefficients(ArrayElement element)
        {
            EaseEntry entry = Spec.Entries.Find(element.Shape.FolderKey);
            ActionGroup configuration = entry == null || string.IsNullOrEmpty(element.Title) ? null : entry.Groups.Find(element.Title);
            if (configuration == null)
            {
                return null;
            }
            var slots = configuration.Bindings.Select((binding, slot) =>
                new SlotCoefficients(binding, FindFilter(binding, slot < element.Tags.Count ? element.Tags[slot] : null)));
            return new ElementCoefficients(configuration, slots);
        }

        /// <summary>The filter of the binding's filter set with the id; null when there is none.</summary>
        private ActionItem FindFilter(ActionBinding binding, string id)
        {
            binding.dtjs(out _, out var record);
            EaseEntry filters = Spec.Entries.Find(record);
            return filters == null ? null : filters.fdcl.FirstOrDefault(filter => filter.Id == id);
        }

        /// <summary>The angle brought into (−180, 180].</summary>
        private static double NormalizeDegrees(double angle)
        {
            angle %= 360.0;
            if (angle > 180.0)
                angle -= 360.0;
            else if (angle <= -180.0)
                angle += 360.0;
            return angle;
        }

        /// <summary>
        /// The definition's box of the given name; a name the definition doesn't hold gives its
        /// first box.
        /// </summary>
        private s4fs.BoxData FindBox(string name)
        {
            return Spec.Boxes.FirstOrDefault(box => box.Name == name) ?? Spec.Boxes.First();
        }

        /// <summary>One box as an engine path item, with its element when the geometry places it.</summary>
        private class BoxPath : IPathItem
        {
            public BoxPath(s4fs.BoxData box, eutx slot, ArrayElement element = null)
            {
                Box = box;
                whvb = slot;
                Element = element;
            }

            public eutx whvb { get; }

            public s4fs.BoxData Box { get; }

            public ArrayElement Element { get; }

            public string Name => Box.Name;
        }
    }

    /// <summary>A single loudspeaker: the definition's first box, in a group of its own.</summary>
    internal class LoudspeakerDefinition : PointSourceDefinition
    {
        public LoudspeakerDefinition(AcousticModel spec)
            : base(spec, spec.Boxes.Take(1).Select(box => new[] { box }))
        {
        }
    }

    /// <summary>A cluster: every box of the definition, each in a group of its own.</summary>
    internal class ClusterDefinition : PointSourceDefinition
    {
        public ClusterDefinition(AcousticModel spec)
            : base(spec, spec.Boxes.Select(box => new[] { box }))
        {
        }
    }

    /// <summary>A line array: every box of the definition, in one group.</summary>
    internal class LinearrayDefinition : PointSourceDefinition
    {
        public LinearrayDefinition(AcousticModel spec)
            : base(spec, spec.Boxes.Count == 0 ? new s4fs.BoxData[0][] : new[] { spec.Boxes.ToArray() })
        {
            foreach (ArrayElement element in Model.Elements)
            {
                element.PropertyChanged += OnElementPropertyChanged;
            }

            Hang();

            Model.GetCollection<ArrayGeometry>().Add(new FrameSlot(BuildCabinet()));
        }

        /// <summary>
        /// The array's frame as the definition gives it: named after the definition, splayable
        /// when a box offers more than one splay angle, hanging above its first element from the
        /// source's point, with an element position for each box (where it hangs); the definition
        /// draws no frame outline.
        /// </summary>
        private CabinetType BuildCabinet()
        {
            IList<ArrayElement> elements = Model.Elements;
            bool splayable = elements.Any(element => element.Options.Count > 1);
            var names = elements.Select(element => new ElementName(element.Shape.Name, element.Offset.qkau())).ToList();
            return new CabinetType(Spec.Name, splayable, true, new IEdgeRef(0, 0, 0), names, new Mesh());
        }

        /// <summary>The configuration the array now has, as the plugin reads it (ASCII).</summary>
        public byte[] AsciiConfiguration => State.Data;

        private void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ArrayElement.SplayAngleRad))
            {
                Hang();
            }
        }

        /// <summary>
        /// Hangs the boxes one under the other from the source's origin: each box hangs from the
        /// point the box above ends at (that box's Start), and each box's splay angle tilts it and
        /// every box below it further down. A straight array (no splay) stands as a column.
        /// </summary>
        private void Hang()
        {
            Hang(Model.Elements, new Location2(0.0, 0.0, 0.0));
        }

        /// <summary>
        /// Hangs the elements one under the other from the top point, as Hang does (a line array's
        /// rigging hangs its boxes from its frame so). An element is moved only where its place
        /// or tilt changes.
        /// </summary>
        internal static void Hang(IEnumerable<ArrayElement> elements, Location2 top)
        {
            var position = top;
            double tilt = 0.0;
            foreach (ArrayElement element in elements)
            {
                tilt -= element.SplayAngleRad;
                double degrees = tilt * 180.0 / Math.PI;
                AxisVectors aim = element.Orientation;
                if (Math.Abs(aim.Elevation.Degrees - degrees) > 1e-9 || aim.Azimuth.Degrees != 0.0 || aim.Roll.Degrees != 0.0)
                {
                    element.Orientation = new AxisVectors(0.0, degrees, 0.0);
                }

                Location2 current = element.Position;
                if (current.X != position.X || current.Y != position.Y || current.Z != position.Z)
                {
                    element.Position = position;
                }

                position = element.Start.qkau();
            }
        }
    }
}
