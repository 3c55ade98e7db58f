using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using BRASATRA.Focus.Model;

namespace LineArrayPlugin
{
    /// <summary>
    /// The profile of an audience zone: its audience areas (IElement2, built as ProfileLines by
    /// SoundSourceFactory), each a strip across the zone from a start distance and height to an end
    /// distance and height. The zone also calls it Container/Bindings in the shapes (clone, drag
    /// state, refresh). It raises ElementsChanged when areas come or go, AreaChanged when an
    /// area changes, and DataChanged with the crossings of area profiles (Connections) when they
    /// change.
    /// </summary>
    internal class ZoneLayout
    {
        private readonly List<IElement2> elements = new List<IElement2>();
        private readonly SoundSourceFactory factory = new SoundSourceFactory();
        private readonly AudienceZoneBase zone;
        private readonly double defaultStart;
        private readonly double defaultEnd;
        private List<Connection> connections = new List<Connection>();

        /// <summary>
        /// A profile of one area from start to end distance, flat at height 0.
        /// </summary>
        public ZoneLayout(AudienceZoneBase zone, double start, double end)
        {
            this.zone = zone;
            defaultStart = start;
            defaultEnd = end;
        }

        /// <summary>
        /// The profile saved under key by Unassign.
        /// </summary>
        public ZoneLayout(DataStore store, string key, AudienceZoneBase zone)
            : this(zone, 0.0, zone.Size)
        {
            int count = store.Read(key + ".AudienceAreas.Count", 0);
            for (int i = 0; i < count; i++)
            {
                elements.Add(factory.Create(store, AreaKey(key, i), zone));
            }
            connections = FindConnections();
        }

        public event MovingHandler AreaChanged;

        public event ScrollHandler DataChanged;

        public event EventHandler ElementsChanged;

        /// <summary>
        /// Raised with DataChanged, when the crossings (Connections) change.
        /// </summary>
        public event Action xufj;

        public IList<IElement2> Elements => elements.AsReadOnly();

        public IList<IElement2> Items => Elements;

        public int ElementCount => elements.Count;

        public int Count => elements.Count;

        /// <summary>
        /// The points where two areas' profiles cross.
        /// </summary>
        public List<Connection> Connections => new List<Connection>(connections);

        public IElement2 GetElement(int index)
        {
            return elements[index];
        }

        public IElement2 GetAt(int index)
        {
            return elements[index];
        }

        public IElement2 uveb(AudienceZoneBase owner, string name, double start, double end, double startHeight, double endHeight, Alignment3 alignment, bool visible)
            => Add(owner, name, start, end, startHeight, endHeight, alignment, visible);

        public List<GraphicsPath> uveh(double x, double y, Angle2 angle, AudienceZoneBase owner, bool raised)
            => BuildOutlines(x, y, angle, owner, raised);

        public List<Connection> uvep()
        {
            return Connections;
        }

