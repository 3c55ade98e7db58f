/*
 * Models one loudspeaker box of a line array, plus the processing node that exposes its channels
 * to a simulation network. LoudspeakerBox holds the chosen box type, the input configuration and
 * one filter value per label, and ValidateSelections keeps these consistent with the tile's
 * payload. BuildGroup turns them into a SourceGroup, and PushNetworkState serializes that group
 * and sends it, with the box's position and angles, to definition.qaon as one batch of patches.
 * Setting Text, Insert, Assign and Update each rebuild the group and push again.
 * SoundSourceProcessor wraps the IPathSink made from the same definition, lists its channels
 * through a SoundSourceGroupView and computes per-receiver complex spectra and level minima from
 * it.
 */
using System;


namespace LineArrayPlugin
{

    /// <summary>
    /// A line-array source whose acoustic state is described by the pair boxType/inputConfig and
    /// the filterDefinitions list. Drawing helpers and persistence all read the same payload entry
    /// selected by boxType.
    /// </summary>
    class LoudspeakerBox : SourceBase, IDocumentEditor, IWorkspaceItem, IDisposable, IShapeModel, IShapeHost, IKeyedCollection, IPayloadHolder, IPersistenceTarget
    {

        /// <summary>
        /// Obtained from implementation.lrjp(). Its Model builds the patches, its qaon receives
        /// them, and the processing node is built on it.
        /// </summary>
        private readonly LoudspeakerDefinition definition;
        private readonly GroupImplementation implementation;

        private readonly IObjectCollection selection;

        /// <summary>
        /// Used by Clone to create the new box from this box's tile, geometry, bounds, range and
        /// selection.
        /// </summary>
        private readonly IGenericBuilder<IDocumentEditor, CredentialTileBase, GroupImplementation> builder;

        /// <summary>
        /// Used only when Select hands an exporter its dependencies.
        /// </summary>
        private readonly IClock clock;

        private readonly ITimer timer;

        /// <summary>
        /// Guards the CachedPaths check and refill in BuildPaths, so two callers cannot rebuild the
        /// cache at the same time.
        /// </summary>
        private readonly object pathLock;

        /// <summary>
        /// Per-plugin data collected by SaveData, written by Unassign and reloaded by Assign.
        /// </summary>
        private readonly PersistentDataDictionary pluginData;

        /// <summary>
        /// Key of the payload entry (cccu) that supplies the outline, depth, coverage and the
        /// allowed input configurations.
        /// </summary>
        private string boxType;

        /// <summary>
        /// Name of one of the box type's Groups. ValidateSelections replaces it with the first
        /// group, or "" when there is none, if it matches no group.
        /// </summary>
        private string inputConfig;

        /// <summary>
        /// One value per label of the current configuration. Each value is kept to a name from that
        /// label's record, where a record exists.
        /// </summary>
        private System.Collections.Generic.List<string> filterDefinitions;

        /// <summary>
        /// The last built group. CurrentGroup builds it lazily, and the mutators replace it.
        /// </summary>
        private SourceGroup group;

        /// <summary>
        /// Set by Move. It is 0 while the pointer is over the outline and -1 otherwise, and it
        /// decides whether GetPaths or GetRegions returns outlines.
        /// </summary>
        private int hoverIndex;

        /// <summary>
        /// The order of the steps matters. The fields used by ValidateSelections are initialized
        /// first, and the default box type comes from the first payload entry. Filter is ensured
        /// before Monitor and Adapter use it, and RebuildSolver runs before Solver.lnqn is read.
        /// </summary>
        public LoudspeakerBox(CredentialTileBase tile, GroupImplementation implementation, IPlacement placement, IVector bounds, IVector range, ChainConfig config, IObjectCollection selection, IExecutionFactory factory, IGenericBuilder<IDocumentEditor, CredentialTileBase, GroupImplementation> builder, IClock clock, ITimer timer) : base(tile, config, factory)
        {
            pathLock = new object();
            pluginData = new PersistentDataDictionary();
            inputConfig = "";
            filterDefinitions = new System.Collections.Generic.List<string>();
            hoverIndex = -1;
            this.timer = timer;
            this.clock = clock;

            // The first entry of cccu is the default box type. Assign uses the same default when
            // nothing is stored.
            this.boxType = ((ItemList<EaseEntry>)TileInfo.Payload.phhk.cccu).get_vdhk(0).nrtw;
            // Runs before implementation is assigned. At this point it only sets inputConfig and
            // sizes filterDefinitions, and PushNetworkState is not involved.
            ValidateSelections();

            this.implementation = implementation;
            this.selection = selection;
            this.builder = builder;
            definition = this.implementation.lrjp();
            Appearance = definition;
            GeometryHelper = placement;
            // The processing node shares the definition, cast to IPathSink, so its channels follow
            // this box's acoustic definition.
            Network = new SoundSourceProcessor((IPathSink)definition);
            base.EnsureFilter(base.GeometryHelper.StartOffset);
            base.Bounds = bounds;
            base.Range = range;
            RebuildSolver();
            base.Monitor = new StereoConvolver(Filter, base.Range, Solver.lnqn, this);
            base.Adapter = new Convolver(ParentContext, Filter);
            this.Monitor.Session.tqoe += OnMonitorStateChanged;
        }

        public SimpleCredentialTile TileInfo
        {
            get
            {
                // An `as` cast. It yields null when Info is not a SimpleCredentialTile, and every
                // payload lookup below then fails.
                return this.Info as SimpleCredentialTile;
            }
        }

