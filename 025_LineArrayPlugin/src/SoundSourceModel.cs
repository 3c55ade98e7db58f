/*
 * Presents a workspace item as a section with one header and one splay-angle row per ArrayElement
 * in the host model, and keeps them in step with that collection's add and remove events. When the
 * model holds exactly one ArrayGeometry, a placeholder header is added and its Body follows the
 * first element's row in key order. The first PoseRecord's position and orientation are mirrored
 * into Owner, and edits made to Owner are pushed on to the item's controller. TextChanged is
 * raised when a style update changes the item's label.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace LineArrayPlugin
{
    internal class SoundSourceModel : ISourceEntry, ISectionItem, IPayloadHolder, IKeyed
    {
        public SoundSourceModel(IWorkspaceItem workspaceItem)
        {
            // Row events are wired before the initial AddElements, so the Commit at its end passes
            // the first rows through OnRowsAdded.
            rows.ItemsAdded += OnRowsAdded;
            rows.ItemsRemoved += OnRowsRemoved;
            IWorkspaceItem source = workspaceItem;
            item = source;
            currentText = source.Label;
            var geometries = source.Host.Model.GetCollection<ArrayGeometry>().Snapshot();
            // The placeholder exists only when there is exactly one geometry, and it stays null
            // when there are none or several.
            if (geometries.Count == 1)
            {
                placeholder = new AcousticPlaceholderViewModel(geometries.Single() as AcousticComponent);
                headers.Add(placeholder);
            }
            poses = source.Host.Model.GetCollection<PoseRecord>();
            elements = source.Host.Model.GetCollection<ArrayElement>();
            AddElements(elements.Snapshot());
            var elementSnapshot = elements.Snapshot();
            elements.ItemsAdded += OnElementsAdded;
            elements.ItemsRemoved += OnElementsRemoved;
            poses.ItemPropertiesChanged += OnPosesChanged;
            var poseSnapshot = poses.Snapshot();
            SubscribePosition();
            SubscribeOrientation();
            SubscribeItem();
            // Forces both pose parts to be copied once so Owner starts from the current pose; this
            // needs at least one PoseRecord, because UpdatePose calls First.
            UpdatePose(true, true);
        }
        /// <summary>
        /// Maps each element to its header, which is also its component view model; RemoveElements
        /// looks elements up here without checking, so an unknown element throws.
        /// </summary>
        private readonly Dictionary<ArrayElement, IHeaderItem> headersByElement = new Dictionary<ArrayElement, IHeaderItem>();
        /// <summary>
        /// Sorted by KeyComparer. Body chaining (RelinkBodies) relies on this order: each
        /// component's Body is the row of the next key.
        /// </summary>
        private readonly SortedDictionary<ArrayElement, AcousticComponentViewModel> componentsByElement = new
SortedDictionary<ArrayElement, AcousticComponentViewModel>(new KeyComparer());
        /// <summary>
        /// Every element added through AddElements gets a row here; RelinkBodies and the
        /// placeholder update cast these rows back to SplayAngleViewModel.
        /// </summary>
        private readonly Dictionary<ArrayElement, IRowItem> rowsByElement = new Dictionary<ArrayElement, IRowItem>();
        /// <summary>
        /// Rows are batched in the connector group and released by Commit at the end of each add or
        /// remove pass.
        /// </summary>
        private readonly ConnectorGroup<IRowItem, HashSet<IRowItem>> rows = new ConnectorGroup<IRowItem, HashSet<IRowItem>>(); private readonly HashSet<IHeaderItem> headers = new HashSet<IHeaderItem>();
        private readonly HashSet<IViewport> views = new HashSet<IViewport>();
        private void SubscribePosition() { Owner.Position.Changed += OnPositionChanged; }
        private void UnsubscribePosition() { Owner.Position.Changed -= OnPositionChanged; }
        private void SubscribeOrientation() { Owner.Orientation.Changed += OnOrientationChanged; }
        private void UnsubscribeOrientation() { Owner.Orientation.Changed -= OnOrientationChanged; }
        /// <summary>
        /// Pushes Owner's new position to the controller's owner; the null-conditional skips this
        /// when the item has no controller.
        /// </summary>
        private void OnPositionChanged() { item.Controller?.Owner.Position.CopyFrom(Owner.Position); }
        private void OnOrientationChanged() { item.Controller?.Owner.Orientation.CopyFrom(Owner.Orientation); }
        public DefaultSolver Owner { get; } = new DefaultSolver();
        public IEnumerable<IHeaderItem> Headers { get { return headers; } }
        public object Payload { get { return item; } }
        public IEnumerable<IRowItem> Rows { get { return rows; } }
        public Point3D Start { get { return new Point3D(1, 0, 0); } }
        public Point3D End { get { return new Point3D(0, 0, 1); } }
        /// <summary>
        /// The label comes straight from the item, and setting it always throws.
        /// </summary>
        public string Text { get { return item.Label; } set { throw new ArgumentException("Readonly!"); } }
        public IEnumerable<IViewport> Views { get { return views; } }
        public string Title { get { return item.Info.Title; } }
        public IHeaderItem Header { get; private set; }
        public event Action<IEnumerable<IHeaderItem>> HeadersAdded;
        public event Action<IEnumerable<IHeaderItem>> HeadersRemoved;
        public event Action<IEnumerable<IRowItem>> RowsAdded;
        public event Action<IEnumerable<IRowItem>> RowsRemoved;
        public event Action<string> TextChanged;
        public event Action<IEnumerable<IViewport>> ViewsAdded;
        public event Action<IEnumerable<IViewport>> ViewsRemoved;
        /// <summary>
        /// The section is read-only, so a rebuild request always throws.
        /// </summary>
        public void Rebuild() { throw new ArgumentException("Readonly!"); }
        public TiltHandling Layout { get { return TiltHandling.Locked; } }
        public AnnotationList Key { get { return item.Content; } }
        private void SubscribeItem()
        {
            item.Updated2 += OnItemUpdated;
        }
        /// <summary>
        /// Only style changes that actually alter the label raise TextChanged; currentText holds
        /// the last label raised and is used to drop repeats.
        /// </summary>
        private void OnItemUpdated(object sender, ChangeEventArgs args)
        {
            if (args.Kind != ChangeFlags.Style)
                return;
            if (item.Label == currentText)
                return;
            currentText = item.Label;
            EventHelper.Raise(TextChanged, currentText);
        }
        private void OnElementsRemoved(IEnumerable<ArrayElement> removed) { RemoveElements(removed); }
        private void OnElementsAdded(IEnumerable<ArrayElement> added) { AddElements(added); }
        /// <summary>
        /// Clears the element from all three maps and the row group, and drops Header if the
        /// element was the context element, then repairs the chain and the placeholder once for the
        /// whole batch.
        /// </summary>
        private void RemoveElements(IEnumerable<ArrayElement> removed)
        {
            var removedHeaders = new List<IHeaderItem>();
            foreach (var element in removed)
            {
                headers.Remove(headersByElement[element]);
                removedHeaders.Add(headersByElement[element]);
                headersByElement.Remove(element);
                componentsByElement.Remove(element);
                if (rowsByElement.ContainsKey(element))
                {
                    rows.Remove(rowsByElement[element]);
                    rowsByElement.Remove(element);
                }
                if (element == contextElement) { contextElement = null; Header = null; }
            }
            // The chain is relinked in key order. Example: for A→B→C, removing B leaves A→C, and
            // removing C leaves B last with Body null.
            RelinkBodies();
            // The placeholder now points at the row of the new first key, or at nothing if no
            // components are left.
            if (placeholder != null)
                placeholder.Body = componentsByElement.Count > 0 ? (SplayAngleViewModel)rowsByElement[componentsByElement.Keys.First()] : null;
            EventHelper.Raise(HeadersRemoved, removedHeaders);
            rows.Commit();
        }
        /// <summary>
        /// Creates a component header and a splay row for each element and registers both. A
        /// duplicate element makes the dictionary Add throw.
        /// </summary>
        private void AddElements(IEnumerable<ArrayElement> added)
        {
            var addedHeaders = new List<IHeaderItem>();
            foreach (var element in added)
            {
                var component = new AcousticComponentViewModel(element, false);
                headersByElement.Add(element, component);
                componentsByElement.Add(element, component);
                headers.Add(component);
                addedHeaders.Add(component);
                var row = new SplayAngleViewModel(item.Host.Model, element, component, item);
                // The first element's row in key order also becomes the placeholder's body.
                if (componentsByElement.Keys.First() == element && placeholder != null)
                    placeholder.Body = row;
                // The element matching the item's context becomes Header and is remembered, so
                // that removing it later clears Header.
                if (element == item.Context) { Header = component; contextElement = element; }
                rowsByElement.Add(element, row);
                rows.Add(row);
                // The chain is relinked after each insert, because a new key can land anywhere in
                // the sorted order.
                RelinkBodies();
            }
            EventHelper.Raise(HeadersAdded, addedHeaders);
            rows.Commit();
        }
        private void OnPosesChanged(IEnumerable<Tuple<PoseRecord, PropertyChangedEventArgs>> changes)
        {
            // Only property names are used, so a batch that touches several records collapses into
            // at most one position update and one orientation update.
            string[] propertyNames = changes.Select(change =>
change.Item2.PropertyName).ToArray();
            if (propertyNames.Any() == false)
                return; UpdatePose(propertyNames.Contains("Position"),
propertyNames.Contains("Orientation")); }
        /// <summary>
        /// Each flag reads the first PoseRecord, so the pose collection must not be empty.
        /// </summary>
        private void UpdatePose(bool positionChanged, bool orientationChanged)
        {
            if (positionChanged)
            {
                // Owner's change handler is detached while copying, so the value read from the
                // pose is not pushed back into the controller by OnPositionChanged.
                UnsubscribePosition();
                Owner.Position.CopyFrom(new Placement(GeometryExtensions.ToAxisVector(poses.Snapshot().First().Position)));
                SubscribePosition();
            }
            if (orientationChanged)
            {
                UnsubscribeOrientation();
                var orientation = poses.Snapshot().First().Orientation;
                // The orientation is rotated by a quarter turn counter-clockwise, then inverted,
                // before it is stored in Owner.
                Owner.Orientation.CopyFrom(GeometryExtensions.InvertRotation(GeometryExtensions.RotateQuarterCcw(orientation)));
                SubscribeOrientation();
            }
        }
        /// <summary>
        /// Sets each component's Body to the row of the next key, and the last component's Body to
        /// null; for keys A, B and C, this gives A→rowB, B→rowC and C→null.
        /// </summary>
        private void RelinkBodies()
        {
            var keys = componentsByElement.Keys.ToList();
            for (int i = 0; i < keys.Count; i++)
                componentsByElement[keys[i]].Body = i + 1 < keys.Count ? (SplayAngleViewModel)rowsByElement[keys[i + 1]] : null;
        }
        private void OnRowsAdded(IEnumerable<IRowItem> added)
        {
            EventHelper.Raise(RowsAdded, added);
        }
        private void OnRowsRemoved(IEnumerable<IRowItem> removed)
        {
            EventHelper.Raise(RowsRemoved, removed);
        }
        private readonly IWorkspaceItem item; private string currentText;
        private ArrayElement contextElement;
        private readonly ObservableCollection<ArrayElement> elements;
        private readonly ObservableCollection<PoseRecord> poses;
        private readonly AcousticPlaceholderViewModel placeholder;
    }
}
