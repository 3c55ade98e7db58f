/*
 * Presents an audience zone as an editable container. Each layout element is wrapped in a
 * ZoneSourceView, the views form Children in layout order, and a solver places the zone in the
 * plane. HandleChanged flags decide whether to move the frame, rebuild probe markers or deselect.
 * ZoneChanged types cover size, label and orientation, and trigger a resync of sources when the
 * GUI changes the profile. SyncSources keeps _sources and Children aligned with the layout and
 * reports the difference through ItemsAdded and ItemsRemoved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BRASATRA.Focus.Model;


namespace LineArrayPlugin
{
    internal class AcousticZoneViewModel : IItemContainer, IPayloadHolder
    {

        /// <summary>
        /// Keys are the views handed out as Children, and values are the layout elements they wrap.
        /// </summary>
        private readonly Dictionary<ZoneSourceView, IElement2> _sources;
        private readonly CoordinateFrame _frame;
        private readonly AudienceZoneBase _zone;
        private readonly DefaultSolver _solver;
        private string _label;
        private ICollection<EdgeLoop> _shapes;
       
        /// <summary>
        /// Any of these flags moves the zone's frame. ProfileChanged is included because the
        /// rotation angle is read from the zone's orientation.
        /// </summary>
        private static readonly AudienceZoneBase.ZoneChangeFlags[] FrameFlags =
            {
                AudienceZoneBase.ZoneChangeFlags.XChanged,
                AudienceZoneBase.ZoneChangeFlags.YChanged,
                AudienceZoneBase.ZoneChangeFlags.OrientationChanged,
                AudienceZoneBase.ZoneChangeFlags.ReferenceChanged,
                AudienceZoneBase.ZoneChangeFlags.ProfileChanged,
            };

        /// <summary>
        /// These flags change the zone's outline. ProfileChanged is in both arrays, so a profile
        /// change both moves the frame and rebuilds markers.
        /// </summary>
        private static readonly AudienceZoneBase.ZoneChangeFlags[] ShapeFlags =
            {
                AudienceZoneBase.ZoneChangeFlags.ProfileChanged,
                AudienceZoneBase.ZoneChangeFlags.LayoutChanged,
                AudienceZoneBase.ZoneChangeFlags.SizeChanged,
                AudienceZoneBase.ZoneChangeFlags.AreaChanged
            };

        private ICollection<IEditableItem> _children;
        public event Action<string> TextChanged;

        public event Action<IEnumerable<IEditableItem>> ItemsRemoved;

        public event Action<IEnumerable<IEditableItem>> ItemsAdded;
        
        public event Action Selected;

        public event Action Deselected;
       
        internal AcousticZoneViewModel(AudienceZoneBase zone)
        {
            _solver          = new DefaultSolver();
            _zone            = zone;
            _zone.HandleChanged += OnZoneHandleChanged;
            _zone.ZoneChanged   += OnZoneChanged;
            // The views must exist before RebuildChildren, which looks up each layout element
            // among the values; First throws if one is missing.
            _sources         = _zone.Layout.Elements.ToDictionary(element => new ZoneSourceView(element, zone));
            RebuildChildren();
            _zone.Layout.ElementsChanged += OnElementsChanged;
            var plane = new Plane3D(new Point3D(0, 1, 0), 0);
            // _frame is set only here, so Size always returns this same frame; only the solver
            // moves afterwards.
            _frame = new CoordinateFrame(plane, Point3D.Zero(), new Point3D(1, 0, 0));
            UpdateFrame();
            _shapes = _zone.CreateProbeMarkers();
            _label = _zone.Label;
        }

        public DefaultSolver Owner => _solver;
        public ICollection<IEditableItem> Children => _children;

        public string Text
        {
            get => _zone.Label;
            set
            {
                _zone.Label = value;
                _zone.RaiseZoneChanged(this, AudienceZoneChangedTypes.Metadata, ProjectChangedStage.None);
            }
        }

        public CoordinateFrame Size        => _frame;
        public object Payload => _zone;
        public ICollection<EdgeLoop> Shapes => _shapes;
        public double Scale => _zone.Size;
        public Point3D Position => new Point3D(1, 0, 0);
        public FrameInfo Key => _zone.Content;

        public void Update() => _zone.RaiseZoneChanged(this, AudienceZoneChangedTypes.All, ProjectChangedStage.FromGUI);

        public double Measure(IEditableItem item, double x, double y)
        {
            // The point (x, y) is lifted to z = 0 and passed through the solver's Transform, then
            // the distance is measured from the local X and Y to the wrapped element. The item
            // must be one of the views in Children: any other value makes the cast null or misses
            // the key, and the dictionary lookup throws.
            var local = _solver.Transform(new Point3D(x, y, 0));
            return _sources[item as ZoneSourceView].Distance(local.X, local.Y, false);
        }

        public IValueControl Input => _zone.Coordinates;

        private void RaiseSelected()
        {
            Selected?.Invoke();
        }
        
        private void RaiseItemsAdded(IEditableItem[] items)
        {
            // Empty batches are dropped, so a sync that changes nothing raises no event.
            if (!items.Any())
            {
                return;
            }

            ItemsAdded?.Invoke(items);
        }
        
        private void RaiseItemsRemoved(IEditableItem[] items)
        {
            if (!items.Any())
            {
                return;
            }

            ItemsRemoved?.Invoke(items);
        }

        private void SyncSources()
        {
            // Layout elements that have no view yet each get a fresh one. Removed entries are
            // collected into a list before any edit, so the dictionary is not modified while it is
            // being enumerated.
            var added = _zone.Layout.Elements.Except(_sources.Values)
                           .ToDictionary(CreateSource);

            var removed = _sources.Where(IsRemoved)
                           .Select(entry => entry.Key)
                           .ToList();
            foreach (var source in removed)
            {
                _sources.Remove(source);
            }
            foreach (var entry in added)
            {
                _sources.Add(entry.Key, entry.Value);
            }

            // Children is rebuilt before the events fire, so handlers already see the new list.
            // Example: the layout goes from [a, b] to [b, c]. a's view is dropped and c gets a new
            // view, Children becomes [view b, view c], ItemsAdded carries c's view and
            // ItemsRemoved carries a's view.
            RebuildChildren();
            RaiseItemsAdded(added.Select(entry => entry.Key).ToArray());
            RaiseItemsRemoved(removed.ToArray());
        }
        
        private void RebuildChildren()
        {
            // Each rebuild makes a new collection, so a Children reference taken earlier keeps the
            // old list.
            _children = new System.Collections.ObjectModel.Collection<IEditableItem>();
            foreach (var element in _zone.Layout.Elements)
            {
                _children.Add(_sources.Keys.First(source => _sources[source] == element));
            }
        }

        private void OnElementsChanged(object sender, EventArgs e)
        {
            SyncSources();
        }

        private void OnZoneHandleChanged(AudienceZoneBase.ZoneChangeFlags flags)
        {
            UpdateFrameIfNeeded (flags);
            RefreshShapesIfNeeded (flags);
            // Order matters here. SizeChanged is also a shape flag, so RefreshShapes raises
            // Selected first and Deselected follows.
            RaiseDeselectedOnResize (flags);
        }

        private void RaiseDeselectedOnResize(AudienceZoneBase.ZoneChangeFlags flags)
        {
            if (flags.HasFlag (AudienceZoneBase.ZoneChangeFlags.SizeChanged))
            {
                EventHelper.Raise (Deselected);
            }
        }

        private void UpdateFrameIfNeeded(AudienceZoneBase.ZoneChangeFlags flags)
        {
            // Flags can combine several bits, and any one listed bit is enough. Example: XChanged
            // | SizeChanged moves the frame, rebuilds markers and raises Deselected.
            if (!FrameFlags.Any(flag => flags.HasFlag(flag)))
            {
                return;
            }
            
            UpdateFrame();
        }
        
        private void RefreshShapesIfNeeded(AudienceZoneBase.ZoneChangeFlags flags)
        {
            if (!ShapeFlags.Any(flag => flags.HasFlag(flag)))
            {
                return;
            }

            RefreshShapes();
        }
        
        private void OnZoneChanged(object sender, AudienceZoneChangedEventArgs2 args)
        {
            if (args.ChangeType.HasFlag (AudienceZoneChangedTypes.Size))
            {
                RefreshShapes();
            }

            if (args.ChangeType.HasFlag (AudienceZoneChangedTypes.Metadata) &&
                _label != _zone.Label)
            {
                // _label holds the last label announced, so TextChanged fires only when the zone's
                // label differs from it.
                _label = _zone.Label;
                EventHelper.Raise (TextChanged, _label);
            }
            
            if (args.ChangeType.HasFlag(AudienceZoneChangedTypes.Orientation))
            {
                UpdateFrame();
            }

            // Sources are resynced only for profile changes at the FromGUI stage. The handler is
            // then removed and added again. If _zone.Layout now returns a different layout, this
            // attaches the handler to it; on the same layout the pair leaves the count of
            // subscriptions unchanged.
            if (args.ChangeType.HasFlag(AudienceZoneChangedTypes.Profile) &&
                args.Stage == ProjectChangedStage.FromGUI)
            {
                SyncSources();
                _zone.Layout.ElementsChanged -= OnElementsChanged;
                _zone.Layout.ElementsChanged += OnElementsChanged;
            }
        }

        private void RefreshShapes()
        {
            // Markers are recreated from the zone and every view is invalidated before Selected is
            // raised.
            _shapes = _zone.CreateProbeMarkers();
            foreach (var entry in _sources)
            {
                entry.Key.Invalidate();
            }

            RaiseSelected();
        }

        /// <summary>
        /// The solver places the zone at (Left, Top) in the plane and turns it about the z axis by
        /// the zone's orientation.
        /// </summary>
        private void UpdateFrame()
        {
            // Example: Left 2, Top 3 and an orientation of 90 degrees give translation (2, 3, 0)
            // and angle π/2, about 1.571. The axis is reset to z on every call.
            _solver.Translation.Position = new Point3D(_zone.Left,
                                                 _zone.Top,
                                                 0);
            _solver.Rotation.Axis = new Point3D(0,
                                                 0,
                                                 1);
            _solver.Rotation.Angle = _zone.Orientation.Radians;
        }

        private ZoneSourceView CreateSource(IElement2 element)
        {
            return new ZoneSourceView(element, _zone);
        }

        private bool IsRemoved(KeyValuePair<ZoneSourceView, IElement2> entry)
        {
            return !_zone.Layout.Elements.Contains(entry.Value);
        }
    }
}