        public IEdgeRef BoxAngle
        {
            get
            {
                // Reads the current box type's payload entry, so the value changes whenever
                // BoxType is reassigned.
                return ((NamedItemList<EaseEntry>)TileInfo.Payload.phhk.cccu).uskh(this.boxType).Coverage;
            }
        }

        /// <summary>
        /// Builds and pushes the group on first use only. Later reads return the cached instance
        /// until a mutator replaces it.
        /// </summary>
        private SourceGroup CurrentGroup
        {
            get
            {
                if (group == null)
                {
                    group = BuildGroup();
                    PushNetworkState();
                }

                return group;
            }
        }

        public string BoxType
        {
            get
            {
                return boxType;
            }
            // Only stores the key. The group and the selections are refreshed by the next
            // BuildGroup, which validates against the new type.
            set
            {
                boxType = value;
            }
        }

        public string ModelKey => BoxType;

        public string Text
        {
            get
            {
                return inputConfig;
            }
            // Storing a new configuration rebuilds at once. Inside BuildGroup, ValidateSelections
            // may replace the value just set if the box type has no group of that name, and it
            // resizes Lines to the new label count.
            set
            {
                inputConfig = value;
                group = BuildGroup();
                PushNetworkState();
            }
        }

        public System.Collections.Generic.List<string> Lines
        {
            get
            {
                // The setter accepts null, so the getter recreates an empty list rather than
                // returning null.
                if (filterDefinitions == null)
                    filterDefinitions = new System.Collections.Generic.List<string>();
                return filterDefinitions;
            }
            // Assigning a list does not rebuild the group. Callers such as Contains follow it with
            // Update.
            set
            {
                filterDefinitions = value;
            }
        }

        /// <summary>
        /// The top of the combined bounds of the side-view outlines at the box's own X and Y, as
        /// for the other sources.
        /// </summary>
        public override double Progress
        {
            get
            {
                // Uses the same outline geometry as drawing. The bounds' Top is returned after all
                // contours are merged into one path.
                var outlines = GetOutlines(Settings.X, Settings.Y, false);
                var path = new System.Drawing.Drawing2D.GraphicsPath();
                foreach (var outline in outlines)
                {
                    path.AddPath(outline, false);
                }
                return path.GetBounds().Top;
            }
        }

        public override double Depth
        {
            get
            {
                // Taken from the current box type's payload entry.
                return ((NamedItemList<EaseEntry>)TileInfo.Payload.phhk.cccu).uskh(this.boxType).Depth;
            }
        }

        public override bool IsOpen
        {
            get
            {
                return true;
            }
        }

        public override ArrayElement Context
        {
            get
            {
                // The first element of the definition.
                return this.definition.xfib(0);
            }
        }

        public override bool IsReady
        {
            get
            {
                return false;
            }
        }

        public override IFlowGroup Owner3
        {
            get
            {
                return Network;
            }
        }

        public override IDocumentSession Surface
        {
            get
            {
                return Filter;
            }
        }

        /// <summary>
        /// Replaces the value at an existing position rather than growing the list, so index must
        /// be below Lines.Count or List throws. The group is rebuilt and pushed before the base is
        /// told of the Text change.
        /// </summary>
        public void Insert(int index, string filterDefinition)
        {
            filterDefinitions[index] = filterDefinition;
            group = BuildGroup();
            PushNetworkState();
            base.Update(null, ChangeFlags.Text, BRASATRA.Focus.Model.ProjectChangedStage.Drag);
        }

        public override void Assign(SourceTarget store, string prefix)
        {
            base.Assign(store, prefix);
            // The value read back when the store has no box type key.
            var defaultBoxType = ((ItemList<EaseEntry>)TileInfo.Payload.phhk.cccu).get_vdhk(0).nrtw;
            // Keys have the form prefix + ".BoxTypeKey", matching what Unassign writes with
            // string.Format.
            boxType = store.miuk(prefix + "." + "BoxTypeKey", defaultBoxType);
            inputConfig = store.miuk(prefix + "." + "InputConfigKey", "");
            // ValidateSelections first fits the list to the restored input configuration, so one
            // filter key is read per label, and then checks the restored values.
            ValidateSelections();
            for (int i = 0; i < this.Lines.Count; i++)
                this.filterDefinitions[i] = store.miuk((prefix + "." + "FilterDefKey" + "_" + i), "");
            ValidateSelections();
            group = BuildGroup();
            PushNetworkState();
            // Network state is restored only after the group has been rebuilt from the restored
            // selections.
            base.Rename(store, prefix);
            pluginData.LoadPersistentData(store, prefix, base.Label);
        }

        /// <summary>
        /// The inverse of Assign. The same key names are written, plus a "Type" marker of
        /// "Loudspeaker".
        /// </summary>
        public override void Unassign(SourceTarget store, string prefix)
        {
            base.Unassign(store, prefix);
            store.miuz(string.Format("{0}.{1}", prefix, "BoxTypeKey"), this.BoxType);
            store.miuz(string.Format("{0}.{1}", prefix, "InputConfigKey"), this.Text);
            for (int i = 0; i < this.Lines.Count; i++)
                store.miuz(string.Concat(prefix, ".", "FilterDefKey", "_", i), this.Lines[i]);

            store.miuz(prefix + "." + "Type", "Loudspeaker");
            SaveNetworkState(store, prefix);

            foreach (var entry in pluginData)
            {
                // A null entry stops saving with an exception. The entries enumerated before it
                // have already been written to the store.
                if (entry.Value.Data == null)
                {
                    throw new ArgumentNullException(string.Concat("Plugin ", entry.Key, " provides invalid data (null.)"));
                }

                store.miuz(string.Concat(prefix, ".PluginPersistentData.", entry.Key), entry.Value.Data);
            }
        }

