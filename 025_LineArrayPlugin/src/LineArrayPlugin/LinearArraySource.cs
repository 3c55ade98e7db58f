using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using BRASATRA.Focus.Model;

namespace LineArrayPlugin
{
    /// <summary>
    /// A straight sub-array of boxes of one loudspeaker type (a SimpleCredentialTile's box): the
    /// parameter source a LineArrayModel drives through its SoundSourceSession. The model sets the
    /// box positions relative to the source's origin (x along the aim, y to its left, z up), and
    /// one delay for each of the engine boxes behind a position; the boxes are placed in the data
    /// engine as elements of the tile's loudspeaker definition, and the delays go into the
    /// source's signal chain, one per channel.
    /// </summary>
    internal class LinearArraySource : SourceBase, IWorkspaceItem, IParameterSource
    {
        /// <summary>
        /// The source type SoundArray reads back (SoundSourceType) to build a saved sub-array
        /// again through the instantiator without a selection.
        /// </summary>
        private const int SubArrayType = 4;

        private readonly LoudspeakerDefinition definition;
        private List<Point3D> positions = new List<Point3D>();
        private FilterCache palette;
        private int hoverIndex = -1;

        public LinearArraySource(SimpleCredentialTile tile, IPlacement placement, ChannelInfo2 input, ChannelInfo2 output, ChainConfig chain, IExecutionFactory executionFactory)
            : base(tile, chain, executionFactory)
        {
            definition = new ImplementationCreator().CreateGroup(tile.Payload).lrjp();
            Appearance = definition;
            GeometryHelper = placement;
            Network = new SoundSourceProcessor(definition);
            EnsureFilter(GeometryHelper.StartOffset);
            Bounds = input;
            Range = output;
            RebuildSolver();
            Monitor = new StereoConvolver(Filter, Range, Solver.Input, this);
            Adapter = new Convolver(ParentContext, Filter);
            Monitor.Session.StateChanged += OnMonitorStateChanged;
            WatchPalette();
        }

        public SimpleCredentialTile TileInfo => Info as SimpleCredentialTile;

        /// <summary>The tile's loudspeaker definition, holding the boxes where the model placed them.</summary>
        public LoudspeakerDefinition BoxCoordinates => definition;

        /// <summary>The key of its box type in the definition's catalog (the reports show it with the box's input configuration).</summary>
        string IParameterSource.Key => Context.Shape.Key;

        /// <summary>The horizontal angle (radians).</summary>
        public double Offset
        {
            get { return Mode.Azimuth.Radians; }
            set
            {
                Mode.Azimuth.Radians = value;
                Update(this, ChangeFlags.Label, ProjectChangedStage.FromGUI);
            }
        }

        /// <summary>Setting the origin places the boxes with it and tells the model (a Size change).</summary>
        public override Vector32 Settings
        {
            get { return base.Settings; }
            set
            {
                base.Settings = value;
                Update(this, ChangeFlags.Size, ProjectChangedStage.FromGUI);
            }
        }

        /// <summary>
        /// The box positions relative to the origin; setting them places one box of the tile's type
        /// at each, in order.
        /// </summary>
        public List<Point3D> Positions
        {
            get { return positions; }
            set
            {
                positions = value;
                ArrayElement box = definition.GetElement(0);
                definition.Patches.Apply(definition.Patches.CreateObjectsPatch(positions.Select(position => PlaceBox(box, position)).ToList()));
                Update(this, ChangeFlags.Data, ProjectChangedStage.FromGUI);
            }
        }

        /// <summary>The delay the source's output filter (its VEQ) adds to every box, in seconds.</summary>
        public double Minimum => Filter.Palette.Delay;

        /// <summary>The height of a box, by which stacked boxes stand above each other.</summary>
        public double Maximum => Box.Height;

        /// <summary>Whether the project has this sub-array selected in the top view (ProjectModel sets it).</summary>
        public bool IsSelectedInTopview { get; private set; }

        public override double Depth => Box.Depth;

