/*
 * Keeps an ordered list of sound sources, capped at applicationCustomization.Order entries. For
 * each line-array source it also keeps a result set and a shape workspace, keyed by that source's
 * Content. Sources enter through Insert (reached from Contains, Move and loading), which labels
 * and attaches them, subscribes to their events and relays those events outward; RemoveElement
 * reverses each step and disposes the item. Load clears everything through Connect, then rebuilds
 * sources from a DataStore by resolving each system-definition database id against the archive
 * codec, and Save writes the matching layout including shared Enclosures blocks. Collaborators
 * such as the instantiator, clip factory, query engine and message-box factory arrive through the
 * Apply overloads and must be set before the members that use them run.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Reflection;
using S4.Core;
using BRASATRA.Focus.GUI.Interfaces;
using BRASATRA.Focus.Model;
using SourceGrid;

namespace LineArrayPlugin
{
    class SoundArray : IWorkspace, ObjectBase
    {
        /// <summary>
        /// Cached once per process and shared by all instances; filled lazily by the
        /// AssemblyVersion property.
        /// </summary>
        static Version assemblyVersion;

        /// <summary>
        /// Capacity read from applicationCustomization.Order at construction; Insert refuses new
        /// sources once Count reaches it and raises Resized instead.
        /// </summary>
        readonly int maxSources;
        readonly IObjectCollection boxHighlighting;
        readonly List<IWorkspaceItem> sources;
        /// <summary>
        /// One entry per line-array source in sources, keyed by that source's Content. Item1 is the
        /// result set the query engine produced for the workspace, and Item2 is the workspace
        /// itself. AddLineArrayAt adds entries; RemoveElement and Connect remove them and dispose
        /// Item1.
        /// </summary>
        readonly Dictionary<AnnotationList, Tuple<IResultSet, IShapeWorkspace>> adapters = new Dictionary<AnnotationList, Tuple<IResultSet, IShapeWorkspace>>();
        readonly List<IdentityGroup> groups;
        readonly IArchiveCodec archiveCodec;
        readonly IProjectInfo applicationCustomization;
        /// <summary>
        /// A single limit object that Selection, HeightLimits and HeightLimit all return; GetOwner
        /// falls back to it when an item has no active grid.
        /// </summary>
        readonly LimitRange defaultHeightLimit;

        IRecordLookup recordLookup;
        IClipFactory clipFactory;
        IMessageBoxFactory messageBoxFactory;
        IPlacement calcSettings;
        ChannelInfo2 soundSourceInput;
        ChannelInfo2 referenceInput;
        ChainConfig globalNetwork;
        bool isLocked;
        /// <summary>
        /// Starts true; Load sets it false when any source fails to load, and IsDirty reports it.
        /// </summary>
        bool loadComplete = true;
        /// <summary>
        /// Last air values passed to Translate, all 0 until then; Attach hands them to each
        /// external source added later.
        /// </summary>
        double temperature;
        double humidity;
        double pressure;
        IInstantiatorTry instantiator;
        IQueryEngine queryEngine;
        IReader reader;
        IItemCollection2<ISectionItem> sectionItems;
        ISelectionSource selectionSource;
        IPluginLookup pluginLookup;

        NodeChangedHandler selectionChanged;
        EventHandler loaded;
        NodeRemovedHandler resized;
        Action<object, ChangeEventArgs> itemMoved;
        Action<object, ChangeArgs> itemRemoved;
        EventHandler saved;

        /// <summary>
        /// Every argument except archiveCodec is checked for null. The remaining collaborators stay
        /// unset until the matching Apply overload is called.
        /// </summary>
        public SoundArray(IPlacement calcSettings, ChannelInfo2 soundSourceInput, ChannelInfo2 referenceInput, ChainConfig globalNetwork, IObjectCollection boxHighlighting, IArchiveCodec archiveCodec, IProjectInfo applicationCustomization)
        {
            Guard.NotNull(calcSettings, "calcSettings");
            Guard.NotNull(soundSourceInput, "soundSourceInput");
            Guard.NotNull(referenceInput, "referenceInput");
            Guard.NotNull(globalNetwork, "globalNetwork");
            Guard.NotNull(boxHighlighting, "boxHighlighting");
            Guard.NotNull(applicationCustomization, "applicationCustomization");
            this.boxHighlighting = boxHighlighting;
            this.globalNetwork = globalNetwork;
            this.soundSourceInput = soundSourceInput;
            this.referenceInput = referenceInput;
            this.calcSettings = calcSettings;
            this.archiveCodec = archiveCodec;
            this.applicationCustomization = applicationCustomization;

            maxSources = applicationCustomization.Order;
            sources = new List<IWorkspaceItem>();
            groups = new List<IdentityGroup>();
            defaultHeightLimit = new LimitRange()
            {
                IsActive = true,
            };
        }

        public event NodeChangedHandler SelectionChanged
        {
            // Lock-free subscription: read the current delegate, build the combined one, and
            // publish it with CompareExchange only if the field still holds what was read. If
            // another thread changed it meanwhile, the loop retries with the new value. The other
            // event accessors follow the same pattern.
            add { var snapshot = selectionChanged; NodeChangedHandler comparand; do { comparand = snapshot; var desired = (NodeChangedHandler)Delegate.Combine(comparand, value); snapshot = System.Threading.Interlocked.CompareExchange(ref selectionChanged, desired, comparand); } while ((object)snapshot != (object)comparand); }
            remove { var snapshot = selectionChanged; NodeChangedHandler comparand; do { comparand = snapshot; var desired = (NodeChangedHandler)Delegate.Remove(comparand, value); snapshot = System.Threading.Interlocked.CompareExchange(ref selectionChanged, desired, comparand); } while ((object)snapshot != (object)comparand); }
        }

        public event EventHandler Loaded
        {
            add { var snapshot = loaded; EventHandler comparand; do { comparand = snapshot; var desired = (EventHandler)Delegate.Combine(comparand, value); snapshot = System.Threading.Interlocked.CompareExchange(ref loaded, desired, comparand); } while ((object)snapshot != (object)comparand); }
            remove { var snapshot = loaded; EventHandler comparand; do { comparand = snapshot; var desired = (EventHandler)Delegate.Remove(comparand, value); snapshot = System.Threading.Interlocked.CompareExchange(ref loaded, desired, comparand); } while ((object)snapshot != (object)comparand); }
        }

        public event NodeRemovedHandler Resized
        {
            add { var snapshot = resized; NodeRemovedHandler comparand; do { comparand = snapshot; var desired = (NodeRemovedHandler)Delegate.Combine(comparand, value); snapshot = System.Threading.Interlocked.CompareExchange(ref resized, desired, comparand); } while ((object)snapshot != (object)comparand); }
            remove { var snapshot = resized; NodeRemovedHandler comparand; do { comparand = snapshot; var desired = (NodeRemovedHandler)Delegate.Remove(comparand, value); snapshot = System.Threading.Interlocked.CompareExchange(ref resized, desired, comparand); } while ((object)snapshot != (object)comparand); }
        }

        public event Action<object, ChangeEventArgs> ItemMoved
        {
            add { var snapshot = itemMoved; Action<object, ChangeEventArgs> comparand; do { comparand = snapshot; var desired = (Action<object, ChangeEventArgs>)Delegate.Combine(comparand, value); snapshot = System.Threading.Interlocked.CompareExchange(ref itemMoved, desired, comparand); } while ((object)snapshot != (object)comparand); }
            remove { var snapshot = itemMoved; Action<object, ChangeEventArgs> comparand; do { comparand = snapshot; var desired = (Action<object, ChangeEventArgs>)Delegate.Remove(comparand, value); snapshot = System.Threading.Interlocked.CompareExchange(ref itemMoved, desired, comparand); } while ((object)snapshot != (object)comparand); }
        }

        /// <summary>
        /// Alias of ItemMoved, so handlers added here receive the relays from OnItemUpdated.
        /// </summary>
        public event Action<object, ChangeEventArgs> Changed
        {
            add { ItemMoved += value; }
            remove { ItemMoved -= value; }
        }

        public event Action<object, ChangeArgs> ItemRemoved
        {
            add { var snapshot = itemRemoved; Action<object, ChangeArgs> comparand; do { comparand = snapshot; var desired = (Action<object, ChangeArgs>)Delegate.Combine(comparand, value); snapshot = System.Threading.Interlocked.CompareExchange(ref itemRemoved, desired, comparand); } while ((object)snapshot != (object)comparand); }
            remove { var snapshot = itemRemoved; Action<object, ChangeArgs> comparand; do { comparand = snapshot; var desired = (Action<object, ChangeArgs>)Delegate.Remove(comparand, value); snapshot = System.Threading.Interlocked.CompareExchange(ref itemRemoved, desired, comparand); } while ((object)snapshot != (object)comparand); }
        }

        public event EventHandler Saved
        {
            add { var snapshot = saved; EventHandler comparand; do { comparand = snapshot; var desired = (EventHandler)Delegate.Combine(comparand, value); snapshot = System.Threading.Interlocked.CompareExchange(ref saved, desired, comparand); } while ((object)snapshot != (object)comparand); }
            remove { var snapshot = saved; EventHandler comparand; do { comparand = snapshot; var desired = (EventHandler)Delegate.Remove(comparand, value); snapshot = System.Threading.Interlocked.CompareExchange(ref saved, desired, comparand); } while ((object)snapshot != (object)comparand); }
        }

        /// <summary>
        /// igwf, igwj and igwg forward to Loaded, Saved and Resized, and the dyd and vg members
        /// below forward to the named public members.
        /// </summary>
        public event EventHandler igwf
        {
            add { Loaded += value; }
            remove { Loaded -= value; }
        }

        public event EventHandler igwj
        {
            add { Saved += value; }
            remove { Saved -= value; }
        }

        public event NodeRemovedHandler igwg
        {
            add { Resized += value; }
            remove { Resized -= value; }
        }

        public int dydf => Count;

        public List<IWorkspaceItem> dydh => Elements;

        public List<IWorkspaceItem> dydi => Elements;

        public bool dydg
        {
            get { return IsLocked; }
            set { IsLocked = value; }
        }

        public bool dydj => CanUndo;

        public bool dydl => IsDirty;

        public bool vgns(IWorkspaceItem item, IShapeWorkspace workspace)
        {
            return Contains(item, workspace);
        }

        public void vgnw()
        {
            Refresh();
        }

        /// <summary>
        /// Lazy read of the executing assembly's version; CheckClientVersion compares library
        /// recommendations against it.
        /// </summary>
        Version AssemblyVersion
        {
            get
            {
                if (assemblyVersion == null)
                {
                    assemblyVersion = Assembly.GetExecutingAssembly().GetName().Version;
                }
                return assemblyVersion;
            }
        }

        public int Count
        {
            get { return sources.Count; }
        }

        public bool IsLocked
        {
            get { return isLocked; }
            // Changing the value re-shows every element through Refresh; setting the same value
            // does nothing. CheckReferenceOverlay only runs its test while this is true.
            set
            {
                if (isLocked == value)
                {
                    return;
                }
                isLocked = value;
                Refresh();
            }
        }

        public List<IWorkspaceItem> Elements
        {
            get { return sources; }
        }

        public List<IdentityGroup> Groups
        {
            get { return groups; }
        }

        /// <summary>
        /// True whenever at least one source is present; Insert and RemoveElement raise Loaded when
        /// this flips.
        /// </summary>
        public bool CanUndo
        {
            get { return Elements.Count > 0; }
        }

        public LimitRange Selection
        {
            get { return defaultHeightLimit; }
        }

        public LimitRange HeightLimits
        {
            get { return defaultHeightLimit; }
        }

        public LimitRange HeightLimit
        {
            get { return defaultHeightLimit; }
        }

        /// <summary>
        /// Merges every source's outline path and returns the box around the union; with no sources
        /// it returns RectangleF.Empty. The first source's path is the accumulator the others are
        /// appended to, unconnected.
        /// </summary>
        public RectangleF GetBounds()
        {
            GraphicsPath graphicsPath = null;
            foreach (IWorkspaceItem source in sources)
            {
                if (graphicsPath == null)
                {
                    graphicsPath = source.GetPath();
                }
                else
                {
                    graphicsPath.AddPath(source.GetPath(), false);
                }
            }
            if (graphicsPath != null)
            {
                return graphicsPath.GetBounds();
            }
            return RectangleF.Empty;
        }

        /// <summary>
        /// Appends item at the end rather than testing membership, and returns whether Insert
        /// accepted it. A line-array source without a workspace gets one from clipFactory, so that
        /// factory must be applied first.
        /// </summary>
        public bool Contains(IWorkspaceItem item, IShapeWorkspace workspace = null)
        {
            if (item is LinearArraySource)
            {
                if (workspace == null)
                {
                    workspace = clipFactory.Create((item as LinearArraySource));
                }
                return AddLineArrayAt((item as LinearArraySource), workspace, Elements.Count);
            }
            return AddSourceAt(item, Elements.Count);
        }

        /// <summary>
        /// Reorders sources in place using SourceBase.CompareByLabel; nothing else changes.
        /// </summary>
        public void ClearSelection()
        {
            sources.Sort(SourceBase.CompareByLabel);
        }

        /// <summary>
        /// Returns the first source with a matching id, or null.
        /// </summary>
        public IWorkspaceItem FindById(Guid id)
        {
            return sources.FirstOrDefault((IWorkspaceItem item) => item.Id.Equals(id));
        }

        /// <summary>
        /// Nothing happens when all three values equal the stored ones, so a first call with 0, 0,
        /// 0 changes nothing. Otherwise the values are stored, and each external source gets them
        /// along with a speed of sound derived from temperature alone.
        /// </summary>
        public void Translate(double temperature, double humidity, double pressure)
        {
            if (this.temperature == temperature && this.humidity == humidity && this.pressure == pressure)
            {
                return;
            }
            this.temperature = temperature;
            this.humidity = humidity;
            this.pressure = pressure;
            foreach (ExternalSoundSource source in sources.OfType<ExternalSoundSource>())
            {
                source.SetAirProperties(temperature, humidity, pressure, AtmosphereModel.SpeedOfSound(this.temperature));
            }
        }

        public void Refresh()
        {
            for (int i = 0; i < Count; i++)
            {
                Elements[i].Show();
            }
        }

        public void Rebuild()
        {
            Refresh();
        }

        /// <summary>
        /// Replaces the inputs, then resets the whole collection. Sources are removed from last to
        /// first, so a removal never shifts an index not yet visited. Then groups, the default
        /// height limit, any leftover adapters (result sets disposed) and the codec are cleared.
        /// Load calls this first, so loading always starts from empty.
        /// </summary>
        public void Connect(ChannelInfo2 soundSourceInput, ChannelInfo2 referenceInput, ChainConfig globalNetwork)
        {
            this.soundSourceInput = soundSourceInput;
            this.referenceInput = referenceInput;
            this.globalNetwork = globalNetwork;
            for (int i = sources.Count - 1; i >= 0; i--)
            {
                RemoveElement(sources[i]);
            }
            groups.Clear();
            Selection.Reset();
            if (adapters.Any())
            {
                foreach (var keyValuePair in adapters)
                {
                    keyValuePair.Value.Item1.Dispose();
                }
            }
            adapters.Clear();
            archiveCodec.Flush();
        }

        /// <summary>
        /// A stored SoundSourceType of 4 selects the instantiator overload without boxHighlighting;
        /// every other value, including a missing key (default 0), passes it. On failure null is
        /// returned with success false; otherwise the new source reads its own settings from store
        /// under prefix.
        /// </summary>
        public IWorkspaceItem LoadSource(DataStore store, IArchiveEntry entry, string prefix, IPlacement placement, out bool success)
        {
            IWorkspaceItem source;
            if (store.GetValue(prefix + ".SoundSourceType", 0) == 4)
            {
                source = instantiator.TryCreate(entry, placement, soundSourceInput, referenceInput, globalNetwork, out success);
            }
            else
            {
                source = instantiator.TryCreate(entry, placement, soundSourceInput, referenceInput, globalNetwork, boxHighlighting, out success);
            }
            if (!success)
            {
                return null;
            }
            source.Assign(store, prefix);
            return source;
        }

        /// <summary>
        /// CreateSource and InsertElement differ only in whether boxHighlighting reaches the
        /// instantiator; neither adds the result to the collection.
        /// </summary>
        public IWorkspaceItem CreateSource(IArchiveEntry entry, IPlacement placement, out bool success)
        {
            return instantiator.TryCreate(entry, placement, soundSourceInput, referenceInput, globalNetwork, boxHighlighting, out success);
        }

        public IWorkspaceItem InsertElement(IArchiveEntry entry, IPlacement placement, out bool success)
        {
            return instantiator.TryCreate(entry, placement, soundSourceInput, referenceInput, globalNetwork, out success);
        }

        /// <summary>
        /// Reads keys relative to prefix; for prefix "P" and i = 2 the database id key is
        /// "P.SoundSource[2].SystemDefinitionDatabaseId". When that value is empty,
        /// ResolveDatabaseId recovers the id from the stored MD5.
        /// </summary>
        public void Load(DataStore store, string prefix)
        {
            Connect(soundSourceInput, referenceInput, globalNetwork);
            int num = store.GetValue(string.Format("{0}.{1}", prefix, "Count"), 0);
            loadComplete = true;
            for (int i = 0; i < num; i++)
            {
                string arg = string.Format("{0}.{1}[{2}]", prefix, "SoundSource", i);
                string name = string.Format("{0}.{1}", arg, "SystemDefinitionDatabaseId");
                string text = store.GetValue(name, "");
                if (string.IsNullOrEmpty(text))
                {
                    text = ResolveDatabaseId(store, prefix, i);
                }
                bool flag = false;
                var projectFile = archiveCodec.Query(text);
                // A source loads only if the archive knows its id and the project file marks both
                // the compatibility property and the property named by
                // applicationCustomization.Version as "true". Anything else counts as a failure.
                if (projectFile.HasValue)
                {
                    ProjectFile file = projectFile.Value;
                    if (file.Properties["FocusCompatibilityV3_1_13"] == "true" && file.Properties[applicationCustomization.Version] == "true")
                    {
                        flag = TryLoadSource(store, prefix, text, i);
                    }
                }
                // Any single failure marks the load incomplete, and only one warning is shown
                // after the loop, however many sources failed.
                if (!flag)
                {
                    loadComplete = false;
                }
            }
            if (!loadComplete)
            {
                ShowLoadWarning();
            }
            // Groups and the default height limit load even when some sources failed, and the
            // limit is forced active afterwards whatever was stored.
            num = store.GetValue(string.Format("{0}.{1}", prefix, "SoundSourceGroups.Count"), 0);
            for (int i = 0; i < num; i++)
            {
                IdentityGroup item = new IdentityGroup();
                item.Load(store, prefix + ".SoundSourceGroups[" + i.ToString() + "]");
                groups.Add(item);
            }
            Selection.LoadFrom(store, prefix + ".DefaultHeightLimit");
            Selection.IsActive = true;
        }

        /// <summary>
        /// Replaces oldItem with newItem at the same index, and does nothing if oldItem is not
        /// present. The label and id are transferred while oldItem is still listed; oldItem is then
        /// removed and disposed before newItem goes in. A line-array replacement gets a fresh
        /// workspace from HitTest.
        /// </summary>
        public void Move(IWorkspaceItem oldItem, IWorkspaceItem newItem)
        {
            int num = Elements.IndexOf(oldItem);
            if (num >= 0)
            {
                AssignLabel(oldItem, newItem);
                CopyId(oldItem, newItem);
                RemoveElement(oldItem);
                if (newItem is LinearArraySource)
                {
                    var lineArray = newItem as LinearArraySource;
                    AddLineArrayAt(lineArray, HitTest(lineArray), num);
                    return;
                }
                AddSourceAt(newItem, num);
            }
        }

        /// <summary>
        /// Same replacement, but the new line array comes from workspace.Payload, which must be a
        /// LinearArraySource, and the given workspace is kept rather than created.
        /// </summary>
        public void Move(IWorkspaceItem oldItem, IShapeWorkspace workspace)
        {
            int num = Elements.IndexOf(oldItem);
            if (num >= 0)
            {
                var lineArray = (LinearArraySource)workspace.Payload;
                AssignLabel(oldItem, lineArray);
                CopyId(oldItem, lineArray);
                RemoveElement(oldItem);
                AddLineArrayAt(lineArray, workspace, num);
            }
        }

        /// <summary>
        /// Only creates a new shape workspace for source through clipFactory; nothing is searched.
        /// </summary>
        public IShapeWorkspace HitTest(LinearArraySource source)
        {
            return clipFactory.Create(source);
        }

        public IWorkspaceItem vgnz(IArchiveEntry entry, IPlacement placement, out bool created)
        {
            return CreateSource(entry, placement, out created);
        }

        public IWorkspaceItem vgoa(IArchiveEntry entry, IPlacement placement, out bool created)
        {
            return InsertElement(entry, placement, out created);
        }

        public void vgoc(IWorkspaceItem item, IWorkspaceItem target)
        {
            Move(item, target);
        }

        public void vgoc(IWorkspaceItem item, IShapeWorkspace target)
        {
            Move(item, target);
        }

        public IShapeWorkspace vgod(LinearArraySource source)
        {
            return HitTest(source);
        }

        public ISourceModel vgos(IWorkspaceItem item)
        {
            return GetParent(item);
        }

        /// <summary>
        /// Does nothing for an item not in the list. Otherwise it drops the relays Attach added and
        /// removes and disposes the line-array adapter, which must exist because AddLineArrayAt
        /// registers it. It then raises SelectionChanged with false, raises Loaded if the list
        /// became empty, and disposes the item last, after handlers have seen it.
        /// </summary>
        public void RemoveElement(IWorkspaceItem item)
        {
            bool flag = CanUndo;
            if (!sources.Remove(item))
            {
                return;
            }
            item.Updated2 -= OnItemUpdated;
            item.Changed -= OnItemChanged;
            item.Completed -= OnItemCompleted;
            item.Progressed -= OnItemProgressed;
            if (item is LinearArraySource)
            {
                var key = ((LinearArraySource)item).Content;
                var resultSet = adapters[key].Item1;
                adapters.Remove(key);
                resultSet.Dispose();
            }
            RaiseSelectionChanged(false, item);
            if (flag != CanUndo)
            {
                RaiseLoaded();
            }
            item.Dispose();
        }

        /// <summary>
        /// Writes each source under prefix.SoundSource[i], plus prefix.SubArrayConfigurations[i]
        /// for line arrays; these are the keys TryLoadSource reads. Enclosures keys are written
        /// without prefix and only once per distinct entry label, so labels A, B, A yield blocks 0
        /// and 1 and a SystemDefinitionCount of 2.
        /// </summary>
        public void Save(DataStore store, string prefix)
        {
            store.SetValue(prefix + ".Count", Count);
            var list = new List<string>();
            for (int num = 0; num < Count; num++)
            {
                var entry = Elements[num].Info.Data;
                string text = entry.Label;
                if (!list.Contains(text))
                {
                    int count = list.Count;
                    store.SetValue($"Enclosures.SystemDefinition[{count}].Filesize", entry.Data.Length);
                    store.SetValue($"Enclosures.SystemDefinition[{count}].Filename", Path.GetFileName(entry.Comment));
                    store.SetValue($"Enclosures.SystemDefinition[{count}].DatabaseId", entry.Label);
                    store.SetBytes($"Enclosures.SystemDefinition[{count}].Data", entry.Data);
                    var view = Elements[num].Info as SystemDefinitionView;
                    if (view != null)
                    {
                        // Installation data and extra library files are embedded only when the
                        // store already carries a non-empty EASEFocusVersion value.
                        if (!string.IsNullOrEmpty(store.GetValue("EASEFocusVersion", "")))
                        {
                            byte[] installationData = view.Library.GetInstallationData();
                            store.SetBytes($"Enclosures.SystemDefinition[{count}].InstallationData", installationData);

                            var files = view.Library.GetFiles();
                            // The main definition file is already saved as Data, so it is dropped
                            // from the list of extra files.
                            files.Remove(Path.GetFileName(entry.Comment));

                            if (files.Count > 0)
                            {
                                var fileIndex = 0;
                                var runtimePath = new InstallPathResolver().Resolve(entry);
                                for (var i = 0; i < files.Count; i++)
                                {
                                    try
                                    {
                                        var basename = Path.ChangeExtension(Path.GetFileName(entry.Comment), ".dll");
                                        var fileName = files[i];
                                        // The library file whose name equals the definition's file
                                        // name with its extension changed to .dll (for example
                                        // "X.abc" gives "X.dll") is stored under the fixed
                                        // placeholder name instead.
                                        if (basename.Equals(files[i]))
                                        {
                                            fileName = "__BASENAME__.dll";
                                        }
                                        store.SetValue($"Enclosures.SystemDefinition[{count}].AdditionalFile[{fileIndex}].Filename", fileName);
                                        // A file that cannot be read or stored is skipped without
                                        // advancing fileIndex, so AdditionalFileCount counts only
                                        // the entries actually written.
                                        store.SetBytes($"Enclosures.SystemDefinition[{count}].AdditionalFile[{fileIndex}].Data", File.ReadAllBytes($"{runtimePath}{Path.DirectorySeparatorChar}{files[i]}"));
                                        ++fileIndex;
                                    }
                                    catch { }
                                }
                                // The count key is written only when at least one extra file
                                // remained after removing the main one.
                                store.SetValue($"Enclosures.SystemDefinition[{count}].AdditionalFileCount", fileIndex);
                            }
                        }
                    }
                    list.Add(text);
                }
                Elements[num].Unassign(store, prefix + ".SoundSource[" + num.ToString() + "]");
                if (Elements[num] is LinearArraySource)
                {
                    adapters[Elements[num].Content].Item2.Unassign(store, prefix + ".SubArrayConfigurations[" + num.ToString() + "]");
                }
            }
            store.SetValue("Enclosures.SystemDefinitionCount", list.Count);
            store.SetValue(prefix + ".SoundSourceGroups.Count", groups.Count);
            for (int i = 0; i < groups.Count; i++)
            {
                groups[i].Save(store, prefix + ".SoundSourceGroups[" + i.ToString() + "]");
            }
            Selection.SaveTo(store, prefix + ".DefaultHeightLimit");
        }

        /// <summary>
        /// Picks the height limit for item: its own grid when that is active, otherwise the shared
        /// default; a null item also gets the default.
        /// </summary>
        public LimitRange GetOwner(IWorkspaceItem item)
        {
            if (item == null)
            {
                return Selection;
            }
            if (item.Grid.IsActive)
            {
                return item.Grid;
            }
            return Selection;
        }

        public LimitRange GetPlacement(IWorkspaceItem item)
        {
            return GetOwner(item);
        }

        /// <summary>
        /// Indexes the dictionary directly, so a key with no adapter throws KeyNotFoundException.
        /// </summary>
        public IResultSet GetView(AnnotationList key)
        {
            return adapters[key].Item1;
        }

        public IResultSet vgog(AnnotationList key) => GetView(key);

        /// <summary>
        /// Replaces the placement that TryLoadSource later passes to LoadSource.
        /// </summary>
        public void Select(IPlacement placement)
        {
            calcSettings = placement;
        }

        /// <summary>
        /// Returns the largest non-NaN length among the sources, starting from 0. An empty list,
        /// all-NaN lengths or only negative lengths therefore give 0; lengths 2.5, NaN, 4 give 4.
        /// </summary>
        public double GetZoom()
        {
            double num = 0.0;
            foreach (IWorkspaceItem item in Elements)
            {
                double num2 = item.GetLength();
                if (!double.IsNaN(num2) && (double.IsNaN(num) || num2 > num))
                {
                    num = num2;
                }
            }
            return num;
        }

        /// <summary>
        /// Each Apply overload stores one collaborator, which must be set before the members that
        /// use it run. The instantiator serves loading and creation, clipFactory and queryEngine
        /// serve line arrays, messageBoxFactory the load warning, recordLookup id recovery, and
        /// sectionItems and reader the overlay check.
        /// </summary>
        public void Apply(IInstantiatorTry instantiator)
        {
            this.instantiator = instantiator;
        }

        public void Apply(IMessageBoxFactory messageBoxFactory)
        {
            this.messageBoxFactory = messageBoxFactory;
        }

        /// <summary>
        /// Stores the argument as the message-box factory by cast, so the object passed must also
        /// implement IMessageBoxFactory.
        /// </summary>
        void IWorkspace.Apply(ITimer timer) => Apply((IMessageBoxFactory)timer);

        public void Apply(IQueryEngine queryEngine)
        {
            this.queryEngine = queryEngine;
        }

        public void Apply(IClipFactory clipFactory)
        {
            this.clipFactory = clipFactory;
        }

        public void Apply(IRecordLookup recordLookup)
        {
            this.recordLookup = recordLookup;
        }

        public void Apply(IReader reader)
        {
            this.reader = reader;
        }

        public void Apply(IItemCollection2<ISectionItem> sectionItems)
        {
            this.sectionItems = sectionItems;
        }

        public void Apply(IPluginLookup pluginLookup)
        {
            this.pluginLookup = pluginLookup;
        }

        public void Apply(ISelectionSource selectionSource)
        {
            this.selectionSource = selectionSource;
        }

        /// <summary>
        /// Reports loadComplete: true until a Load has a source fail.
        /// </summary>
        public bool IsDirty
        {
            get { return loadComplete; }
        }

        /// <summary>
        /// Finds the adapter whose workspace payload is item. With no match it throws, naming the
        /// item's label; SingleOrDefault also throws InvalidOperationException when more than one
        /// adapter matches.
        /// </summary>
        public IDocumentView GetParent(IWorkspaceItem item)
        {
            var tuple = adapters.Values.SingleOrDefault(entry => entry.Item2.Payload == item);
            if (tuple == null)
            {
                throw new InvalidOperationException($"Missing adapter for {item.Label}");
            }
            return tuple.Item2;
        }

        /// <summary>
        /// Returns false when the archive has no entry for the id or the instantiator fails. A line
        /// array gets a new workspace that reads its configuration from SubArrayConfigurations at
        /// the same index before both are added. Every loaded source is appended at the end through
        /// Contains, so list positions fall behind the stored indices once an earlier source has
        /// failed.
        /// </summary>
        bool TryLoadSource(DataStore store, string prefix, string databaseId, int index)
        {
            var entry = archiveCodec.Find(databaseId);
            bool result = false;
            if (!entry.HasValue)
                return result;
            {
                var source = LoadSource(store, entry.Value, string.Format("{0}.{1}[{2}]", prefix, "SoundSource", index), calcSettings,
                    out var flag);
                if (!flag)
                    return result;
                if (source is LinearArraySource)
                {
                    IShapeWorkspace workspace = clipFactory.Create(source as LinearArraySource);
                    workspace.Assign(store, $"{prefix}.SubArrayConfigurations[{index}]");
                    result = Contains(source, workspace);
                }
                else
                {
                    result = Contains(source, null);
                }
            }

            return result;
        }

        /// <summary>
        /// Returns null when the list is empty or no label matches exactly.
        /// </summary>
        IWorkspaceItem FindByLabel(string label)
        {
            if (sources == null || sources.Count == 0)
            {
                return null;
            }
            return sources.FirstOrDefault((IWorkspaceItem item) => item.Label == label);
        }

        /// <summary>
        /// Fallback id lookup: reads the source's stored MD5, finds the Enclosures block with the
        /// same MD5, loads that entry from the store and asks recordLookup for its database id.
        /// Returns an empty string when no block matches.
        /// </summary>
        string ResolveDatabaseId(DataStore store, string prefix, int index)
        {
            string arg = string.Format("{0}.{1}[{2}]", prefix, "SoundSource", index);
            string name = string.Format("{0}.{1}", arg, "SystemDefinitionInfoMD5");
            string checksum = store.GetValue(name, string.Empty);
            int? num = FindEnclosureIndex(store, checksum);
            if (num == null)
            {
                return string.Empty;
            }
            IArchiveEntry entry = archiveCodec.Load(store, num.Value);
            return recordLookup.Lookup(entry).DatabaseId;
        }

        /// <summary>
        /// Scans Enclosures.SystemDefinition[0] up to count minus one in order, returning the first
        /// index whose MD5 matches, or null.
        /// </summary>
        int? FindEnclosureIndex(DataStore store, string checksum)
        {
            int num = store.GetValue("Enclosures.SystemDefinitionCount", 0);
            for (int i = 0; i < num; i++)
            {
                string obj = store.GetValue("Enclosures.SystemDefinition[" + i + "].MD5", "");
                if (checksum == obj)
                {
                    return new int?(i);
                }
            }
            return default;
        }

        static void CopyId(IWorkspaceItem source, IWorkspaceItem target)
        {
            target.Id = source.Id;
        }

        /// <summary>
        /// Shared insertion path; a null item is rejected silently. At capacity the item is neither
        /// attached nor stored, and Resized carries maxSources. Otherwise the item is attached and
        /// inserted at index, then onInserted runs so a line array's adapter exists before
        /// SelectionChanged handlers see the item, and true is returned. Loaded fires when the list
        /// goes from empty to non-empty.
        /// </summary>
        bool Insert(IWorkspaceItem item, int index, Action onInserted)
        {
            bool result = false;
            bool flag = CanUndo;
            if (item != null)
            {
                if (Elements.Count >= maxSources)
                {
                    RaiseResized();
                }
                else
                {
                    Attach(item);
                    sources.Insert(index, item);
                    onInserted();
                    RaiseSelectionChanged(true, item);
                    result = true;
                }
            }
            if (flag != CanUndo)
            {
                RaiseLoaded();
            }
            return result;
        }

        internal bool AddSourceAt(IWorkspaceItem item, int index)
        {
            return Insert(item, index, delegate ()
            {
            });
        }

        /// <summary>
        /// Registers the line array's adapter after insertion: the query engine turns workspace
        /// into a result set, stored together with the workspace under source.Content.
        /// Dictionary.Add rejects a Content key already present.
        /// </summary>
        bool AddLineArrayAt(LinearArraySource source, IShapeWorkspace workspace, int index)
        {
            return Insert(source, index, delegate ()
            {
                var resultSet = queryEngine.Query(workspace);
                adapters.Add(source.Content, new Tuple<IResultSet, IShapeWorkspace>(resultSet, workspace));
            });
        }

        /// <summary>
        /// Shows one OK-only warning box whose text is formatted with the application title.
        /// </summary>
        void ShowLoadWarning()
        {
            MessageBox messageBox = messageBoxFactory.Create();
            messageBox.Buttons = MessageButtons.Ok;
            messageBox.Icon = MessageIcon.Warning;
            messageBox.Caption = BRASATRA.Focus.Strings.setn;
            messageBox.Text = string.Format(BRASATRA.Focus.Strings.seto, applicationCustomization.Title);
            messageBox.Show();
        }

        /// <summary>
        /// Tries the plain label, then "label 1", "label 2" and so on until no source holds it;
        /// with "Top" and "Top 1" taken the result is "Top 2". An item already in the list finds
        /// its own label taken.
        /// </summary>
        string GetUniqueLabel(IWorkspaceItem item)
        {
            int num = 0;
            string text;
            do
            {
                text = (num == 0) ? item.Label : string.Format("{0} {1}", item.Label, num);
                num++;
            }
            while (FindByLabel(text) != null);
            return text;
        }

        /// <summary>
        /// When source.IsLoaded, target keeps its own label made unique, with the old item still
        /// counted; otherwise target takes the source's label verbatim.
        /// </summary>
        void AssignLabel(IWorkspaceItem source, IWorkspaceItem target)
        {
            if (source.IsLoaded)
            {
                target.Label = GetUniqueLabel(target);
                return;
            }
            target.Label = source.Label;
        }

        /// <summary>
        /// Prepares an item before it enters the list. An item with IsLoaded gets a unique label,
        /// and an id another source already holds is reset to Guid.Empty. The item is then shown,
        /// its four events are relayed, and an external source receives the current air values.
        /// </summary>
        void Attach(IWorkspaceItem item)
        {
            if (item.IsLoaded)
            {
                string text = GetUniqueLabel(item);
                if (text != item.Label)
                {
                    item.Label = text;
                }
            }
            if (FindById(item.Id) != null)
            {
                item.Id = default(Guid);
            }
            item.Show();
            item.Updated2 += OnItemUpdated;
            item.Progressed += OnItemProgressed;
            item.Changed += OnItemChanged;
            item.Completed += OnItemCompleted;
            if (item is ExternalSoundSource)
            {
                (item as ExternalSoundSource).SetAirProperties(temperature, humidity, pressure, AtmosphereModel.SpeedOfSound(temperature));
            }
        }

        /// <summary>
        /// Relays an item's Completed event as Saved, with the item as sender.
        /// </summary>
        void OnItemCompleted(object sender, EventArgs e)
        {
            if (saved != null)
            {
                saved(sender, e);
            }
        }

        void RaiseLoaded()
        {
            if (loaded != null)
            {
                loaded(this, new EventArgs());
            }
        }

        /// <summary>
        /// Relays an item's Changed event as ItemRemoved.
        /// </summary>
        void OnItemChanged(object sender, ChangeArgs e)
        {
            if (itemRemoved != null)
            {
                itemRemoved(sender, e);
            }
        }

        /// <summary>
        /// Each check appends a marker to context.Items for the item being checked; the checks are
        /// independent and all three run.
        /// </summary>
        void OnItemProgressed(object sender, SourceCheckContext context)
        {
            CheckHeightLimits(context);
            CheckReferenceOverlay(context);
            CheckClientVersion(context);
        }

        /// <summary>
        /// Checks only an active limit. The lower limit is compared with the bounds'
        /// RightCoordinate and the upper limit with the bottom-left Y, each only when enabled. Each
        /// violation adds one entry carrying the limit value.
        /// </summary>
        void CheckHeightLimits(SourceCheckContext context)
        {
            LimitRange limit = GetOwner(context.Item);
            if (limit.IsActive)
            {
                BoundingBox2 bounds = SystemGeometry.GetBounds(context.Item, 0.0, 0.0);
                if (limit.LowerLimitEnabled && bounds.RightCoordinate < limit.LowerLimit)
                {
                    context.Items.Add(new IProjectElement(PaletteSlot.Slot8, "", "", limit.LowerLimit));
                }
                if (limit.UpperLimitEnabled && bounds.BottomLeft.Y > limit.UpperLimit)
                {
                    context.Items.Add(new IProjectElement(PaletteSlot.Slot7, "", "", limit.UpperLimit));
                }
            }
        }

        /// <summary>
        /// Runs only while locked. It finds the section item sharing the item's payload, reads its
        /// subscription's IsActive, disposes the subscription before acting, and adds an entry when
        /// that flag was set.
        /// </summary>
        void CheckReferenceOverlay(SourceCheckContext context)
        {
            if (IsLocked)
            {
                var sectionItem = sectionItems.Items.FirstOrDefault(candidate => candidate.Payload == context.Item.Payload);
                if (sectionItem != null)
                {
                    ISubscription subscription = reader.Read(sectionItem);
                    bool isActive = subscription.IsActive;
                    subscription.Dispose();
                    if (isActive)
                    {
                        context.Items.Add(new IProjectElement(PaletteSlot.Slot9, "", 0.0, ""));
                    }
                }
            }
        }

        /// <summary>
        /// Adds an entry when the library recommends a "Focus2" client version newer than this
        /// assembly's version; items whose Info is not a SystemDefinitionView are skipped.
        /// </summary>
        void CheckClientVersion(SourceCheckContext context)
        {
            SystemDefinitionView view = context.Item.Info as SystemDefinitionView;
            if (view != null && view.Library.GetRecommendedClientVersion("Focus2").CompareTo(AssemblyVersion) > 0)
            {
                context.Items.Add(new IProjectElement(PaletteSlot.Slot11, "", 0.0, ""));
            }
        }

        /// <summary>
        /// Relays an item's Updated2 event as ItemMoved, which also reaches Changed subscribers.
        /// </summary>
        void OnItemUpdated(object sender, ChangeEventArgs e)
        {
            if (itemMoved != null)
            {
                itemMoved(sender, e);
            }
        }

        /// <summary>
        /// The flag is true for an insertion and false for a removal.
        /// </summary>
        void RaiseSelectionChanged(bool added, IWorkspaceItem item)
        {
            if (selectionChanged != null)
            {
                selectionChanged(this, new ModelChangedArgs(added, item));
            }
        }

        /// <summary>
        /// Resized carries the capacity that blocked the insertion.
        /// </summary>
        void RaiseResized()
        {
            if (resized != null)
            {
                resized(this, new RemoveArgs(maxSources));
            }
        }

    }
}