        public override void Update(object sender, ChangeFlags flags, BRASATRA.Focus.Model.ProjectChangedStage stage)
        {
            // Every update, whatever its flags, rebuilds and pushes the network state before the
            // base handles it.
            group = BuildGroup();
            this.PushNetworkState();
            base.Update(sender, flags, stage);
        }

        public override object Clone()
        {
            // The copy gets its own acoustic model, built from the tile's Data bytes, so it shares
            // no group implementation with this box.
            var model = SystemDefinitionRepository.GetAcousticModel(this.TileInfo.Data.Bytes);

            var copy = builder.Build(this.TileInfo, new ImplementationCreator().CreateGroup(model), GeometryHelper, Bounds, Range, ParentContext, selection);
            copy.Settings = Settings.qkau();
            copy.Mode = Mode.qrxt();
            copy.Label = base.Label;
            Grid.ycmf(copy.Grid);
            // BoxType is set before Text, because the Text setter rebuilds the group and validates
            // the configuration against the copy's box type.
            copy.BoxType = this.BoxType;
            copy.Text = this.Text;
            // The copy receives its own list with the same entries, so later edits stay separate.
            copy.Lines = new System.Collections.Generic.List<string>(filterDefinitions);
            // Network state is passed through a temporary document under the prefix "C".
            // SaveNetworkState writes this box's state, and the copy's Rename reads it back.
            var document = new ProjectDocument();
            SaveNetworkState(document, "C");
            copy.Rename(document, "C");
            copy.Show();
            return copy;
        }

        public override bool Contains(IWorkspaceItem item)
        {
            var other = item as LoudspeakerBox;
            // Only boxes of the same system definition (their tiles' Data compare equal) are
            // taken over. Anything else is refused without changes.
            if (other == null)
            {
                return false;
            }

            if (other.TileInfo.Data.CompareTo(this.TileInfo.Data) != 0)
            {
                return false;
            }

            // Taking over another box's state follows the same order as Clone. BoxType is set
            // before Text, then the lines are copied, then the network state is moved through a
            // "C" document.
            base.Contains(item);
            this.Mode.elog.oela = other.Mode.elog.oela;
            this.BoxType = other.BoxType;
            this.Text = other.Text;
            this.Lines = new System.Collections.Generic.List<string>(other.Lines);
            var document = new ProjectDocument();
            other.SaveNetworkState(document, "C");
            this.Rename(document, "C");
            // Needed because assigning Lines does not rebuild. This Update builds the group with
            // the copied lines and pushes it.
            Update(null, ChangeFlags.Lock, BRASATRA.Focus.Model.ProjectChangedStage.None);
            Show();

            return true;
        }

        /// <summary>
        /// Returns an objects representing the state of the sound source at the time of capture, that is with the exact state of location of the Sound Source at this time.
        /// </summary>
        /// <returns>An opaque object that represents a captured state of the Sound Source.</returns>
        public override object Clone2()
        {
            // Builds a fresh group each call rather than returning the cached one, so later edits
            // do not alter the captured object.
            return this.BuildGroup();
        }

        public override System.Collections.Generic.List<System.Drawing.Drawing2D.GraphicsPath> GetOutlines(double originX, double originY, bool selected)
        {
            // The base result is not used. The outlines come only from this box type's mesh.
            base.GetOutlines(originX, originY, selected);
            // Works on ckto() of the outline rather than on the outline itself, because vertices
            // are rewritten below.
            var mesh = ((NamedItemList<EaseEntry>)(this.Info as SimpleCredentialTile).Payload.phhk.cccu).uskh(this.BoxType).Outline.ckto();
            // The first rotation angle is 0. Only the eloh and elog angles tilt the mesh here, and
            // elof is applied through the projection direction below.
            var rotation = AngleCalculator.fmeg(0, this.Mode.eloh.oelb, this.Mode.elog.oelb);

            for (int index = 0; index < mesh.nxaf.vdhk; index++)
            {
                var rotated = rotation.xpcl(new IPosition(mesh.nxaf.get_vdhk(index).get_gtif(0), mesh.nxaf.get_vdhk(index).get_gtif(1), mesh.nxaf.get_vdhk(index).get_gtif(2)));
                // Each vertex is replaced by its rotated position, with an empty name.
                mesh.nxaf.set_vdhk(index, new Vertex("", rotated.X, rotated.Y, rotated.Z));
            }

            var transform = new System.Drawing.Drawing2D.Matrix();
            // Horizontal drawing position is the offset (x − originX, y − originY) projected onto
            // (Cosine, Sine). For example, an offset of (2, 0) with direction (1, 0) gives 2. The
            // vertical position is lghs.
            var offset = (float)((this.Settings.lghq - originX) * this.Mode.elof.Cosine + (this.Settings.lghr - originY) * this.Mode.elof.Sine);
            transform.Translate(offset, (float)(this.Settings.lghs));
            var contours = ContourExtractor.BuildContourPaths(mesh);
            var result = new System.Collections.Generic.List<System.Drawing.Drawing2D.GraphicsPath>();

            foreach (var path in contours)
            {
                // GraphicsPath.Transform changes a path in place, so each contour is cloned first
                // and only the clones are moved.
                var copy = path.Clone() as System.Drawing.Drawing2D.GraphicsPath;
                copy.Transform(transform);
                result.Add(copy);
            }

            return result;
        }