        /// <summary>
        /// Back to the one default area, locked to the zone's depth (it ends where the zone ends).
        /// </summary>
        public void Reset()
        {
            elements.Clear();
            elements.Add(factory.Create(zone, AreaName(0), defaultStart, defaultEnd, 0.0, 0.0, Alignment3.Default, true));
            connections = FindConnections();
            ElementsChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Adds an area from start to end distance, rising from startHeight to endHeight.
        /// </summary>
        public IElement2 AddLine(AudienceZoneBase owner, double start, double end, double startHeight, double endHeight, Alignment3 alignment, bool visible)
        {
            return Add(owner, AreaName(elements.Count), start, end, startHeight, endHeight, alignment, visible);
        }

        public IElement2 Add(AudienceZoneBase owner, string name, double start, double end, double startHeight, double endHeight, Alignment3 alignment, bool visible)
        {
            IElement2 element = factory.Create(owner, name, start, end, startHeight, endHeight, alignment, visible);
            elements.Add(element);
            ElementsChanged?.Invoke(this, EventArgs.Empty);
            OnAreaChanged(element, AudienceAreaChangedTypes.Location, ProjectChangedStage.FromGUI);
            return element;
        }

        public bool Remove(IElement2 element)
        {
            if (!elements.Remove(element))
            {
                return false;
            }
            ElementsChanged?.Invoke(this, EventArgs.Empty);
            OnAreaChanged(element, AudienceAreaChangedTypes.Location, ProjectChangedStage.FromGUI);
            return true;
        }

        /// <summary>
        /// Lets every area follow the zone's new geometry, then updates the crossings.
        /// </summary>
        public void Update()
        {
            foreach (IElement2 element in elements)
            {
                element.Reflow();
            }
            UpdateConnections();
        }

        /// <summary>
        /// The highest point of the profile (0 without areas).
        /// </summary>
        public double GetRadius()
        {
            return elements.Count == 0 ? 0.0 : elements.Max(e => Math.Max(e.Y, e.Scale));
        }

        /// <summary>
        /// The farthest distance any area reaches (0 without areas).
        /// </summary>
        public double GetMaxRadius()
        {
            return elements.Count == 0 ? 0.0 : elements.Max(e => Math.Max(e.X, e.Rotation));
        }

        /// <summary>
        /// The topmost (last added) area containing the point; without exact, a point within half
        /// a unit of an area counts too.
        /// </summary>
        public IElement2 FindElementAt(PointF point, bool exact, AudienceZoneBase owner)
        {
            return FindElementNear(point, exact ? 0.0 : 0.5, owner);
        }

        public IElement2 FindElementNear(PointF point, double tolerance, AudienceZoneBase owner)
        {
            for (int i = elements.Count - 1; i >= 0; i--)
            {
                if (elements[i].Intersects(point.X, point.Y, tolerance))
                {
                    return elements[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Gives the clone (a new zone of the same geometry) copies of these areas.
        /// </summary>
        public void AddClone(AudienceZoneBase clone)
        {
            ZoneLayout copy = new ZoneLayout(clone, defaultStart, defaultEnd);
            foreach (IElement2 element in elements)
            {
                copy.elements.Add(factory.Create(clone, element.Label, element.X, element.Rotation, element.Y, element.Scale, element.Alignment, false));
            }
            copy.connections = copy.FindConnections();
            clone.Layout = copy;
        }

        public void CopyTo(AudienceZoneBase clone)
        {
            AddClone(clone);
        }

        /// <summary>
        /// The areas' distances and heights when a drag starts.
        /// </summary>
        public object CaptureState(AudienceZoneBase owner)
        {
            return elements.Select(e => new double[] { e.X, e.Y, e.Rotation, e.Scale }).ToList();
        }

        /// <summary>
        /// Brings the areas up to the zone's geometry after a drag step, and reports it; a final
        /// refresh reports a finished change.
        /// </summary>
        public void Refresh(AudienceZoneBase owner, bool inProgress)
        {
            Update();
            OnAreaChanged(owner, inProgress ? AudienceAreaChangedTypes.ChangeInProgress | AudienceAreaChangedTypes.Location : AudienceAreaChangedTypes.Location, ProjectChangedStage.Drag);
        }

        public void Refresh(AudienceZoneBase owner, ProjectChangedStage stage)
        {
            Update();
            AudienceAreaChangedTypes types = stage == ProjectChangedStage.FinishedDragging ? AudienceAreaChangedTypes.Location : AudienceAreaChangedTypes.ChangeInProgress | AudienceAreaChangedTypes.Location;
            OnAreaChanged(owner, types, stage);
        }

        /// <summary>
        /// Each area's profile in the vertical cut along the line through (x, y) at angle (the
        /// zone's axis): one line from the area's start to its end, at floor height, or raised by
        /// the area's ear height.
        /// </summary>
        public List<GraphicsPath> BuildOutlines(double x, double y, Angle2 angle, AudienceZoneBase owner, bool raised)
        {
            List<GraphicsPath> paths = new List<GraphicsPath>();
            foreach (IElement2 element in elements)
            {
                double lift = raised ? element.Weight : 0.0;
                PointF start = GeometryMath.ProjectPoint(owner.MeasureAngle(element), owner.MeasureWeight(element), element.Y + lift, x, y, angle);
                PointF end = GeometryMath.ProjectPoint(owner.MeasureRatio(element), owner.MeasureMinimum(element), element.Scale + lift, x, y, angle);
                GraphicsPath path = new GraphicsPath();
                path.AddLine(start, end);
                paths.Add(path);
            }
            return paths;
        }

        /// <summary>
        /// The listener points along the line from (x1, y1) to (x2, y2), one every step, that lie
        /// on an area: at the area's floor height there plus its ear height, owned by the area.
        /// </summary>
        public List<IDeviceInfo> BuildSegments(double x1, double y1, double x2, double y2, Alignment4 alignment, double step)
        {
            List<IDeviceInfo> markers = new List<IDeviceInfo>();
            double length = Math.Sqrt((x2 - x1) * (x2 - x1) + (y2 - y1) * (y2 - y1));
            if (step <= 0.0)
            {
                return markers;
            }
            int count = (int)Math.Floor(length / step);
            for (int i = 0; i <= count; i++)
            {
                double t = length == 0.0 ? 0.0 : i * step / length;
                double x = x1 + (x2 - x1) * t;
                double y = y1 + (y2 - y1) * t;
                foreach (IElement2 element in elements)
                {
                    if (element.Intersects(x, y, 0.0))
                    {
                        markers.Add(new BeamMarker(new Vector32(x, y, element.Distance(x, y, true) + element.Weight), alignment, element));
                    }
                }
            }
            return markers;
        }

        /// <summary>
        /// The listener points of the whole zone, on a grid step apart over its outline: each
        /// grid point on an area, at the area's floor height there plus its ear height; with full,
        /// points within half a step of an area count too. Stops early, with the points so far,
        /// when the worker is cancelled, and reports its progress in percent.
        /// </summary>
        public List<IDeviceInfo> BuildSegmentsAsync(Alignment4 alignment, double step, bool full, System.ComponentModel.BackgroundWorker worker)
        {
            List<IDeviceInfo> markers = new List<IDeviceInfo>();
            if (step <= 0.0)
            {
                return markers;
            }
            RectangleF bounds;
            using (GraphicsPath outline = zone.GetPath())
            {
                bounds = outline.GetBounds();
            }
            double tolerance = full ? step / 2.0 : 0.0;
            int rows = (int)Math.Floor(bounds.Height / step) + 1;
            for (int row = 0; row < rows; row++)
            {
                if (worker != null && worker.CancellationPending)
                {
                    break;
                }
                double y = bounds.Top + row * step;
                for (double x = bounds.Left; x <= bounds.Right; x += step)
                {
                    foreach (IElement2 element in elements)
                    {
                        if (element.Intersects(x, y, tolerance))
                        {
                            markers.Add(new BeamMarker(new Vector32(x, y, element.Distance(x, y, true) + element.Weight), alignment, element));
                        }
                    }
                }
                if (worker != null && worker.WorkerReportsProgress)
                {
                    worker.ReportProgress((row + 1) * 100 / rows);
                }
            }
            return markers;
        }

        /// <summary>
        /// Gives every area that follows the ear height of this kind (sitting, standing, custom)
        /// the new height.
        /// </summary>
        public void ApplyBounds(Alignment3 alignment, double value)
        {
            foreach (IElement2 element in elements.Where(e => e.Alignment == alignment))
            {
                element.Weight = value;
                OnAreaChanged(element, AudienceAreaChangedTypes.Earheight, ProjectChangedStage.FromGUI);
            }
        }

        /// <summary>
        /// Writes the areas under key; the constructor taking a store reads them back.
        /// </summary>
        public void Unassign(DataStore store, string key)
        {
            store.Write(key + ".AudienceAreas.Count", elements.Count);
            for (int i = 0; i < elements.Count; i++)
            {
                elements[i].Unassign(store, AreaKey(key, i));
            }
        }

        private void OnAreaChanged(object sender, AudienceAreaChangedTypes types, ProjectChangedStage stage)
        {
            UpdateConnections();
            AreaChanged?.Invoke(sender, new AudienceAreaChangedEventArgs2(sender, types, stage));
        }

        private void UpdateConnections()
        {
            List<Connection> found = FindConnections();
            bool same = found.Count == connections.Count && found.All(c => connections.Any(c.HasSameFirstNode));
            connections = found;
            if (!same)
            {
                DataChanged?.Invoke(this, new ConnectionList(Connections));
                xufj?.Invoke();
            }
        }

        /// <summary>
        /// Two areas' profiles (distance, height) from (X, Y) to (Rotation, Scale) that cross give
        /// a connection at the crossing.
        /// </summary>
        private List<Connection> FindConnections()
        {
            var found = new List<Connection>();
            for (int i = 0; i < elements.Count; i++)
            {
                for (int j = i + 1; j < elements.Count; j++)
                {
                    var first = new Segment2D(new Point2D(elements[i].X, elements[i].Y), new Point2D(elements[i].Rotation, elements[i].Scale));
                    var second = new Segment2D(new Point2D(elements[j].X, elements[j].Y), new Point2D(elements[j].Rotation, elements[j].Scale));
                    Point2D crossing = default(Point2D);
                    if (first.Intersects(second, ref crossing))
                    {
                        found.Add(new Connection(elements[i], elements[j], new PointF((float)crossing.X, (float)crossing.Y)));
                    }
                }
            }
            return found;
        }

        private static string AreaKey(string key, int index)
        {
            return key + ".AudienceArea" + index.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        private static string AreaName(int index)
        {
            return string.Format(BRASATRA.Focus.Strings.sego, index + 1);
        }
    }
}
