/*
 * Wires a chain of processing blocks and switches the per-input filters between a unity bypass
 * response and stored filter sets. The chain runs from the input matrix block through the filter
 * list, the sound source input matrix and each source level block to the sound source. Each filter
 * set holds one filter per input plus a routing snapshot. Activating a set in Filtered mode
 * restores that routing and copies its filters into the filter list. Mutations run through
 * _PerformPartialEvaluation, which holds a lock, detaches the input matrix Changed handler,
 * gathers ChangeFlags and raises StateChanged once afterwards. Load and Save persist each block
 * under prefixed keys, Load re-attaches the event handlers and Detach removes them.
 */
namespace LineArrayPlugin
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Numerics;

    /// <summary>
    /// Representation of a sound source network with switchable filter sets.
    /// </summary>
    internal class SoundSourceNetwork2
    {
        private readonly FrameInfo m_Id = new FrameInfo();
        /// <summary>
        /// Guards the filter-set state; the mode and active-set getters lock it, and so does every
        /// call through _PerformPartialEvaluation.
        /// </summary>
        private readonly object m_LockFilters = new object();

        private SimulationOutput m_MaxGain;
        private SourceLevel m_VEQ;
        private InMatrixBlock m_InMatrixBlock;
        private List<ILevelled> m_Sources;
        private SoundSourceInputMatrix m_InMatrix;
        private FilterList<FilterEntry> m_Filters;
        private IFlowGroup m_SoundSource;
        private Spectrum m_FilterSets;
        /// <summary>
        /// Flags gathered during one _PerformPartialEvaluation call; cleared at its start and
        /// reported when it ends.
        /// </summary>
        private ChangeFlags m_Changes;
        private OptimizerSettings m_OptionSettings;
        /// <summary>
        /// Unity response (every element 1+0i) given to every filter in Bypass mode and to each
        /// newly created filter.
        /// </summary>
        private PathAttenuation m_filterBypass;
        /// <summary>
        /// Stored sets in the order they were added; RemoveFilterSet and CopyFrom rely on this
        /// order.
        /// </summary>
        private List<FilterSet2> m_FilterSetItems;
        /// <summary>
        /// Null while no set is selected; _SetActiveFilter refuses Filtered mode while this is
        /// null.
        /// </summary>
        private FilterSet2 m_activeFilterSetItem;
        private FilterMode m_ActiveFilterMode;

        /// <summary>
        /// Initializes a new instance of the <see cref="SoundSourceNetwork2"/> class.
        /// </summary>
        /// <param name="sources">List of sound sources to include into the network.</param>
        public SoundSourceNetwork2(IEnumerable<ILevelled> sources)
        {
            // Only the source list is set here; every other field stays null until Load assigns
            // it.
            this.m_Sources = sources.ToList();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SoundSourceNetwork2"/> class.
        /// </summary>
        /// <param name="source">The sound source element driving the network.</param>
        /// <param name="filterSet">The reference filter set.</param>
        /// <param name="sources">The sound source elements in the network.</param>
        public SoundSourceNetwork2(IFlowGroup source, Spectrum filterSet, IEnumerable<ILevelled> sources)
        {
            // ToList copies the sequence into a new list, so later changes to the caller's
            // sequence do not reach the network.
            this.m_Sources = sources.ToList();
            this.m_OptionSettings = new OptimizerSettings();

            this.m_SoundSource = source;
            // When the sound source reports Ready, the chain is rebuilt and the network returns to
            // Bypass.
            this.m_SoundSource.Ready += this._UpdateInputRoutingMatrix;

            this.m_InMatrix = new SoundSourceInputMatrix(0, 0);
            // Routing edits made from outside reach _UpdateInReferences, which checks them against
            // the active mode.
            this.m_InMatrix.Changed += this._UpdateInReferences;

            this.m_VEQ = new SourceLevel(new ChannelLayoutImpl());

            this.m_InMatrixBlock = new InMatrixBlock(0);

            this.m_Filters = new FilterList<FilterEntry>();

            this.m_FilterSets = filterSet;

            this.m_MaxGain = new SimulationOutput();

            // The first result of the virtual EQ feeds the first source of the max gain block.
            Connector.Connect(this.m_VEQ.Storage, this.m_VEQ.Storage.Results[0], this.m_MaxGain.Storage, this.m_MaxGain.Storage.Sources[0]);

            // The first result of the max gain block feeds the first source of the input matrix
            // block.
            Connector.Connect(this.m_MaxGain.Storage, this.m_MaxGain.Storage.Results[0], this.m_InMatrixBlock.Storage, this.m_InMatrixBlock.Storage.Sources[0]);

            // The bypass response must exist before any filter is created, because
            // _AdjustFilterCount hands it to each new filter.
            this._ReInitializeFilterData(this.m_FilterSets);

            this.m_FilterSetItems = new List<FilterSet2>();

            // Assigned directly rather than through _SetActiveFilter, so no Mode flag is set and
            // no filter is rewritten.
            this.m_ActiveFilterMode = FilterMode.Bypass;

            // Runs outside _PerformPartialEvaluation, so building the chain in the constructor
            // raises no StateChanged.
            this._UpdateProcessingChain();
        }

        /// <summary>
        /// Occurs when the state of the network has changed.
        /// </summary>
        public event Action<ChangeFlags> StateChanged;

        /// <summary>
        /// Filter modes of the network.
        /// </summary>
        public enum FilterMode : int
        {
            /// <summary>
            /// Save writes these numbers as int and Load casts them back, so changing a value
            /// changes how stored data is read.
            /// </summary>
            Bypass = 1,
            Disabled = 2,
            Filtered = 3,
        }

        /// <summary>
        /// Kinds of changes reported by the network.
        /// </summary>
        [Flags]
        public enum ChangeFlags : int
        {
            /// <summary>
            /// The values are powers of two, so they combine with | in _ChangeNotifcation. None
            /// means no event is raised.
            /// </summary>
            None = 0,
            Mode = 1,
            Data = 2,
            Structure = 4,
            Selection = 8,
        }

        /// <summary>
        /// Gets the identifier of the network.
        /// </summary>
        public FrameInfo Id
        {
            get { return this.m_Id; }
        }

        /// <summary>
        /// Gets the persistence type name.
        /// </summary>
        public string TypeName
        {
            get { return ParamNames.TypeName; }
        }

        /// <summary>
        /// Gets the persistence version.
        /// </summary>
        public ModelVersion Version
        {
            get { return ParamNames.DefaultVersion; }
        }

        /// <summary>
        /// Gets a list of the filters that belong to the current configuration.
        /// </summary>
        public IList<PathAttenuation> Filters
        {
            get
            {
                lock (this.m_LockFilters)
                {
                    // A new list is built on each call; each entry holds the filter that the
                    // matching filter entry carries at that moment.
                    var filters = new List<PathAttenuation>();

                    for (int i = 0; i < this.m_Filters.Count; i++)
                    {
                        FilterSource filter = this.m_Filters[i].Source;
                        filters.Add(filter.Filter);
                    }

                    return filters;
                }
            }
        }

        /// <summary>
        /// Gets the filter block.
        /// </summary>
        public FilterList<FilterEntry> FilterBlock
        {
            // Returns the live list rather than a copy, so callers see later resizing.
            get { return this.m_Filters; }
        }

        /// <summary>
        /// Gets the virtual EQ block.
        /// </summary>
        public SourceLevel VirtualEQ
        {
            get { return this.m_VEQ; }
        }

        /// <summary>
        /// Gets or sets the active filter mode.
        /// </summary>
        public FilterMode ActiveFilterMode
        {
            get
            {
                lock (this.m_LockFilters)
                {
                    return this.m_ActiveFilterMode;
                }
            }

            set
            {
                // Runs under the lock with the matrix handler detached; StateChanged fires
                // afterwards only if the mode actually changed.
                this._PerformPartialEvaluation(() => this._SetActiveFilter(value));
            }
        }

        /// <summary>
        /// Gets the blocks that are connected to the processing chain.
        /// </summary>
        public IList<IDataObjectSource> PlaybackActivePropertyContainers
        {
            get
            {
                // Contains only the virtual EQ block.
                return new List<IDataObjectSource> { this.m_VEQ };
            }
        }

        /// <summary>
        /// Gets the input side blocks of the network together with the level blocks of the sources.
        /// </summary>
        public IList<IDataObjectSource> InputBlocks
        {
            get
            {
                // Order: input matrix block, filter list, input matrix, then the level block of
                // each source in list order.
                var blocks = new List<IDataObjectSource> { this.m_InMatrixBlock, this.m_Filters, this.m_InMatrix };
                blocks.AddRange(this.m_Sources.Select(x => x.Level));
                return blocks;
            }
        }

        /// <summary>
        /// Gets the sound source input matrix together with the level blocks of the sources.
        /// </summary>
        public IList<IDataObjectSource> SourceBlocks
        {
            get
            {
                var blocks = new List<IDataObjectSource> { this.m_InMatrix };
                blocks.AddRange(this.m_Sources.Select(x => x.Level));
                return blocks;
            }
        }

        /// <summary>
        /// Gets a list of all id's of all filters that belongs to the current configuration.
        /// </summary>
        public IList<FrameInfo> FilterIDs
        {
            get
            {
                var filterIDs = new List<FrameInfo>();

                // Ids come in filter-list order, the same order AddFilterSet uses to read filters
                // from outputMatrix.
                for (int i = 0; i < this.m_Filters.Count; i++)
                {
                    filterIDs.Add(this.m_Filters[i].Source.Id);
                }

                return filterIDs;
            }
        }

        /// <summary>
        /// Gets the maximum gain.
        /// </summary>
        /// <value>
        /// The maximum gain.
        /// </value>
        public SimulationOutput MaxGain
        {
            get { return this.m_MaxGain; }
        }

        /// <summary>
        /// Gets the sound source in routing matrix.
        /// </summary>
        /// <value>
        /// The sound source in routing matrix.
        /// </value>
        public SoundSourceInputMatrix SoundSourceInMatrix
        {
            get { return this.m_InMatrix; }
        }

        /// <summary>
        /// Gets the sound source.
        /// </summary>
        /// <value>
        /// The sound source.
        /// </value>
        public IFlowGroup SoundSource
        {
            get { return this.m_SoundSource; }
        }

        /// <summary>
        /// Gets the enumeration of id's and names of the available filter sets.
        /// </summary>
        public IEnumerable<Tuple<ulong, string>> FilterSetIDsAndNames
        {
            get
            {
                lock (this.m_LockFilters)
                {
                    // Each pair holds the set's Key and DisplayName, in the order the sets were
                    // added.
                    return this.m_FilterSetItems.Cast<FilterSet2>().Select(x => new Tuple<ulong, string>(x.Key, x.DisplayName));
                }
            }
        }

        /// <summary>
        /// Gets or sets the active filter set identifier.
        /// </summary>
        /// <value>
        /// The active filter set identifier.
        /// </value>
        public ulong ActiveFilterSetId
        {
            get
            {
                lock (this.m_LockFilters)
                {
                    if (this.m_activeFilterSetItem == null)
                    {
                        // 0 is returned when no set is selected.
                        return 0;
                    }
                    else
                    {
                        return this.m_activeFilterSetItem.Key;
                    }
                }
            }

            set
            {
                // _SetActiveFilterSet leaves everything unchanged for an unknown id or for the id
                // that is already active.
                this._PerformPartialEvaluation(() => this._SetActiveFilterSet(value));
            }
        }

        /// <summary>
        /// Loads the network from the given data source.
        /// </summary>
        /// <param name="source">The data source.</param>
        /// <param name="prefix">The key prefix.</param>
        /// <param name="callback">The load callback.</param>
        public void Load(IDataSource source, KeyPrefix prefix, LoadCallback callback)
        {
            // Each block is read by its key under the prefix; a cast throws InvalidCastException
            // if the stored object has another type.
            this.m_OptionSettings = (OptimizerSettings)FileStore.Load(source, prefix + ParamNames.OptSettings, callback);
            this.m_MaxGain = (SimulationOutput)FileStore.Load(source, prefix + ParamNames.MaxPowerGain, callback);
            this.m_InMatrixBlock = (InMatrixBlock)FileStore.Load(source, prefix + ParamNames.InMatrix, callback);
            this.m_VEQ = (SourceLevel)FileStore.Load(source, prefix + ParamNames.VEQ, callback);
            this.m_InMatrix = (SoundSourceInputMatrix)FileStore.Load(source, prefix + ParamNames.SoundSourceInMatrix, callback);
            this.m_Filters = (FilterList<FilterEntry>)FileStore.Load(source, prefix + ParamNames.Filters, callback);
            // Filters are converted right after loading, so every entry carries a FilterWrapper
            // from here on.
            this._ConvertLegacyFilters();
            this.m_SoundSource = (SoundSourceProcessor)FileStore.Load(source, prefix + ParamNames.SoundSource, callback);
            this.m_FilterSets = (Spectrum)FileStore.Load(source, prefix + ParamNames.FilterSets, callback);
            this.m_filterBypass = (PathAttenuation)FileStore.Load(source, prefix + ParamNames.Bypass, callback);
            // The list is created before it is filled by the list overload of FileStore.Load under
            // the same FilterSets key used above for the Spectrum.
            this.m_FilterSetItems = new List<FilterSet2>();

            int mode;
            // Bypass is passed as the fallback value for the stored mode.
            source.Read(prefix + ParamNames.ActiveFilterMode, out mode, (int)FilterMode.Bypass);
            this.m_ActiveFilterMode = (FilterMode)mode;

            FileStore.Load<FilterSet2>(this.m_FilterSetItems, source, prefix + ParamNames.FilterSets, callback);

            // Save writes an active set only when one exists. Any failure to read it therefore
            // leaves no set selected.
            try
            {
                this.m_activeFilterSetItem = (FilterSet2)FileStore.Load(source, prefix + ParamNames.ActiveFilterSet, callback);
            }
            catch
            {
                this.m_activeFilterSetItem = null;
            }

            // The handlers are attached to the newly loaded objects; call Detach before the
            // network is dropped.
            this.m_SoundSource.Ready += this._UpdateInputRoutingMatrix;
            this.m_InMatrix.Changed += this._UpdateInReferences;
        }

        /// <summary>
        /// Saves the network to the given data source.
        /// </summary>
        /// <param name="destination">The data source.</param>
        /// <param name="prefix">The key prefix.</param>
        /// <param name="callback">The save callback.</param>
        public void Save(IDataSource destination, KeyPrefix prefix, SaveCallback callback)
        {
            // The keys mirror Load so that a saved network can be read back.
            FileStore.Save(this.m_OptionSettings, destination, prefix + ParamNames.OptSettings, callback);
            FileStore.Save(this.m_MaxGain, destination, prefix + ParamNames.MaxPowerGain, callback);
            FileStore.Save(this.m_InMatrixBlock, destination, prefix + ParamNames.InMatrix, callback);
            FileStore.Save(this.m_VEQ, destination, prefix + ParamNames.VEQ, callback);
            FileStore.Save(this.m_InMatrix, destination, prefix + ParamNames.SoundSourceInMatrix, callback);
            FileStore.Save(this.m_Filters, destination, prefix + ParamNames.Filters, callback);
            FileStore.Save(this.m_SoundSource, destination, prefix + ParamNames.SoundSource, callback);
            FileStore.Save(this.m_FilterSets, destination, prefix + ParamNames.FilterSets, callback);
            FileStore.Save(this.m_filterBypass, destination, prefix + ParamNames.Bypass, callback);
            FileStore.Save<FilterSet2>(this.m_FilterSetItems, destination, prefix + ParamNames.FilterSets, callback);
            // The mode is stored as its int value, for example 3 for Filtered.
            destination.Write(prefix + ParamNames.ActiveFilterMode, (int)this.m_ActiveFilterMode);

            // With no active set nothing is written under ActiveFilterSet, and Load's catch
            // handles the missing entry.
            if (this.m_activeFilterSetItem != null)
            {
                FileStore.Save(this.m_activeFilterSetItem, destination, prefix + ParamNames.ActiveFilterSet, callback);
            }
        }

        /// <summary>
        /// Gets the input ports of the network.
        /// </summary>
        /// <returns>The input block.</returns>
        public SimulationSource GetInputPorts()
        {
            // The port count follows the matrix input count, because _AdjustFilterCount resizes
            // the input matrix block.
            return this.m_InMatrixBlock.Storage;
        }

        /// <summary>
        /// Gets the optimizer settings.
        /// </summary>
        /// <returns>Configuration object.</returns>
        public OptimizerSettings GetOptSettings()
        {
            // Returns the live settings object; activating a set in Filtered mode overwrites its
            // contents.
            return this.m_OptionSettings;
        }

        /// <summary>
        /// Set the active filter.
        /// </summary>
        /// <param name="activeId">The id of the filter set to be activated.</param>
        /// <param name="activeFilterMode">The filter mode.</param>
        public void SetState(ulong activeId, FilterMode activeFilterMode)
        {
            // The set is chosen before the mode, so a switch to Filtered finds an active set. Each
            // setter raises its own StateChanged.
            this.ActiveFilterSetId = activeId;
            this.ActiveFilterMode = activeFilterMode;
        }

        /// <summary>
        /// Creates a filter set.
        /// </summary>
        /// <param name="name">The filter set name.</param>
        /// <param name="outputMatrix">Matrix of filters that are connected to the outputs</param>
        /// <param name="optionSetting">Filter generation settings.</param>
        /// <returns>A Unique identifier for the newly stored filter sets.</returns>
        public ulong AddFilterSet(string name, IDictionary<FrameInfo, PathAttenuation> outputMatrix, OptimizerSettings optionSetting)
        {
            ulong id = 0;

            this._PerformPartialEvaluation(() =>
                {
                    List<PathAttenuation> outLoadedFilters = new List<PathAttenuation>();

                    // One filter is taken per filter entry, so a set holds exactly as many items
                    // as there are inputs when it is created.
                    for (int i = 0; i < this.m_Filters.Count; i++)
                    {
                        // The indexer throws KeyNotFoundException if outputMatrix lacks the id of
                        // any current filter. With filter ids A and B, the items are
                        // outputMatrix[A] then outputMatrix[B].
                        outLoadedFilters.Add(outputMatrix[this.m_Filters[i].Source.Id]);
                    }

                    // The routing snapshot is stored with the set so that _ApplyFilterSet can
                    // restore it.
                    var filterSetItem = new FilterSet2(name, outLoadedFilters, this.m_InMatrix.Snapshot(), optionSetting);
                    this.m_FilterSetItems.Add(filterSetItem);

                    id = filterSetItem.Key;

                    // Apply the new set if first
                    if (this.m_FilterSetItems.Count == 1)
                    {
                        // The first set is only selected; its filters are applied only if the mode
                        // is already Filtered.
                        this._SetActiveFilterSet(id);
                    }

                    this._ChangeNotifcation(ChangeFlags.Data | ChangeFlags.Structure);
                });

            return id;
        }

        /// <summary>
        /// Removes the filter set.
        /// </summary>
        /// <param name="filterSetId">The filter set identifier.</param>
        public void RemoveFilterSet(ulong filterSetId)
        {
            Predicate<FilterSet2> predicate = item => item.Key == filterSetId;

            this._PerformPartialEvaluation(() =>
                {
                    int pos = this.m_FilterSetItems.FindIndex(predicate);

                    if (pos >= 0)
                    {
                        // A removed active set is replaced by the first set, or by the second when
                        // the first is being removed. With sets [A, B, C], removing active B
                        // selects A and removing active A selects B.
                        if (this.m_activeFilterSetItem != null && this.m_activeFilterSetItem.Key == filterSetId)
                        {
                            if (this.m_FilterSetItems.Count > 1)
                            {
                                this._SetActiveFilterSet(this.m_FilterSetItems[pos == 0 ? 1 : 0].Key);
                            }
                            else
                            {
                                // With no set left the network drops to Bypass before clearing the
                                // selection, so Filtered never stays on with no active set.
                                this._SetActiveFilter(FilterMode.Bypass);
                                this.m_activeFilterSetItem = null;
                                this._ChangeNotifcation(ChangeFlags.Selection);
                            }
                        }

                        this.m_FilterSetItems.RemoveAt(pos);

                        // Structure and Data are reported even when the removed set was not
                        // active.
                        this._ChangeNotifcation(ChangeFlags.Structure);
                        this._ChangeNotifcation(ChangeFlags.Data);
                    }
                });
        }

        /// <summary>
        /// Copies the filter sets, the settings and the active state from another sound source network.
        /// </summary>
        /// <param name="other">The other.</param>
        public void CopyFrom(SoundSourceNetwork2 other)
        {
            this._PerformPartialEvaluation(() =>
            {
                // The settings are copied into a new object, so the two networks do not share it.
                this.m_OptionSettings = new OptimizerSettings(other.m_OptionSettings);

                // Clone internal objects
                this.m_FilterSetItems = new List<FilterSet2>();
                // Each set is cloned with its copy constructor, and the active set is found again
                // by position rather than by Key.
                this.m_FilterSetItems.AddRange(other.m_FilterSetItems.Select(x => new FilterSet2(x)));
                this._ChangeNotifcation(ChangeFlags.Structure);

                // Finds the position of the other network's active set; -1 means it has none among
                // its sets.
                int itemPos = other.m_FilterSetItems.IndexOf(other.m_activeFilterSetItem);

                if (itemPos > -1)
                {
                    ulong active = this.m_FilterSetItems[itemPos].Key;
                    this._SetActiveFilterSet(active);
                    // The set is selected before the mode, so copying Filtered mode finds an
                    // active set.
                    this._SetActiveFilter(other.m_ActiveFilterMode);
                }
                else if (other.m_ActiveFilterMode == FilterMode.Bypass)
                {
                    this._SetActiveFilter(other.m_ActiveFilterMode);
                }
                else
                {
                    // The exception leaves through _PerformPartialEvaluation; its finally
                    // re-attaches the handler, but no StateChanged is raised and the copied sets
                    // and settings stay in place.
                    throw new Exception("Filter not found.");
                }
            });
        }

        /// <summary>
        /// Binds the sound source to the given sink and keeps the active filter mode.
        /// </summary>
        /// <param name="sink">The sink.</param>
        public void ProcessAudio(IPathSink sink)
        {
            // The mode is read before binding and written back afterwards. If binding leads to a
            // rebuild that forces Bypass, the previous mode is set again through the setter.
            FilterMode mode = this.ActiveFilterMode;
            this.m_SoundSource.Bind(sink);
            this.ActiveFilterMode = mode;
        }

        /// <summary>
        /// Disconnects the event handlers from the sound source and the input matrix.
        /// </summary>
        public void Detach()
        {
            this.m_SoundSource.Ready -= this._UpdateInputRoutingMatrix;
            this.m_InMatrix.Changed -= this._UpdateInReferences;
        }

        private void _ConvertLegacyFilters()
        {
            // Only the first entry is checked, so a list counts as fully converted or fully
            // legacy. An empty list needs no conversion.
            if (this.m_Filters.Count == 0 || this.m_Filters[0].Source is FilterWrapper)
            {
                return;
            }

            for (int i = 0; i < this.m_Filters.Count; i++)
            {
                this.m_Filters[i].Source = this._WrapFilter(this.m_Filters[i].Source);
            }
        }

        private FilterWrapper _WrapFilter(FilterSource source)
        {
            // Each wrapped filter gets a newly generated id, so the ids are new after every legacy
            // conversion.
            return new FilterWrapper(source.Filter, IdGenerator.NewId());
        }

        /// <summary>
        /// Returns early on an unchanged mode, or on Filtered with no active set, so no Mode flag
        /// is raised and no filter is rewritten.
        /// </summary>
        private void _SetActiveFilter(FilterMode newActiveFilterMode)
        {
            if (this.m_ActiveFilterMode == newActiveFilterMode)
            {
                return;
            }

            if (newActiveFilterMode == FilterMode.Filtered && this.m_activeFilterSetItem == null)
            {
                return;
            }

            this.m_ActiveFilterMode = newActiveFilterMode;
            this._ChangeNotifcation(ChangeFlags.Mode);

            // Mode and Mode flag are already updated when the switch runs, so a failure below
            // leaves the new mode in place.
            switch (this.m_ActiveFilterMode)
            {
                case FilterMode.Bypass:
                    // Bypass forces one input per output, which matches the identity-routing check
                    // in _UpdateInReferences.
                    this.m_InMatrix.InputCount = this.m_InMatrix.OutputCount;
                    for (int i = 0; i < this.m_Filters.Count; i++)
                    {
                        // Every filter refers to the same shared unity response object.
                        this.m_Filters[i].Source.Filter = this.m_filterBypass;
                    }

                    this.m_InMatrix.Refresh();
                    // Resizes the filter list and the input matrix block to the new input count;
                    // added entries also get the bypass response.
                    this._AdjustFilterCount();
                    return;
                case FilterMode.Filtered:
                    // The set's settings are copied into the live settings object before its
                    // routing and filters are applied.
                    this.m_OptionSettings.CopyFrom(this.m_activeFilterSetItem.Settings);
                    this._ApplyFilterSet(this.m_activeFilterSetItem);
                    return;
                case FilterMode.Disabled:
                    // Disabled changes only the mode and the Mode flag; routing and filters stay
                    // as they were.
                    return;
                default:
                    // Reached only by a value outside the enum, such as an unknown int cast in
                    // Load.
                    throw new ArgumentException("Unknown filter mode!");
            }
        }

        private void _UpdateInReferences(SoundSourceInputMatrix.ChangeFlags changes)
        {
            // The output count must always equal the sound source's channel count.
            if (changes.HasFlag(SoundSourceInputMatrix.ChangeFlags.OutputsChanged) && this.m_InMatrix.OutputCount != ((SimulationSource)this.m_SoundSource).Sources.Count)
            {
                throw new InvalidOperationException("It is not allowed to change the output count of a SoundSourceMatrix");
            }

            // In Bypass the routing must be an identity: as many inputs as outputs, with input i
            // linked first to output i. A 3x3 matrix linking 0→0, 1→1 and 2→2 passes, while
            // linking input 0 to output 1 throws.
            if (changes.HasFlag(SoundSourceInputMatrix.ChangeFlags.LinksChanged) && this.m_ActiveFilterMode == FilterMode.Bypass)
            {
                if (this.m_InMatrix.InputCount != this.m_InMatrix.OutputCount)
                {
                    throw new InvalidOperationException("It is not allowed to change the routing when in bypass mode.");
                }

                for (int i = 0; i < this.m_InMatrix.InputCount; i++)
                {
                    // First throws InvalidOperationException if an input has no link.
                    if (this.m_InMatrix.GetLinks(i).First() != i)
                    {
                        throw new InvalidOperationException("It is not allowed to change the routing when in bypass mode.");
                    }
                }
            }

            // The work below runs with the handler detached, so the Restore calls inside cannot
            // re-enter this method.
            this._PerformPartialEvaluation(() =>
            {
                if (changes.HasFlag(SoundSourceInputMatrix.ChangeFlags.InputsChanged))
                {
                    if (this.m_ActiveFilterMode == FilterMode.Filtered)
                    {
                        // A set whose item count no longer matches the input count cannot be
                        // applied, so the network drops to Bypass.
                        if (this.m_activeFilterSetItem.Items.Count != this.m_InMatrix.InputCount)
                        {
                            this._SetActiveFilter(FilterMode.Bypass);
                        }
                    }
                    else if (this.m_ActiveFilterMode == FilterMode.Bypass && this.m_InMatrix.InputCount != ((SimulationSource)this.m_SoundSource).Sources.Count)
                    {
                        throw new InvalidOperationException("It is not allowed to change the input count when in bypass mode.");
                    }

                    this._AdjustFilterCount();
                    this._ChangeNotifcation(ChangeFlags.Data);
                }

                // In Filtered mode the matrix returns to the set's stored routing after every
                // change made from outside.
                this._RestoreRouting();
            });
        }

        private void _UpdateInputRoutingMatrix()
        {
            // Runs on the sound source's Ready event under the same lock and notification handling
            // as the public setters.
            this._PerformPartialEvaluation(this._RebuildAfterSourceChange);
        }

        private void _ReInitializeFilterData(Spectrum filterSets)
        {
            // The response is sized from the spectrum, and each element is set to 1+0i: unity gain
            // with zero phase.
            this.m_filterBypass = new PathAttenuation(filterSets);
            for (int i = 0; i < this.m_filterBypass.Count; i++)
            {
                this.m_filterBypass[i] = new Complex(1d, 0d);
            }
        }

        private void _ChangeNotifcation(ChangeFlags changes)
        {
            // Flags accumulate until the evaluation ends. For example, Mode (1) followed by
            // Selection (8) gives 9.
            this.m_Changes |= changes;
        }

        private void _ResetChanges()
        {
            this.m_Changes = ChangeFlags.None;
        }

        private ChangeFlags _GetChanges()
        {
            return this.m_Changes;
        }

        private void _RaiseStateChanged(ChangeFlags changes)
        {
            // A run that changed nothing raises no event.
            if (changes == ChangeFlags.None)
            {
                return;
            }

            // The delegate is copied to a local before the null check and the call.
            Action<ChangeFlags> handler = this.StateChanged;
            if (handler != null)
            {
                handler(changes);
            }
        }

        private void _SetActiveFilterSet(ulong filterSetId)
        {
            // Selecting the set that is already active, or an unknown id, sets no Selection flag.
            if (this.m_activeFilterSetItem != null && this.m_activeFilterSetItem.Key == filterSetId)
            {
                return;
            }

            FilterSet2 item = this.m_FilterSetItems.Find(x => x.Key == filterSetId);
            if (item == null)
            {
                return;
            }

            this.m_activeFilterSetItem = item;

            // In other modes only the selection changes; the set's filters are applied once
            // Filtered is chosen.
            if (this.m_ActiveFilterMode == FilterMode.Filtered)
            {
                this.m_OptionSettings.CopyFrom(this.m_activeFilterSetItem.Settings);
                this._ApplyFilterSet(this.m_activeFilterSetItem);
            }

            this._ChangeNotifcation(ChangeFlags.Selection);
        }

        private void _UpdateProcessingChain()
        {
            // The channel count comes from the sound source's inputs and sizes every level block
            // and the matrix outputs.
            int channelCount = ((SimulationSource)this.m_SoundSource).Sources.Count;

            foreach (ILevelled source in this.m_Sources)
            {
                source.SetLevel(channelCount);
            }

            this.m_InMatrix.OutputCount = channelCount;

            // Order: matrix storage, then each source level block, then the sound source. Channel
            // k of each block's result feeds channel k of the next. With 2 sources and 4 channels
            // this makes 3 links of 4 connections, 12 in all.
            List<SimulationSource> blocks = new List<SimulationSource>();
            blocks.Add(this.m_InMatrix.Storage);
            blocks.AddRange(this.m_Sources.Select(x => (SimulationSource)x.Level));
            blocks.Add((SimulationSource)this.m_SoundSource);

            for (int i = 0; i < blocks.Count - 1; i++)
            {
                for (int channel = 0; channel < channelCount; channel++)
                {
                    Connector.Connect(blocks[i], blocks[i].Results[channel], blocks[i + 1], blocks[i + 1].Sources[channel]);
                }
            }

            for (int i = 0; i < this.m_InMatrix.OutputCount; i++)
            {
                // Each matrix output is named after the sound source input it drives.
                this.m_InMatrix.Storage.Results[i].Name = ((SimulationSource)this.m_SoundSource).Sources[i].Name;
            }
        }

        private void _AdjustFilterCount()
        {
            int inputCount = this.m_InMatrix.InputCount;

            // Extra filters are dropped from the end. For example, 5 filters with 3 inputs removes
            // 2.
            if (this.m_Filters.Count > inputCount)
            {
                this.m_Filters.RemoveLast(this.m_Filters.Count - inputCount);
            }

            while (this.m_Filters.Count < inputCount)
            {
                int index = this.m_Filters.Count;
                // A new filter starts with the bypass response and a new id, and its output is
                // connected to the matrix input with the same index.
                this.m_Filters.Add(new FilterEntry(new FilterWrapper(this.m_filterBypass, IdGenerator.NewId())));
                Connector.Connect(this.m_Filters, this.m_Filters.Results[index], this.m_InMatrix.Storage, this.m_InMatrix.Storage.Sources[index]);
            }

            // Only channels added to the input matrix block are connected to the filters; when the
            // block shrinks, the loop does not run.
            if (this.m_InMatrixBlock.ChannelCount != inputCount)
            {
                int previousCount = this.m_InMatrixBlock.ChannelCount;
                this.m_InMatrixBlock.ChannelCount = inputCount;

                for (int i = previousCount; i < inputCount; i++)
                {
                    Connector.Connect(this.m_InMatrixBlock.Storage, this.m_InMatrixBlock.Storage.Results[i], this.m_Filters, this.m_Filters.Sources[i]);
                }
            }
        }

        private void _RestoreRouting()
        {
            if (this.m_ActiveFilterMode == FilterMode.Filtered)
            {
                // Only Filtered mode has a stored routing to restore.
                this.m_InMatrix.Restore(this.m_activeFilterSetItem.Registry);
            }
        }

        private void _ApplyFilterSet(FilterSet2 filterSet)
        {
            // Routing is restored first, so _AdjustFilterCount sees the input count after the
            // restore.
            this.m_InMatrix.Restore(filterSet.Registry);
            this._AdjustFilterCount();

            // Copies up to the smaller of the two counts; filters beyond the set's items keep
            // their current response.
            for (int i = 0; i < this.m_Filters.Count && i < filterSet.Items.Count; i++)
            {
                this.m_Filters[i].Source.Filter = filterSet.Items[i];
            }
        }

        private void _PerformPartialEvaluation(Action action)
        {
            ChangeFlags changes;

            // The whole action runs under the lock, so readers that take the lock never see a
            // half-applied change.
            lock (this.m_LockFilters)
            {
                this._ResetChanges();
                // Matrix edits made inside the action do not trigger _UpdateInReferences; the
                // finally re-attaches the handler even if the action throws.
                this.m_InMatrix.Changed -= this._UpdateInReferences;
                try
                {
                    action();
                }
                finally
                {
                    this.m_InMatrix.Changed += this._UpdateInReferences;
                }

                // Flags are read before the lock is released, because the next evaluation resets
                // them.
                changes = this._GetChanges();
            }

            // StateChanged is raised after the lock is released, and only when the action
            // completed.
            this._RaiseStateChanged(changes);
        }

        private void _RebuildAfterSourceChange()
        {
            // Reconnects the chain for the current channel count, then forces Bypass.
            this._UpdateProcessingChain();
            this._SetActiveFilter(FilterMode.Bypass);
            // Called again because _SetActiveFilter returns early when the network is already in
            // Bypass and would not resize the filters.
            this._AdjustFilterCount();
        }

        /// <summary>
        /// Persistence keys of the network.
        /// </summary>
        public static class ParamNames
        {
            /// <summary>
            /// These strings are stored keys and values; changing any of them stops existing saved
            /// data from loading.
            /// </summary>
            public const string TypeName = "S4.Focus.Model.SoundSourceNetwork";
            public const string MaxPowerGain = "MaxPowerGain";
            public const string InMatrix = "InMatrix";
            public const string Delays = "Delays";
            public const string Gains = "Gains";
            public const string OutputFilter = "OutputFilter";
            public const string SoundSourceInMatrix = "SoundSourceInMatrix";
            public const string Filters = "Filters";
            public const string SoundSource = "SoundSource";
            public const string Frequencies = "Frequencies";
            public const string Bypass = "Bypass";
            public const string FilterSets = "FilterSets";
            public const string ActiveFilterSet = "ActiveFilterSet";
            public const string OptSettings = "OptSettings";
            public const string ActiveFilterMode = "ActiveFilterMode";
            public const string VEQ = "VEQ";

            /// <summary>
            /// Version 1.0, returned by the Version property.
            /// </summary>
            private static readonly ModelVersion s_DefaultVersion = new ModelVersion(1, 0);

            public static ModelVersion DefaultVersion
            {
                get { return s_DefaultVersion; }
            }
        }
    }
}