        public override System.Collections.Generic.List<System.Drawing.Drawing2D.GraphicsPath> GetPaths(double originX, double originY)
        {
            // With hoverIndex only ever -1 or 0, this returns outlines exactly when the pointer is
            // over the box. GetRegions returns them in the opposite case.
            if (this.hoverIndex != 0)
            {
                return new System.Collections.Generic.List<System.Drawing.Drawing2D.GraphicsPath>();
            }

            return this.GetOutlines(originX, originY, false);
        }

        public override System.Collections.Generic.List<System.Drawing.Drawing2D.GraphicsPath> GetRegions(double originX, double originY)
        {
            if (this.hoverIndex >= 0)
            {
                return new System.Collections.Generic.List<System.Drawing.Drawing2D.GraphicsPath>();
            }

            return this.GetOutlines(originX, originY, false);
        }

        public override System.Collections.Generic.List<System.Drawing.Drawing2D.GraphicsPath> BuildPaths(double originX, double originY, Angle2 angle)
        {
            lock (this.pathLock)
            {
                // A cache hit needs the same originX, originY and angle.oela as recorded in
                // ArcAngle, ArcRadius and OrientationSnapshot. The same list instance is then
                // returned.
                if (CachedPaths != null && ArcAngle == originX && ArcRadius == originY && OrientationSnapshot.oela == angle.oela)
                {
                    return CachedPaths;
                }

                // The base paths come first, and one merged path with the projected outline
                // segments is appended to them.
                CachedPaths = base.BuildPaths(originX, originY, angle);
                var segments = ContourExtractor.BuildSegments(((NamedItemList<EaseEntry>)(this.Info as SimpleCredentialTile).Payload.phhk.cccu).uskh(this.BoxType).Outline);
                var combined = new System.Drawing.Drawing2D.GraphicsPath();

                foreach (var path in ContourExtractor.ProjectSegmentsToPaths(segments, Settings, this.Mode.elof.oelb, this.Mode.eloh.oelb, this.Mode.elog.oelb, originX, originY, angle))
                {
                    combined.AddPath(path, false);
                }

                CachedPaths.Add(combined);
                return CachedPaths;
            }
        }

        public override System.Drawing.Drawing2D.GraphicsPath GetPath()
        {
            var gathered_path = new System.Drawing.Drawing2D.GraphicsPath();
            // Unless Info is locked, an empty path is returned.
            if (!(this.Info.IsLocked))
                return gathered_path;
            // A 1 × 1 square centred on the origin.
            gathered_path.AddRectangle(new System.Drawing.RectangleF(-0.5f, -0.5f, 1.0f, 1.0f));
            var my_transform = new System.Drawing.Drawing2D.Matrix();
            // Matrix calls prepend by default, so points are rotated first and then translated.
            // The square turns about its centre by elof.oela degrees and lands at (lghq, lghr).
            my_transform.Translate((float)this.Settings.lghq, (float)this.Settings.lghr);
            my_transform.Rotate((float)this.Mode.elof.oela);
            gathered_path.Transform(my_transform);
            return gathered_path;
        }

        public override System.Collections.Generic.List<System.Drawing.Drawing2D.GraphicsPath> GetSegments(double radius)
        {
            // Coverage angle in degrees, taken from the box type's payload entry.
            double angle = ((NamedItemList<EaseEntry>)(this.Info as SimpleCredentialTile).Payload.phhk.cccu).uskh(this.BoxType).CoverageAngle;

            if (angle > 0.0 && angle <= 360.0)
            {
                // Only angles in (0, 360] produce arcs. For example, 90 becomes π/2 ≈ 1.571
                // radians, and 0, negative or larger values give an empty list.
                return this.CreateArcPaths(angle * (System.Math.PI / 180.0), radius);
            }

            return new System.Collections.Generic.List<System.Drawing.Drawing2D.GraphicsPath>();
        }

        public override void Move(System.Drawing.PointF point)
        {
            // Prepend order means the point is first shifted down by lghs and then rotated by
            // -eloh.oela. This maps the pointer into the unrotated outline's frame.
            var fvMatrix = new System.Drawing.Drawing2D.Matrix();
            // inverse transform
            fvMatrix.Rotate((float)-this.Mode.eloh.oela);
            fvMatrix.Translate(0, (float)-this.Settings.lghs);

            var points = new System.Drawing.PointF[] { point };
            fvMatrix.TransformPoints(points);
            point = points[0];

            int fvOld = this.hoverIndex;
            int fvNew = -1;
            var contours = ContourExtractor.BuildContourPaths(((NamedItemList<EaseEntry>)(this.Info as SimpleCredentialTile).Payload.phhk.cccu).uskh(this.BoxType).Outline);

            // Any contour containing the point, according to GeometryMath.wxrc, marks a hit. The
            // index is then set to 0, not to the contour's number.
            for (int i = 0; i < contours.Count; i++)
            {
                if (GeometryMath.wxrc(point, contours[i].PathPoints))
                {
                    fvNew = 0;
                }
            }

            // Only a change of hover state updates hoverIndex. Staying outside (-1 to -1) clears
            // the selection, and staying over the box leaves everything as it is.
            if (fvNew != fvOld)
            {
                hoverIndex = fvNew;
                selection.Add(definition.Model.Element);
            }
            else if (fvNew < 0) {
                hoverIndex = -1;
                selection.Clear();
            }
        }