        /// <summary>
        /// Whether a rigging frame holds the boxes (a line array's splay rows and angles follow
        /// it): a sub-array stands on the floor without one, as a single loudspeaker does.
        /// </summary>
        public override bool IsReady => false;

        /// <summary>The top of the boxes' side-view outlines at the source's own X and Y.</summary>
        public override double Progress => GetOutlines(Settings.X, Settings.Y, false).Select(path => path.GetBounds().Top).DefaultIfEmpty((float)Settings.Z).Min();

        public override ArrayElement Context => definition.GetElement(0);

        public override IFlowGroup Owner3 => Network;

        public override IDocumentSession Surface => Filter;

        public override PathState Timer => definition.State;

        /// <summary>The tile's one box type, as the definition holds it.</summary>
        private s4fs.BoxData Box => definition.Spec.Boxes[0];

        /// <summary>
        /// The number of engine boxes (the source's channels) behind each position: the channels
        /// shared out evenly over the positions.
        /// </summary>
        public List<int> GetIndices()
        {
            int channels = Keys.Count();
            return positions.Select(position => channels / positions.Count).ToList();
        }

        /// <summary>Sets the delays (seconds), one a channel in order, in the source's signal chain.</summary>
        public void SetValues(List<double> delays)
        {
            Filter.SetWeights(delays);
            Update(this, ChangeFlags.Data, ProjectChangedStage.FromGUI);
        }

        public void SetSelectedInTopview(bool selected)
        {
            IsSelectedInTopview = selected;
        }

        public override void Update(object sender, ChangeFlags flags, ProjectChangedStage stage)
        {
            PushPlacement();
            base.Update(sender, flags, stage);
        }

        public override void Assign(SourceTarget store, string prefix)
        {
            base.Assign(store, prefix);
            Rename(store, prefix);
            Update(null, ChangeFlags.AllChanges, ProjectChangedStage.FromGUI);
        }

        public override void Unassign(SourceTarget store, string prefix)
        {
            base.Unassign(store, prefix);
            store.SetValue($"{prefix}.SoundSourceType", SubArrayType);
            SaveNetworkState(store, prefix);
        }

        /// <summary>A new filter network (read back from the store) gets its palette watched.</summary>
        public override void Rename(SourceTarget store, string key)
        {
            base.Rename(store, key);
            WatchPalette();
        }

        public override object Clone()
        {
            var copy = new LinearArraySource(TileInfo, GeometryHelper, Bounds, Range, ParentContext, ModelFactory);
            copy.Mode = Mode.Clone();
            copy.Label = Label;
            Grid.CopyTo(copy.Grid);
            copy.Settings = Settings.Clone();
            copy.Positions = new List<Point3D>(positions);
            // The network state goes through a scratch document under "C".
            var document = new ProjectDocument();
            SaveNetworkState(document, "C");
            copy.Rename(document, "C");
            copy.Show();
            return copy;
        }

        /// <summary>The source as the engine now has it: a copy of its definition with the boxes placed.</summary>
        public override object Clone2()
        {
            return definition.Clone();
        }

        public override List<GraphicsPath> GetOutlines(double originX, double originY, bool store)
        {
            base.GetOutlines(originX, originY, store);
            return ProjectBoxes(originX, originY, Mode.Azimuth);
        }

        public override List<GraphicsPath> BuildPaths(double originX, double originY, Angle2 orientation)
        {
            lock (SyncRoot)
            {
                if (CachedPaths != null && ArcAngle == originX && ArcRadius == originY && OrientationSnapshot.Degrees == orientation.Degrees)
                {
                    return CachedPaths;
                }

                CachedPaths = base.BuildPaths(originX, originY, orientation);
                CachedPaths.AddRange(ProjectBoxes(originX, originY, orientation));
                return CachedPaths;
            }
        }

        /// <summary>The box under the pointer (Move), highlighted.</summary>
        public override List<GraphicsPath> GetPaths(double originX, double originY)
        {
            return ProjectBoxes(originX, originY, Mode.Azimuth).Where((path, index) => index == hoverIndex).ToList();
        }

