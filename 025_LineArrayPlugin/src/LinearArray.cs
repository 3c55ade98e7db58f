/*
 * Represents a line array of cabinets as a source in a tool workspace. It keeps a rigging model
 * (Selection) of cabinet elements, draws it as System.Drawing paths for side views and picking,
 * and writes its state into the definition's path state. A change flows through Update, then
 * ApplyAiming, then Finish. Finish rebuilds the SourceGroup under syncRoot, and PushDefinition
 * serializes it to UTF-8 bytes and applies data, position, orientation and object patches under
 * the write lock. Assign and Unassign read and write the same state through a SourceTarget: the
 * rigging goes under "prefix.Rigging" and the rest under the prefix.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Text;
using BRASATRA.Focus.Model;
using Matrix = System.Drawing.Drawing2D.Matrix;
using PointF = System.Drawing.PointF;

namespace LineArrayPlugin
{
    // A source group's data is its GroupStream.
    using Stream = GroupStream;

    internal class LinearArray : SourceBase, IToolWorkspace, IWorkspaceItem, IDisposable, IShapeModel, IShapeHost, IKeyedCollection, IPayloadHolder
    {
        /// <summary>
        /// Holds the picked cabinet. Move adds to it or clears it, GetRegions leaves that cabinet
        /// out, GetPaths(double, double) draws only that cabinet, and Clone passes the same
        /// collection to the copy.
        /// </summary>
        readonly IObjectCollection pickedItems;
        readonly ICreator riggingCreator;
        readonly LinearrayDefinition definition;
        readonly CredentialTile tile;
        readonly IRequest request;
        readonly IGenericBuilder<IToolWorkspace, CredentialTile, IRequest> builder;
        readonly IClock clock;
        readonly ITimer timer;
        readonly IValueHolderFactory valueHolderFactory;
        readonly IBatchWriter batchWriter;
        readonly IOptionsProvider optionsProvider;

        /// <summary>
        /// The rigging model that Selection reads and replaces. Assign recreates it through
        /// riggingCreator when Selection is null.
        /// </summary>
        IChannelModel rigging;
        /// <summary>
        /// Built over rigging.Options. Assign disposes it and builds a new one after the rigging is
        /// reloaded.
        /// </summary>
        SoundSourceSynchronizer synchronizer;

        /// <summary>
        /// The most recent group from BuildSourceGroup. Finish replaces it and PushDefinition reads
        /// it, both under syncRoot.
        /// </summary>
        SourceGroup sourceGroup;
        /// <summary>
        /// Created lazily by Brush and then changed in place on each read, so every caller of Brush
        /// holds the same instance.
        /// </summary>
        Angle2 tiltOffset;

        private readonly object syncRoot = new object();

        /// <summary>
        /// Passed to the settings subscription in the constructor so that the handler is tied to
        /// this scope.
        /// </summary>
        private readonly SubscriptionScope subscriptions = new SubscriptionScope();

        #region コンストラクター

        /// <summary>
        /// Only the field initializers run here, so every injected field and the rigging keep their
        /// default values.
        /// </summary>
        internal LinearArray()
        {
        } // #LinearArray

        /// <summary>
        /// 新しいラインアレイのオブジェクトを生成します。
        /// </summary>
        public LinearArray(CredentialTile tile, IRequest request, IPlacement placement, IVector bounds, IVector range, ChainConfig chainConfig, IObjectCollection pickedItems, ICreator riggingCreator,
            IExecutionFactory executionFactory, IGenericBuilder<IToolWorkspace, CredentialTile, IRequest> builder, IClock clock, ITimer timer, IValueHolderFactory valueHolderFactory, IBatchWriter batchWriter, IOptionsProvider optionsProvider) :
            base((ISystemInfo) tile, chainConfig, executionFactory)
        {
            syncRoot = new object();
            subscriptions = new SubscriptionScope();

            this.clock = clock;
            this.timer = timer;
            this.valueHolderFactory = valueHolderFactory;
            this.batchWriter = batchWriter;
            this.optionsProvider = optionsProvider;

            this.builder = builder;

            this.tile = tile;
            this.request = request;

            this.pickedItems = pickedItems;
            this.riggingCreator = riggingCreator;

            GeometryHelper = placement;
            Bounds = bounds;
            Range = range;

            // The same definition object also serves as Appearance and as Layer, Swatch and
            // Timer's source.
            definition = this.request.CreateDefinition();
            Appearance = definition;

            // The rigging must exist before Load, because Load writes the preset into Selection.
            rigging = this.riggingCreator.Create(this.tile, this);

            // A non-empty DefaultName is loaded as a preset. This runs before Network, the filter,
            // the solver and the convolvers are set up below.
            if (this.tile.DefaultName != "")
            {
                this.Load(this.tile.DefaultName);
            }

            Network = new SoundSourceProcessor(definition);
            // The filter is ensured before RebuildSolver and the Monitor, because Monitor takes
            // Filter and Solver.Kernel and Adapter also takes Filter.
            EnsureFilter(GeometryHelper.StartOffset);
            RebuildSolver();
            Monitor = new StereoConvolver(Filter, Range, Solver.Kernel, this);
            Adapter = new Convolver(ParentContext, Filter);

            // Builds an initial source group, so sourceGroup is set before any later
            // PushDefinition reads it.
            sourceGroup = this.BuildSourceGroup();

            Monitor.Session.StateChanged += this.OnMonitorStateChanged;

            MainWindow.AppSettings.PropertyChangedEvents.Subscribe(this.OnSettingsPropertyChanged, subscriptions);

            // Created last, from Filter, Host and the options of the rigging built above.
            synchronizer = new SoundSourceSynchronizer(Filter, Host, rigging.Options, this.valueHolderFactory);
        } // #LinearArray

        #endregion

        #region プロパティ

        /// <summary>
        /// Returns a new list on each read: the base segments, then every tool element that reports
        /// it belongs to this array.
        /// </summary>
        public override List<IProjectElement> Segments
        {
            get
            {
                List<IProjectElement> a = new List<IProjectElement>(base.Segments);
                a.AddRange(this.Tool.Elements.Where(this.IsChildOf));
                return a;
            }
        } // #Segments

        public override ArrayElement Context
        {
            get { return definition.GetElement(0); }
        } // #Context


        public LinearrayDefinition Layer
        {
            get { return definition; }
        } // #Layer


        /// <summary>
        /// True when there is no rigging, when the rigging has no shape, or when that shape is
        /// valid.
        /// </summary>
        public bool IsBusy => rigging == null || rigging.Shape == null || rigging.Shape.IsValid;

        public virtual IChannelModel Selection
        {
            get { return rigging; }
            set { rigging = value; }
        } // #Selection


        public override ISystemInfo Info
        {
            get { return base.Info; }
            // A CredentialTile value is also handed to the rigging as its Configuration when a
            // rigging exists. Other ISystemInfo values are only stored by the base.
            set
            {
                base.Info = value;
                if (value is CredentialTile a && Selection != null)
                {
                    Selection.Configuration = a;
                }
            }
        } // #Info


        /// <summary>
        /// Null whenever Info is not a CredentialTile. Viewport below uses the same cast.
        /// </summary>
        public virtual CredentialTile Tool
        {
            get { return Info as CredentialTile; }
        } // #Tool


        public IPresetCatalog Viewport
        {
            get { return Info as CredentialTile; }
        } // #Viewport


        public override double Depth
        {
            get { return rigging.Volume; }
        } // #Depth


        /// <summary>
        /// Joins all non-hidden outlines, taken at the array's own X and Y, into one path and
        /// returns the top edge of its bounding rectangle.
        /// </summary>
        public override double Progress
        {
            get
            {
                List<GraphicsPath> a = GetOutlines(Settings.X, Settings.Y, false);
                GraphicsPath b = new GraphicsPath();

                foreach (GraphicsPath i in a)
                {
                    b.AddPath(i, false);
                }

                RectangleF bounds = b.GetBounds();

                return bounds.Top;
            }
        } // #Progress


        /// <summary>
        /// Has one entry per cabinet in the definition model, in cabinet order. An entry is true
        /// when that cabinet has at least one filter entry.
        /// </summary>
        public List<bool> Flags
        {
            get
            {
                List<bool> results = new List<bool>();
                for (int i = 0; i < definition.Model.Cabinets.Count; ++i)
                {
                    results.Add(this.definition.Model.Cabinets.Items[i].Filters.Entries.Count > 0);
                }

                return results;
            }
        }

        /// <summary>
        /// At High quality the tilt is the elevation value minus the rigging volume, so elevation 5
        /// and volume 2 give 3. Any other quality gives 0 degrees.
        /// </summary>
        public Angle2 Brush
        {
            get
            {
                if (tiltOffset == null)
                {
                    tiltOffset = new Angle2();
                }

                if (Selection.Quality == Quality2.High)
                {
                    tiltOffset.Value = Mode.Elevation.Value - Selection.GetVolume();
                }
                else
                {
                    tiltOffset.Degrees = 0d;
                }

                return tiltOffset;
            }
        }

        public override bool IsReady => rigging.Shape.IsValid;

        public override IFlowGroup Owner3 => Network;

        public override IDocumentSession Surface => Filter;

        public LinearrayDefinition Swatch => definition;

        public virtual IRequest Theme => request;

        #endregion


        #region メソッド

        /// <summary>
        /// Begin2 and End2 bracket a batch of solver updates. Both do nothing while no solver
        /// exists.
        /// </summary>
        public override void Begin2()
        {
            if (Solver != null)
                Solver.BeginUpdate();
        } // #Begin2


        public override void End2()
        {
            if (Solver != null)
                Solver.EndUpdate();
        } // #End2


        /// <summary>
        /// Copies a named preset from the tile's catalog into the rigging: profile, element count,
        /// then each element's section, weight, variant and tags. It returns without changes when
        /// Info is not a tile or the name is not found, and otherwise ends with a full GUI-stage
        /// Update.
        /// </summary>
        public virtual void Load(string entryName)
        {
            CredentialTile aa = Info as CredentialTile;
            if (aa == null)
            {
                return;
            }

            StringPair b = aa.Payload.Catalog.Presets.Find(entryName);
            if (b == null) { return; }

            Selection.Shape = aa.Profiles[b.Content.ReadProfile()];

            Selection.Channel = b.Content.Elements.Count;
            for (int i = 0; i < b.Content.Elements.Count; ++i)
            {
                StreamEntry c = b.Content.Elements[i];
                Selection.SetShape(i, aa.Sections[c.GetFolderKey()]);

                ArrayElement d = Selection.Items[i];
                d.Weight = c.Weight;
                Selection.Markers[i].Select(c.Variant);

                // The number of tags read for an element is the number of bindings in the action
                // group named by its variant, looked up under the element's folder key.
                int j = ((NamedItemList<ActionGroup>) ((NamedItemList<EaseEntry>) aa.Payload.Catalog.Entries).Find(d.Shape.FolderKey).Groups).Find(c.Variant).Bindings.Count;
                List<string> g = new List<string>();
                for (int k = 0; k < j; ++k)
                {
                    g.Add(c.GetTag(k));
                }

                d.Tags = g;
                d.Title = c.Variant;
            }

            Update(this, ChangeFlags.AllChanges, ProjectChangedStage.FromGUI);
        }


        /// <summary>
        /// Builds a new workspace from an acoustic model read from the tool's bytes, with the same
        /// geometry, bounds, range, context and pick collection. Settings and mode are cloned, and
        /// label and grid are copied. Network state travels through a temporary ProjectDocument
        /// under prefix "C": this array writes it and the copy reads it. The copy is then shown and
        /// finished.
        /// </summary>
        public override object Clone()
        {
            var g = SystemDefinitionRepository.GetAcousticModel(this.Tool.Data.Bytes);
            IToolWorkspace h = builder.Build(Tool, new ImplementationCreator().CreateSource(g), GeometryHelper, Bounds, Range, ParentContext, pickedItems);
            // The copy's rigging is the one this rigging finds for the new workspace.
            h.Selection = Selection.FindItem(h);

            h.Settings = Settings.Clone();

            h.Mode = Mode.Clone();

            h.Label = Label;
            Grid.CopyTo(h.Grid);
            ProjectDocument i = new ProjectDocument();
            this.SaveNetworkState(i, "C");
            h.Rename(i, "C");
            h.Show();
            h.Finish();

            return h;
        } // #Clone


        /// <summary>
        /// Matches only a tool workspace whose tool data compares equal to this one's. On a match,
        /// a batch is written from the other workspace's view into a writer for this array before
        /// it returns true.
        /// </summary>
        public override bool Contains(IWorkspaceItem item)
        {
            if (item is IToolWorkspace copy)
            {
                if (copy.Tool.Data.CompareTo(this.Tool.Data) == 0)
                {
                    this.batchWriter.WriteBatch(new FilterProjectView(copy), new [] { new FilterProjectWriter(this) }, this.optionsProvider.GetOptions(), true);
                    return true;
                }
            }

            return false;
        } // #Contains

        /// <summary>
        /// Order matters here. The base state loads first, a rigging is created if none exists, and
        /// then the rigging loads. LoadRigging also runs Finish. Only after that is the
        /// synchronizer rebuilt over the new options, and then a full update is raised with no
        /// sender.
        /// </summary>
        public override void Assign(SourceTarget target, string prefix)
        {
            LoadBase(target, prefix);

            if (Selection == null)
            {
                rigging = riggingCreator.Create(tile, this);
            }

            LoadRigging(target, prefix);

            synchronizer.Dispose();

            synchronizer = new SoundSourceSynchronizer(Surface, Host, rigging.Options, valueHolderFactory);

            Update(null, ChangeFlags.AllChanges, ProjectChangedStage.FromGUI);
        }


        /// <summary>
        /// Writes the keys that Assign reads back: the base state, the type tag, the rigging under
        /// "prefix.Rigging" and the network state under the prefix.
        /// </summary>
        public override void Unassign(SourceTarget target, string prefix)
        {
            base.Unassign(target, prefix);
            target.SetValue($"{prefix}.Type", "Linearray");

            Selection.Relabel(target, $"{prefix}.Rigging");
            SaveNetworkState(target, prefix);
        }


        public override object Clone2()
        {
            return null;
        }

        #endregion


        #region パブリックメソッド

        /// <summary>
        /// A cache hit needs cached paths plus originX, originY and the orientation's degrees each
        /// within double.Epsilon of ArcAngle, ArcRadius and OrientationSnapshot. On a miss, the
        /// base paths are rebuilt and one combined path is added as the last entry. That path holds
        /// the rigging contour and every element's segments. The cached list itself is returned.
        /// </summary>
        public override List<GraphicsPath> BuildPaths(double originX, double originY, Angle2 orientation)
        {
            if (CachedPaths != null && !(Math.Abs(ArcAngle - originX) > double.Epsilon) &&
                !(Math.Abs(ArcRadius - originY) > double.Epsilon) && !(Math.Abs(OrientationSnapshot.Degrees - orientation.Degrees) > double.Epsilon))
            {
                return CachedPaths;
            }

            CachedPaths = base.BuildPaths(originX, originY, orientation);
            GraphicsPath c = new GraphicsPath();

            foreach (GraphicsPath a in ContourExtractor.ProjectRelativeSegments(rigging.Shape.Contour, Settings, Mode.Azimuth, Mode.Elevation, originX, originY, orientation))
            {
                c.AddPath(a, false);
            }

            for (int i = 0; i < rigging.Channel; ++i)
            {
                foreach (GraphicsPath b in ContourExtractor.ProjectSegmentsToPaths(rigging.Items[i].Shape.Segments, Settings,
                             Mode.Azimuth.Value, Mode.Elevation.Value, Mode.Roll.Value, originX, originY, orientation))
                {
                    c.AddPath(b, false);
                }
            }

            CachedPaths.Add(c);

            return CachedPaths;
        }


        public override GraphicsPath GetPath()
        {
            GraphicsPath a = new GraphicsPath();

            // Only a locked Info gets a shape: a unit square centred on the origin. Matrix calls
            // prepend by default, so points are rotated by azimuth first and then moved to the
            // array's X and Y.
            if (Info.IsLocked)
            {
                a.AddRectangle(new RectangleF(-0.5f, -0.5f, 1f, 1f));

                Matrix b = new Matrix();

                b.Translate((float) Settings.X, (float) Settings.Y);
                b.Rotate((float) Mode.Azimuth.Degrees);

                a.Transform(b);
            }

            return a;
        }


        /// <summary>
        /// Clones the rigging outlines and each element's placed contour, then maps them into the
        /// side view. The horizontal offset projects (X − originX, Y − originY) onto the azimuth
        /// direction. With X=3, Y=4, origin 0,0 and azimuth 0, tx is 3; at azimuth 90 it is 4. Z is
        /// the vertical offset, and rotation by elevation is applied before the translation.
        /// </summary>
        public override List<GraphicsPath> GetOutlines(double originX, double originY, bool includeHidden)
        {
            List<GraphicsPath> a = base.GetOutlines(originX, originY, includeHidden);
            IEnumerable<GraphicsPath> b = rigging.Shape.Outlines;
            a.AddRange(b.Select(cl => (GraphicsPath) cl.Clone()));

            for (int i = 0; i < rigging.Channel; i++)
            {
                ArrayElement c = rigging.Items[i];
                List<GraphicsPath> d = ContourExtractor.PlaceContourPaths(c.Shape.Contour, c.Offset.Clone(), c.Origin.Elevation);
                a.AddRange(d.Select(cl => cl.Clone() as GraphicsPath));
            }

            Matrix d1 = new Matrix();
            var tx = (float)(
                (Settings.X - originX) * Mode.Azimuth.Cos
                + (Settings.Y - originY) * Mode.Azimuth.Sin);

            d1.Translate(tx, (float) Settings.Z);
            d1.Rotate((float) Mode.Elevation.Degrees);

            foreach (GraphicsPath a2 in a)
            {
                a2.Transform(d1);
            }

            return a;
        }


        /// <summary>
        /// Uses the same side-view transform as GetOutlines but leaves out the cabinet whose model
        /// item is the picked value, compared by reference. Cabinet i in the model must exist for
        /// every rigging channel i.
        /// </summary>
        public override List<GraphicsPath> GetRegions(double originX, double originY)
        {
            List<GraphicsPath> results = rigging.Shape.Outlines.Select(cl => (GraphicsPath) cl.Clone()).ToList();

            for (int i = 0; i < rigging.Channel; i++)
            {
                if (this.Layer.Model.Cabinets.Items[i] != pickedItems.Value)
                {
                    ArrayElement a = this.rigging.Items[i];
                    List<GraphicsPath> b = ContourExtractor.PlaceContourPaths(a.Shape.Contour, a.Offset.Clone(), a.Origin.Elevation);
                    results.AddRange(b.Select(cl => cl.Clone() as GraphicsPath));
                }
            }

            Matrix c = new Matrix();
            var tx = (float)((this.Settings.X - originX) * this.Mode.Azimuth.Cos + (this.Settings.Y - originY) * this.Mode.Azimuth.Sin);
            c.Translate(tx, (float) this.Settings.Z);
            c.Rotate((float) this.Mode.Elevation.Degrees);

            foreach (GraphicsPath a1 in results)
            {
                a1.Transform(c);
            }

            return results;
        }


        public override List<GraphicsPath> GetPaths(double originX, double originY)
        {
            List<GraphicsPath> results = new List<GraphicsPath>();

            // Returns -1 when nothing is picked or the pick is not a cabinet of this model, and
            // the list then stays empty.
            int i = this.IndexOfElement(this.Layer.Model.Cabinets.Items, this.pickedItems.Value);

            if (i >= 0 && i < rigging.Items.Count)
            {
                ArrayElement a = rigging.Items[i];
                List<GraphicsPath> b = ContourExtractor.PlaceContourPaths(a.Shape.Contour, a.Offset.Clone(), a.Origin.Elevation);
                results.AddRange(b.Select(cl => cl.Clone() as GraphicsPath));
            }

            Matrix c = new Matrix();
            var tx = (float)((this.Settings.X - originX) * this.Mode.Azimuth.Cos + (this.Settings.Y - originY) * this.Mode.Azimuth.Sin);
            c.Translate(tx, (float) this.Settings.Z);
            c.Rotate((float) this.Mode.Elevation.Degrees);

            foreach (GraphicsPath a1 in results)
            {
                a1.Transform(c);
            }

            return results;
        }



        /// <summary>
        /// Draws only the last element. It is moved vertically by Z and rotated by elevation but
        /// has no horizontal offset, which is the frame Move inverts.
        /// </summary>
        public List<GraphicsPath> GetPaths()
        {
            List<GraphicsPath> a = new List<GraphicsPath>();

            if (rigging.Channel <= 0)
            {
                return a;
            }

            ArrayElement b = rigging.Items[rigging.Channel - 1];

            foreach (GraphicsPath i in ContourExtractor.PlaceContourPaths(b.Shape.Contour, b.Offset.Clone(), b.Origin.Elevation))
            {
                a.Add((GraphicsPath) i.Clone());
            }

            Matrix d = new Matrix();
            d.Translate(0, (float) Settings.Z);
            d.Rotate((float) Mode.Elevation.Degrees);

            foreach (GraphicsPath j in a)
            {
                j.Transform(d);
            }

            return a;
        }

        public override void Update(object sender, ChangeFlags changes, ProjectChangedStage stage)
        {
            // Aiming runs first, so Finish rebuilds and pushes the source group with the aimed
            // elevation. The flags from aiming are then merged into the base update.
            ChangeFlags g = ApplyAiming();
            Finish();

            base.Update(sender, changes | g, stage);
        }


        /// <summary>
        /// The group is rebuilt under syncRoot. PushDefinition runs outside that lock and takes it
        /// again only while it serializes the group.
        /// </summary>
        public void Finish()
        {
            lock (syncRoot)
            {
                sourceGroup = BuildSourceGroup();
            }

            PushDefinition();
        }


        public override void Show()
        {
            // The rigging is flushed before the base shows the array.
            Selection.Flush();

            base.Show();
        }


        /// <summary>
        /// Undoes the transform of GetPaths(): the point is moved back by Z, then rotated back by
        /// elevation. It then tests each element's placed contour in order. The first element
        /// containing the point, with a matching model cabinet, is added to the picks; if none
        /// matches, the picks are cleared.
        /// </summary>
        public override void Move(PointF point)
        {
            Matrix ce = new Matrix();

            ce.Rotate(-(float) Mode.Elevation.Degrees);
            ce.Translate(0, -(float) Settings.Z);

            PointF[] b = { point };

            ce.TransformPoints(b);

            PointF pickPoint = b[0];

            int u = 0;
            while (u < rigging.Items.Count)
            {
                ArrayElement c = rigging.Items[u];
                if (ContourExtractor.PlaceContourPaths(c.Shape.Contour, c.Offset.Clone(), c.Origin.Elevation)
                    .Where(cj => GeometryMath.IsInside(pickPoint, cj.PathPoints))
                    .Any(j => u < this.Layer.Model.Cabinets.Items.Count))
                {
                    pickedItems.Add(Layer.Model.Cabinets.Items[u]);
                    return;
                }

                u++;
            }

            pickedItems.Clear();
        }


        public bool Validate()
        {
            return Selection.IsReady();
        }


        /// <summary>
        /// Uses only the first element's splay angle, so the rigging needs at least one item. A
        /// zero, negative or NaN angle gives no arcs, and a positive one is multiplied by π/180 to
        /// turn degrees into radians.
        /// </summary>
        public override List<GraphicsPath> GetSegments(double radius)
        {
            double a = rigging.Items[0].Shape.SplayAngle;

            if (!(a > 0))
            {
                return new List<GraphicsPath>();
            }

            return CreateArcPaths(a * 0.017453292519943295, radius);
        }


        /// <summary>
        /// When count equals gain, count becomes -1 and Medium drops to Low, so Place(Medium, 2, 2)
        /// stores Low, 2 and -1. Any stored value that changes raises the Data flag, and aiming
        /// flags are merged in. Update runs only if some flag is set, and it re-applies aiming.
        /// </summary>
        public void Place(Quality2 quality, int gain, int count)
        {
            ChangeFlags a = ChangeFlags.None;

            if (count == gain)
            {
                count = -1;
                if (quality == Quality2.Medium)
                {
                    quality = Quality2.Low;
                }
            }

            if (quality != Selection.Quality)
            {
                Selection.Quality = quality;
                a = ChangeFlags.Data;
            }

            if (Selection.Gain != gain)
            {
                Selection.Gain = gain;
                a = ChangeFlags.Data;
            }

            if (Selection.Count != count)
            {
                Selection.Count = count;
                a = ChangeFlags.Data;
            }

            a |= ApplyAiming();

            if (a != ChangeFlags.None)
            {
                Update(this, a, ProjectChangedStage.FromGUI);
            }
        }


        /// <summary>
        /// Selects each cabinet's marker by the second item of its revision, so Markers must have
        /// as many entries as there are cabinets.
        /// </summary>
        public override void Refresh()
        {
            int a = definition.Model.Cabinets.Count;

            for (int i = 0; i < a; ++i)
            {
                Selection.Markers[i].Select(definition.Model.Cabinets.Items[i].Revision.Item2);
            }
        }


        public override void Select(ChainConfig chainConfig)
        {
            // Takes the per-element gains from the rigging options, in element order, as input to
            // the spectrum processor used by the export.
            var a = Selection.Options.Elements.Select(cl => cl.Gain).ToList();
            IDocumentSession f = this.Filter;
            OffsetSpectrumProcessor k = new OffsetSpectrumProcessor(a, f, this.definition);
            ArrayResultExporter l = new ArrayResultExporter(chainConfig, f, this.GeometryHelper.Start, this.Label, k, this.clock, this.timer);
            l.Export();
        }


        public override IEnumerable<IPosition> GetItems()
        {
            return SystemGeometry.EnumerateSystemPoints(this);
        }

        #endregion


        #region 実装済プロパティ

        /// <summary>
        /// The same state object to which PushDefinition applies its patches.
        /// </summary>
        public override PathState Timer
        {
            get { return definition.State; }
        } // #Timer

        #endregion


        #region 実装済メソッド


        public override void Reset()
        {
        }

        #endregion


        #region プライベートメソッド

        protected virtual void LoadBase(SourceTarget target, string prefix)
        {
            base.Assign(target, prefix);
        }


        /// <summary>
        /// The rigging is read first and the group rebuilt and pushed, and only then is the array's
        /// own state read under the prefix.
        /// </summary>
        protected virtual void LoadRigging(SourceTarget target, string prefix)
        {
            Selection.Rename(target, $"{prefix}.Rigging");
            Finish();
            this.Rename(target, prefix);
        }


        /// <summary>
        /// Compares by reference, because one side is typed object, and returns the first match or
        /// -1.
        /// </summary>
        private int IndexOfElement(IList<ArrayElement> items, object value)
        {
            for (int i = 0; i < items.Count; ++i)
            {
                if (items[i] == value)
                {
                    return i;
                }
            }

            return -1;
        }


        /// <summary>
        /// Reacts only to GroupCabinetGainsEnabled and copies it to the rigging. If the setting is
        /// on but the rigging still reports disabled afterwards, it is forced on and its Index is
        /// set to the configured group size.
        /// </summary>
        void OnSettingsPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != "GroupCabinetGainsEnabled") { return; }

            Selection.IsEnabled = MainWindow.AppSettings.GroupCabinetGainsEnabled;
            if (!MainWindow.AppSettings.GroupCabinetGainsEnabled || Selection.IsEnabled) { return; }

            Selection.IsEnabled = true;
            Selection.Index = MainWindow.AppSettings.GroupCabinetGainsGroupSize;
        }


        void PushDefinition()
        {
            // Nothing is written while the rigging's IsBusy() returns false.
            if (!Selection.IsBusy())
            {
                return;
            }

            // The exit is in the finally block, so an exception during serialization or patching
            // still releases the write lock.
            ReadWriteLock.EnterWriteLock();

            try
            {
                MemoryStream b = new MemoryStream();

                StreamWriter ax = new StreamWriter(b, Encoding.UTF8);

                lock (syncRoot)
                {
                    SourceGroupWriter.Write(ax, request.FormatName, sourceGroup.Root.Data);
                }

                ax.Flush();

                byte[] c = b.ToArray();
                b.Flush();
                // The four patches are applied together in one call. The position maps (X, Y, Z)
                // to (Y, −X, Z), the same mapping BuildSourceGroup uses, so X=1, Y=2, Z=3 becomes
                // (2, −1, 3).
                List<FilterPatch> replacings = new List<FilterPatch>
                {
                    definition.Model.CreateDataPatch(c),
                    definition.Model.CreatePositionPatch(new IEdgeRef(Settings.Y, -Settings.X, Settings.Z)),
                    definition.Model.CreateOrientationPatch(new Orientation(Mode.Azimuth.Value, Mode.Elevation.Value, Mode.Roll.Value)),
                    // Each box where the rigging places it (offset from the array's origin, splay angle).
                    definition.Model.CreateObjectsPatch(Selection.Items.Select(element => element.Snapshot()))
                };

                definition.State.Apply(replacings);
            }
            finally
            {
                ReadWriteLock.ExitWriteLock();
            }
        }


        /// <summary>
        /// Before each rebuild, matches every element with the catalog entry for its folder key and
        /// the catalog records.
        /// </summary>
        private void SynchronizeParameters(EaseCatalog catalog)
        {
            foreach (ArrayElement i in Selection.Items)
            {
                new ParameterSynchronizer(((NamedItemList<EaseEntry>) catalog.Entries).Find(i.Shape.FolderKey), catalog.Records, i).Synchronize();
            }
        }


        /// <summary>
        /// Serializes the rigging into a new group on the tile's payload. The sequence is the
        /// profile entry found by the shape key, then the element count, then for each element its
        /// folder with that entry's group count, its variant and its tags. The root gets the same
        /// axis mapping as the position patch, azimuth and elevation, and a roll of 0. The group is
        /// then closed and committed.
        /// </summary>
        private SourceGroup BuildSourceGroup()
        {
            CredentialTile a = this.Tool;

            SourceGroup group = new SourceGroup();
            group.Root.Open(a.Payload);

            Stream b = group.Root.Data;
            EaseCatalog c = a.Payload.Catalog;

            SynchronizeParameters(c);

            // Cabinet profile nodes
            b.Write(c, ((NamedItemList<ControlDefinition>) c.Entries).Find(Selection.Shape.Key));

            // Cabinet count
            b.Write(c, Selection.Channel);

            for (int i = 0; i < Selection.Channel; ++i)
            {
                ArrayElement d = Selection.Items[i];
                EaseEntry e = ((NamedItemList<EaseEntry>) c.Entries).Find(d.Shape.FolderKey);
                int f = ((ItemList<EaseFolder>) e.Groups).Count;
                b.Elements[i].SetFolder(d.Shape.FolderKey, f);
                // The marker's selection is the default variant. An element with tags replaces it
                // with its Title below.
                b.Elements[i].Variant = Selection.Markers[i].Selected.Name;

                if (d.Tags.Count > 0)
                {
                    b.Elements[i].Variant = d.Title;
                    for (int j = 0; j < d.Tags.Count; ++j)
                    {
                        ((NamedItemList<ActionGroup>) e.Groups).Find(d.Title).Bindings[j].Split(out var folder, out _);
                        int k = ((NamedItemList<EaseFolder>) e.Groups).IndexOfKey(folder);
                        b.Elements[i].SetTag(k, d.Tags[j]);
                    }
                }

                b.Elements[i].Complete();
            }

            group.Root.Location = new IEdgeRef(Settings.Y, -Settings.X, Settings.Z);
            group.Root.Location.SetOrientation(Mode.Azimuth.Value, Mode.Elevation.Value, 0.0);
            
            group.Root.Close(a.Payload);

            group.Commit();

            return group;
        }


        /// <summary>
        /// Flushes the rigging first. A shape with no aim angles is forced to Draft, so neither
        /// branch runs. Low snaps the elevation to the rigging and reports Group, and High picks
        /// the nearest aim angle and reports Data.
        /// </summary>
        private ChangeFlags ApplyAiming()
        {
            Selection.Flush();

            if (Selection.Shape.AimAngles.Count == 0)
            {
                Selection.Quality = Quality2.Draft;
            }

            if (Selection.Quality == Quality2.Low)
            {
                if (AlignElevation())
                {
                    return ChangeFlags.Group;
                }
            }
            else if (Selection.Quality == Quality2.High)
            {
                if (SelectNearestAimAngle())
                {
                    return ChangeFlags.Data;
                }
            }

            return ChangeFlags.None;
        }


        /// <summary>
        /// A linear scan over aim angles by the distance between each level and the elevation.
        /// Strict &lt; keeps the first index on ties: levels 0, 4, 8 at elevation 5 give distances
        /// 5, 1, 3, so the index is 1. It returns true only if Count or Gain had to change.
        /// </summary>
        bool SelectNearestAimAngle()
        {
            double a = double.MaxValue;
            int rc = -1;
            for (int i = 0; i < Selection.Shape.AimAngles.Count; ++i)
            {
                double b = Math.Abs(Selection.GetLevel(i) - Mode.Elevation.Value);
                if (b < a)
                {
                    a = b;
                    rc = i;
                }
            }

            if (Selection.Count != -1 || Selection.Gain != rc)
            {
                Selection.Count = -1;
                Selection.Gain = rc;
                return true;
            }

            return false;
        }


        /// <summary>
        /// Differences of 1e-5 or less are ignored, so a near-equal elevation is not rewritten and
        /// no Group change is reported.
        /// </summary>
        private bool AlignElevation()
        {
            double a = Selection.GetVolume();
            if (Math.Abs(Mode.Elevation.Value - a) > 1e-5)
            {
                Mode.Elevation.Value = a;
                return true;
            }

            return false;
        }

        /// <summary>
        /// The filter Segments uses to choose tool elements.
        /// </summary>
        private bool IsChildOf(IProjectElement element)
        {
            return element.BelongsTo(this);
        }

        #endregion
    }
}