        public override void Select(ChainConfig config)
        {
            // Export gets the filter, start position, label, a pass-through processor over the
            // definition, and the clock and timer given at construction.
            var visitor = new ArrayResultExporter(config, Filter, GeometryHelper.Start, Label, new PassThroughSpectrumProcessor(definition), clock, timer);
            visitor.Export();
        }


        public override PathState Timer
        {
            get
            {
                // The same object that PushNetworkState sends its patch batches to.
                return this.definition.qaon;
            }
        }


        public override System.Collections.Generic.IEnumerable<IPosition> GetItems()
        {
            return SystemGeometry.GetCompoundPoints(this);
        }


        public override void Reset()
        {
        }


        public bool IsDirty2 { get; private set; }


        /// <summary>
        /// Registers or adds one plugin's data under its id and marks the box dirty. Unassign
        /// writes it under ".PluginPersistentData." plus the id.
        /// </summary>
        public void SaveData(string pluginId, S4.Plugin.Persistence.IPersistentData p)
        {
            pluginData.Add(pluginId, p);
            IsDirty2 = true;
        }

        public DragHandle CreateEditor()
        {
            return null;
        }

        /// <summary>
        /// Does nothing until both implementation and a group exist. The write lock is held across
        /// serialization and the patch call, so the three patches go out as one batch.
        /// </summary>
        private void PushNetworkState()
        {
            if (implementation == null || group == null)
                return;
            ReadWriteLock.EnterWriteLock();
            try
            {
                var fvMemStream = new System.IO.MemoryStream();
                var fvStreamWriter = new System.IO.StreamWriter(fvMemStream, System.Text.Encoding.UTF8);
                // Serializes the root data of the current group, with implementation.xbos, into
                // the UTF-8 writer.
                abnd.gppm(fvStreamWriter, implementation.xbos, group.Root.Data);
                // The writer buffers text, so it must be flushed before ToArray. Otherwise the
                // byte array could miss the end of the output.
                fvStreamWriter.Flush();
                byte[] jsonBytes = fvMemStream.ToArray();
                fvMemStream.Flush();

                var patches = new System.Collections.Generic.List<FilterPatch>();
                patches.Add(definition.Model.wcvo(jsonBytes));
                // Position axes are remapped as (lghr, -lghq, lghs). For example, lghq = 2, lghr =
                // 3, lghs = 1 gives (3, -2, 1). BuildGroup uses the same mapping.
                patches.Add(definition.Model.wolw(new IEdgeRef(this.Settings.lghr, -this.Settings.lghq, this.Settings.lghs)));
                patches.Add(definition.Model.wolx(new lasu((this.Mode.elof.oelb), (this.Mode.eloh.oelb), (this.Mode.elog.oelb))));
                definition.qaon.mvkb(patches);
            }
            finally
            {
                ReadWriteLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Makes inputConfig name an existing group of the current box type and sizes
        /// filterDefinitions to its label count. It then checks each value against its label's
        /// record.
        /// </summary>
        private void ValidateSelections()
        {
            var entry = ((NamedItemList<EaseEntry>)TileInfo.Payload.phhk.cccu).uskh(this.boxType);
            var found = false;

            for (int i = 0; i < ((ItemList<ActionGroup>)(entry.Groups)).vdhk; i++)
            {
                if (this.inputConfig == ((ItemList<ActionGroup>)(entry.Groups)).get_vdhk(i).nrtw)
                {
                    found = true;
                }
            }

            // An unknown configuration falls back to the first group's name, or to "" when the box
            // type has no groups.
            if (!found)
            {
                this.inputConfig = (((ItemList<ActionGroup>)(entry.Groups)).vdhk == 0 ? "" : ((ItemList<ActionGroup>)(entry.Groups)).get_vdhk(0).nrtw);
            }

            var configuration = ((NamedItemList<ActionGroup>)entry.Groups).uskh(this.inputConfig);
            // A configuration that cannot be found has zero labels, so the list is emptied.
            int labelCount = (configuration == null) ? 0 : ((ItemList<ActionBinding>)configuration.dogy).vdhk;

            // Trimming from the end and padding with "" keeps earlier values. For example, with 3
            // labels a list of 5 loses its last two entries, and a list of 1 gains two "" entries.
            while (filterDefinitions.Count > labelCount)
                filterDefinitions.RemoveAt(filterDefinitions.Count - 1);
            while (filterDefinitions.Count < labelCount)
                filterDefinitions.Add("");


            for (int index = 0; index < labelCount; index++)
            {
                var label = ((ItemList<ActionBinding>)configuration.dogy).get_vdhk(index);
                string name;
                string recordKey;
                label.dtjs(out name, out recordKey);
                // The second value from dtjs is the key of the record listing the allowed values
                // for this label.
                var record = TileInfo.Payload.phhk.Records.uskh(recordKey);

                // A label without a record keeps whatever value it holds.
                if (record != null)
                {
                    var valid = false;
                    for (int i = 0; i < ((ItemList<ActionItem>)record.fdcl).vdhk; i++)
                    {
                        if (((ItemList<ActionItem>)record.fdcl).get_vdhk(i).nrtw == filterDefinitions[index])
                        {
                            valid = true;
                        }
                    }

                    if (!valid)
                    {
                        // A value not found among the record's item names is reset to the first
                        // item, or to "" when the record is empty.
                        filterDefinitions[index] = (((ItemList<ActionItem>)(record.fdcl)).vdhk > 0 ? (((ItemList<ActionItem>)(record.fdcl)).get_vdhk(0)).nrtw : "");
                    }
                }
            }
        }

        /// <summary>
        /// The group is rebuilt from scratch on each call. The payload is loaded into the root, the
        /// position and angles are set, the box type and configuration are recorded on the first
        /// element, and one filter value per label is applied before dndc and okuk complete it.
        /// </summary>
        private SourceGroup BuildGroup()
        {
            var result = new SourceGroup();
            result.Root.dndb(TileInfo.Payload);
            result.Root.afyh = new IEdgeRef(this.Settings.lghr, -this.Settings.lghq, this.Settings.lghs);
            result.Root.afyh.vglj(Mode.elof.oelb, Mode.eloh.oelb, Mode.elog.oelb);
            int configurationCount = ((ItemList<abmz>)((NamedItemList<EaseEntry>)TileInfo.Payload.phhk.cccu).uskh(boxType).Groups).vdhk;
            ((ItemList<abnu>)result.Root.Data.Elements).get_vdhk(0).hnvd(boxType, configurationCount);
            // Validation has to come before the selections are read, so inputConfig and the list
            // length match the box type used just above.
            ValidateSelections();
            ((ItemList<abnu>)result.Root.Data.Elements).get_vdhk(0).jqwf = this.inputConfig;
            var entry = ((NamedItemList<EaseEntry>)TileInfo.Payload.phhk.cccu).uskh(this.boxType);
            var configuration = ((NamedItemList<ActionGroup>)entry.Groups).uskh(this.inputConfig);
            int labelCount = configuration == null ? 0 : ((ItemList<ActionBinding>)configuration.dogy).vdhk;

            for (int index = 0; index < labelCount; index++)
            {
                var label = ((ItemList<ActionBinding>)configuration.dogy).get_vdhk(index);
                // A label can name several groups. Each of them receives the label's filter value.
                foreach (var name in label.dtjs())
                {
                    var position = -1;
                    // The search does not stop early, so the last group with a matching name wins.
                    // Position stays -1 when no group matches.
                    for (int j = 0; j < ((ItemList<abmz>)entry.Groups).vdhk; j++)
                    {
                        if ((((ItemList<abmz>)entry.Groups).get_vdhk(j)).nrtw == name)
                        {
                            position = j;
                        }
                    }

                    ((ItemList<abnu>)result.Root.Data.Elements).get_vdhk(0).hnvd(position, this.filterDefinitions[index]);
                }
            }

            result.Root.dndc(TileInfo.Payload);
            result.okuk();
            return result;
        }

    }

}

namespace LineArrayPlugin
{