        /// <summary>The boxes not under the pointer.</summary>
        public override List<GraphicsPath> GetRegions(double originX, double originY)
        {
            return ProjectBoxes(originX, originY, Mode.Azimuth).Where((path, index) => index != hoverIndex).ToList();
        }

        /// <summary>Picks, in the side view, the first box whose outline holds the point (none: -1).</summary>
        public override void Move(PointF point)
        {
            List<GraphicsPath> boxes = GetOutlines(Settings.X, Settings.Y, false);
            hoverIndex = boxes.FindIndex(path => path.GetBounds().Contains(point));
        }

        /// <summary>The coverage arc of the box type (its angle in degrees, within (0, 360]).</summary>
        public override List<GraphicsPath> GetSegments(double radius)
        {
            double angle = Context.Shape.ArcAngle;
            if (angle > 0.0 && angle <= 360.0)
            {
                return CreateArcPaths(angle * Math.PI / 180.0, radius);
            }

            return new List<GraphicsPath>();
        }

        /// <summary>
        /// The other sources export their filter results here through the file and message
        /// dialogs their builders hand them; a sub-array is made without them (the instantiator
        /// passes none), so it has no such export. Nothing in the program calls it.
        /// </summary>
        public override void Select(ChainConfig config)
        {
        }

        public override IEnumerable<IPosition> GetItems()
        {
            return SystemGeometry.GetSpeakerPoints(this);
        }

        public override void Reset()
        {
        }

        public override void Dispose()
        {
            if (palette != null)
            {
                palette.PropertyChanged -= OnPaletteChanged;
            }

            base.Dispose();
        }

        /// <summary>A box of the definition's type at the position, aimed as the source is.</summary>
        private static ArrayElement PlaceBox(ArrayElement box, Point3D position)
        {
            ArrayElement placed = box.Snapshot();
            placed.Id = Guid.NewGuid();
            placed.Shift(new Vector32(position.X, position.Y, position.Z), 0.0);
            return placed;
        }

        /// <summary>
        /// The outline of each box, placed at the origin plus its position turned by the horizontal
        /// angle, and projected onto the vertical plane through (originX, originY) along the
        /// direction: one path a box, in the order of the positions.
        /// </summary>
        private List<GraphicsPath> ProjectBoxes(double originX, double originY, Angle2 direction)
        {
            double cos = Mode.Azimuth.Cos;
            double sin = Mode.Azimuth.Sin;
            return definition.Layout.Boxes
                .SelectMany(box => ContourExtractor.ProjectSegmentsToPaths(box.Shape.Segments,
                    new Vector32(Settings.X + box.Offset.X * cos - box.Offset.Y * sin, Settings.Y + box.Offset.X * sin + box.Offset.Y * cos, Settings.Z + box.Offset.Z),
                    Mode.Azimuth.Radians, Mode.Elevation.Radians, Mode.Roll.Radians, originX, originY, direction))
                .ToList();
        }

        /// <summary>
        /// Hands the engine where the source is and how it is aimed, in the engine's frame (y, −x, z)
        /// as the other sources do.
        /// </summary>
        private void PushPlacement()
        {
            ReadWriteLock.EnterWriteLock();
            try
            {
                definition.State.Apply(new List<FilterPatch>
                {
                    definition.Patches.CreatePositionPatch(new IEdgeRef(Settings.Y, -Settings.X, Settings.Z)),
                    definition.Patches.CreateOrientationPatch(new Orientation(Mode.Azimuth.Value, Mode.Elevation.Value, Mode.Roll.Value)),
                });
            }
            finally
            {
                ReadWriteLock.ExitWriteLock();
            }
        }

        private void WatchPalette()
        {
            if (palette != null)
            {
                palette.PropertyChanged -= OnPaletteChanged;
            }

            palette = Filter.Palette;
            palette.PropertyChanged += OnPaletteChanged;
        }

        /// <summary>A new delay of the output filter is told as VirtualEQDelay.</summary>
        private void OnPaletteChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "GlobalDelay")
            {
                RaisePropertyChanged("VirtualEQDelay");
            }
        }
    }
}