    /// <summary>
    /// A processing node with inputs but no outputs. Its channels come from a SoundSourceGroupView
    /// over the sink, and its spectrum methods query the sink by each channel's row and column in
    /// that view.
    /// </summary>
    internal class SoundSourceProcessor : IFlowGroup, SimulationSource, IPersistable, global::IKeyed, IContainer2, IMatrixContainer
    {


        /// <summary>
        /// Used by the persistence factory. It leaves sources, data and view unset until Attach
        /// runs, through Bind or the public constructor.
        /// </summary>
        private SoundSourceProcessor() { }

        public SoundSourceProcessor(IPathSink sink)
        {
            sources = new System.Collections.Generic.List<SurfaceMaterial>();
            Attach(sink);
        }

        public System.Collections.Generic.IList<SurfaceMaterial> Sources
        {
            get
            {
                // Refresh replaces the sources list rather than changing it. A wrapper returned
                // earlier keeps showing the list that was current when it was made.
                lock (view.Value)
                    return sources.AsReadOnly();
            }
        }

        public System.Collections.Generic.IList<ykew> Results
        {
            get
            {
                return new System.Collections.Generic.List<ykew>().AsReadOnly();
            }
        }

        /// <summary>
        /// The network's inputs of the source: one a channel (Sources), named as it, the same
        /// instances for as long as the channel stays, so the network's links to them hold.
        /// </summary>
        System.Collections.Generic.IList<Input> SimulationSource.Sources
        {
            get
            {
                lock (view.Value)
                {
                    // Keeps existing Input objects for the indices that remain. Only new positions
                    // get an Input, named from that channel's Label.
                    while (inputs.Count > sources.Count)
                        inputs.RemoveAt(inputs.Count - 1);
                    while (inputs.Count < sources.Count)
                        inputs.Add(new Input(sources[inputs.Count].Label));
                    return inputs.AsReadOnly();
                }
            }
        }

        private readonly System.Collections.Generic.List<Input> inputs = new System.Collections.Generic.List<Input>();

        /// <summary>The source's channels (Sources).</summary>
        public System.Collections.Generic.IList<SurfaceMaterial> Surfaces
        {
            get
            {
                return Sources;
            }
        }

        /// <summary>The source has no outputs, so processing leaves none.</summary>
        public void Process(System.Collections.Generic.List<SoundPath> inputs, System.Collections.Generic.List<SoundPath> outputs)
        {
            outputs.Clear();
        }

        System.Collections.Generic.IList<Output> SimulationSource.Outputs
        {
            get
            {
                // Like Results, always an empty read-only list.
                return new System.Collections.Generic.List<Output>().AsReadOnly();
            }
        }

        #region // Plugin implementation
        public FrameInfo Id
        {
            get
            {
                return id;
            }
        }

        public ModelVersion Size
        {
            get
            {
                return Version;
            }
        }

        public string TypeName
        {
            get
            {
                return TypeId;
            }
        }

        public event Action Ready
        {
            add
            {
                // A lock-free subscribe. The combined delegate is swapped in only if ready still
                // holds the value that was read, and otherwise the loop retries with the value
                // another thread stored.
                Action fvTemp = ready;
                Action fvTemp2;
                do
                {
                    fvTemp2 = fvTemp;
                    Action fvNew = (Action)Delegate.Combine(fvTemp2, value);
                    fvTemp = System.Threading.Interlocked.CompareExchange(ref ready, fvNew, fvTemp2);
                } while (fvTemp != fvTemp2);
            }
            remove
            {
                // The same compare-and-swap retry as add, removing the handler instead.
                Action fvTemp = ready;
                Action fvTemp2;
                do
                {
                    fvTemp2 = fvTemp;
                    Action fvNew = (Action)Delegate.Remove(fvTemp2, value);
                    fvTemp = System.Threading.Interlocked.CompareExchange(ref ready, fvNew, fvTemp2);
                } while (fvTemp != fvTemp2);
            }
        }
        #endregion

        /// <summary>
        /// For each receiver, this asks the sink for the channel's complex response. It shifts the
        /// phase by the total delay and turns level in dB plus phase into complex bins.
        /// delays[index] and spectra[index] are filled for each receiver.
        /// </summary>
        public void Insert(SurfaceMaterial source, IPosition[] receivers, SoundPath reference, IPathRef atmosphere, bool flag, SoundPath[] spectra, double[] delays)
        {
            lock (view.Value)
            {
                // Enumerable.First throws when the view has no entry for source.
                var entry = System.Linq.Enumerable.First(view.Entries, item => item.Key == source);
                var row = entry.Row;
                var column = entry.Column;
                var bands = BandConverter.ToBands(reference.osqc as SpectrumData);
                var magnitude = new double[(reference.osqc).Count];
                var frequencies = new double[(reference.osqc).Count];
                var real = new double[(reference.osqc).Count];
                var imaginary = new double[(reference.osqc).Count];
                var level = new double[(reference.osqc).Count];
                var phase = new double[(reference.osqc).Count];
                var options = new IOptions(0d, 0, 0);
                var delay = 0.0;

                for (int index = 0; index < receivers.Length; index++)
                {
                    // Receiver axes are remapped as (Y, -X, Z), the same mapping the box uses for
                    // its own position. For example, (2, 3, 1) becomes (3, -2, 1).
                    var location = new IEdgeRef(receivers[index].Y, -receivers[index].X, receivers[index].Z);
                    IResult response; double travelTime;
                    data.xfie(row, column, location, atmosphere, flag, bands, out response, out travelTime);
                    ((ISpectralTransform)response).xjzq(options, level, phase, ref delay);
                    var totalDelay = delay + travelTime;
                    delays[index] = totalDelay;
                    var result = new PathAttenuation(reference.osqc);
                    for (int j = 0; j < result.snlv.Count; j++)
                        frequencies[j] = result.snlv[j];
                    // Turns each bin value f into -2π·f·τ, where τ is the total delay. For a bin
                    // at 1000 with τ = 0.001, the phase shift is -2π.
                    Yeppp.Core.Multiply_IV64fS64f_IV64f(frequencies, 0, -totalDelay * 2.0 * System.Math.PI, frequencies.Length);
                    var phaseShift = frequencies;
                    Yeppp.Core.Add_IV64fV64f_IV64f(phase, 0, phaseShift, 0, phase.Length);
                    // Scaling dB by DbToNeper and taking exp gives linear magnitude. For example,
                    // 20 dB × 0.1151 ≈ 2.303, and e^2.303 ≈ 10.
                    Yeppp.Core.Multiply_IV64fS64f_IV64f(level, 0, DbToNeper, level.Length);
                    Yeppp.Math.Exp_V64f_V64f(level, 0, magnitude, 0, level.Length);
                    Yeppp.Math.Cos_V64f_V64f(phase, 0, real, 0, phase.Length);
                    Yeppp.Math.Sin_V64f_V64f(phase, 0, imaginary, 0, phase.Length);
                    // Magnitude times cos and sin of the shifted phase gives the real and
                    // imaginary parts of each bin.
                    Yeppp.Core.Multiply_IV64fV64f_IV64f(real, 0, magnitude, 0, real.Length);
                    Yeppp.Core.Multiply_IV64fV64f_IV64f(imaginary, 0, magnitude, 0, imaginary.Length);
                    for (int bin = 0; bin < result.snlw; bin++)
                    {
                        result[bin] = new System.Numerics.Complex(real[bin], imaginary[bin]);
                    }
                    spectra[index] = result.rqsv(reference);
                }
            }
        }

        /// <summary>
        /// Passes the spectrum's band levels through the sink for this channel's row and column. It
        /// returns the smallest output-minus-input level difference over the bands and always sets
        /// found to true.
        /// </summary>
        public SimulationResult FindMinimum(SurfaceMaterial source, SoundPath spectrum, out bool found)
        {
            lock (view.Value)
            {
                var entry = System.Linq.Enumerable.First(view.Entries, item => item.Key == source);
                var row = entry.Row;
                var columns = new int[] { entry.Column, };
                var bands = BandConverter.ToBands(spectrum.osqc as SpectrumData);
                var input = new IPathPair(bands);

                // The input levels are the spectrum's magnitudes in dB, one a band.
                var segment = spectrum;
                var levels = new double[segment.Count];
                for (int index = 0; index < segment.Count; index++)
                {
                    // Magnitude becomes dB as 20·log10. For example, a magnitude of 10 gives 20
                    // dB.
                    levels[index] = new SimulationResult(20.0 * System.Math.Log10(segment[index].Magnitude)).sqkj;
                }
                ((IConvolutionOperator)input).xehy(bands, levels);
                var inputSegment = new ISegment(input);
                data.xfig(row, columns, false, bands, inputSegment,
                    out var first, out var output, out var firstValue, out var secondValue);
                found = true;

                ((IConvolutionOperator)output).xehy(out var outputBands, out var outputLevels);
                ((IConvolutionOperator)input).xehy(out outputBands, out var inputLevels);

                // Starts at double.MaxValue, so with no output levels that value is returned
                // unchanged.
                var minimum = new SimulationResult(double.MaxValue);
                for (int index = 0; index < outputLevels.Length; index++)
                {
                    var difference = new SimulationResult(outputLevels[index] - inputLevels[index]);
                    if (difference.sqkj < minimum.sqkj)
                        minimum = difference;
                }

                return minimum;
            }
        }

        public bool ValidateSpectraJ(System.Collections.Generic.IList<nssm> inputs, System.Collections.Generic.IList<nssm> outputs)
        {
            throw new Exception("Soundsource has no output -> cannot process spectra");
        }

        public bool ValidateSpectraJ(System.Collections.Generic.IList<SoundPath> inputs, System.Collections.Generic.IList<SoundPath> outputs)
        {
            throw new Exception("Soundsource has no output -> cannot process spectra");
        }

        public void LoadSources(IDataSource source, KeyPrefix prefix, LoadCallback callback)
        {
            // Load starts from a new list, while LoadSourcesFiltered passes the current list. Both
            // use the key prefix plus "Inputs".
            sources = new System.Collections.Generic.List<SurfaceMaterial>();

            FileStore.atku(sources, source, prefix + InputsKey, callback);
        }

        public void LoadSourcesFiltered(IDataSource source, KeyPrefix prefix, SaveCallback callback)
        {
            FileStore.atku(sources, source, prefix + InputsKey, callback);
        }

        public void Bind(IPathSink sink)
        {
            Attach(sink);
        }

        // The save/load contract's names for the members above.
        ModelVersion IContainer2.Version => Size;

        void IPersistable.Load(IDataSource source, KeyPrefix prefix, LoadCallback callback) => LoadSources(source, prefix, callback);

        void IMatrixContainer.Save(IDataSource source, KeyPrefix prefix, SaveCallback callback) => LoadSourcesFiltered(source, prefix, callback);

        #region // .ctor

        /// <summary>
        /// Refresh runs once before subscribing, so sources is filled and Ready is raised before
        /// any invalidation arrives. Each later invalidation of the view repeats it.
        /// </summary>
        private void Attach(IPathSink sink)
        {
            data = sink;
            view = new SoundSourceGroupView(data);
            Refresh();
            view.Invalidated += Refresh;
        }

        private void RaiseReady()
        {
            EventHelper.Raise(ready);
        }

        private void Refresh()
        {
            lock (view.Value)
                sources = System.Linq.Enumerable.ToList(System.Linq.Enumerable.Select(System.Linq.Enumerable.Cast<GroupItem>(view.Entries), item => item.Key));

            RaiseReady();
        }

        static internal void Register()
        {
            // Registers the factory with FileStore.atku under TypeId and Version.
            FileStore.atku(TypeId, Version, new FactoryDelegate(Create));
        }

        static private IPersistable Create()
        {
            return new SoundSourceProcessor();
        }

        #endregion

        public int IndexOf(SurfaceMaterial source)
        {
            // Row of the source's entry in the view. Find returns its column, and both throw
            // through Enumerable.First when the source is not in the view.
            return (System.Linq.Enumerable.First(view.Entries, item => item.Key == source)).Row;
        }

        public int Find(SurfaceMaterial source)
        {
            return (System.Linq.Enumerable.First(view.Entries, item => item.Key == source)).Column;
        }

        #region // Members

        private System.Collections.Generic.List<SurfaceMaterial> sources;
        private IPathSink data;
        private SoundSourceGroupView view;
        private Action ready;
        private readonly FrameInfo id = new FrameInfo();

        static private readonly ModelVersion Version = new ModelVersion(1, 0);
        /// <summary>
        /// ln(10)/20, which converts dB to the natural log of a linear amplitude, so exp(dB ×
        /// DbToNeper) = 10^(dB/20).
        /// </summary>
        static private readonly double DbToNeper = 0.05 * (System.Math.Log(10));

        #endregion

        

        #region // Constants

        private const string TypeId = "S4.Focus.Model.SoundSourceProcessor";
        private const string InputsKey = "Inputs";

        public const string NoInputKey = "noinput";

        #endregion

    }

}
