using System;
using System.Collections.Generic;
using System.Linq;

namespace LineArrayPlugin
{
    // The paths are the boxes of the splayable system (IBoxView); 023 names its circuits IPath.
    using IPath = IBoxView;

    internal class PathNode2 : IPath
    {
        private readonly IHeaderItem header;
        private readonly CacheLookup<IRowItem> row;
        private readonly IPathContext context;
        private readonly IPath child;

        public PathNode2(IHeaderItem headerItem, CacheLookup<IRowItem> rowItem, IPathContext pathContext)
        {
            header = headerItem;
            row = rowItem;
            context = pathContext;
            // The whole chain is built here at once: one child per Body link, each with that body
            // as its row and this header's Anchor as its context.
            if (header.Body != null)
            {
                child = new PathNode2(header.Body.Parent, new CacheLookup<IRowItem>(header.Body), header.Anchor);
            }
        }

        /// <summary>A chain's first box, which has no row, or a box with its row.</summary>
        public PathNode2(IHeaderItem headerItem, IRowItem rowItem, IPathContext pathContext)
            : this(headerItem, rowItem == null ? CacheLookup<IRowItem>.Miss() : CacheLookup<IRowItem>.Hit(rowItem), pathContext)
        {
        }

        public bool IsEnabled
        {
            get
            {
                return header.IsOpen;
            }
        }

        /// <summary>
        /// Start and End are swapped relative to the header, so a path runs from the header's End
        /// to its Start.
        /// </summary>
        public IPosition Start
        {
            get
            {
                return header.End;
            }
        }

        public IPosition End
        {
            get
            {
                return header.Start;
            }
        }

        public Extent Bounds
        {
            get
            {
                // A new Extent is built from the anchor on every read.
                return new Extent(new RenderCommand(header.Anchor.mtgm.nbxb, header.Anchor.mtgm.nbxc));
            }
        }

        public IPath Child
        {
            get
            {
                return child;
            }
        }

        // As the beam steering (023's fit) reads a box (IBoxView), in the array's frame as the
        // rigging hangs its elements (x forward, z up): the box's point, where it hangs and where
        // the data engine places its sound, is its acoustic centre; its axis points forward, and
        // a splay angle turns it about the lateral axis (y: a positive angle tilts it down, as the
        // rigging's markers do). Position is where it hangs in the frame of the box above (the
        // context's point, which the anchor holds a quarter turn on, and that box's tilt: this
        // box's less its own splay), or from the array's point for a chain's first box. Its row
        // holds the splay angles it may take and the chosen one (degrees, handed on in radians);
        // the first box has no row and keeps the tilt it has.
        public bool HasSource => IsEnabled;

        public Point3D AcousticCenter => new Point3D(0, 0, 0);

        public Point3D AcousticAxis => new Point3D(1, 0, 0);

        public Position3D Position
        {
            get
            {
                Location2 point = Element.Position;
                if (context == null)
                {
                    return new Position3D(new Placement(new Vector3(point.X, point.Y, point.Z)));
                }
                Point3D above = context.Location.Position;
                double x = point.X - above.Y, y = point.Y + above.X, z = point.Z - above.Z;
                double tilt = Tilt - Element.SplayAngleRad;
                return new Position3D(new Placement(new Vector3(x * Math.Cos(tilt) - z * Math.Sin(tilt), y, x * Math.Sin(tilt) + z * Math.Cos(tilt))));
            }
        }

        public Rotation2 Orientation => new Rotation2(header.Anchor.Orientation.Value);

        public Point3D RotationAxis => new Point3D(0, 1, 0);

        public IList<double> AllowedRotationAngles => HasRow ? row.Value.Values.Select(value => value.Item2 * Math.PI / 180.0).ToList() : new List<double> { Tilt };

        public IList<double> Values => AllowedRotationAngles;

        public int RotationIndex
        {
            get { return HasRow ? row.Value.Index : 0; }
            set
            {
                if (HasRow)
                {
                    row.Value.Index = value;
                }
            }
        }

        public int SelectedIndex
        {
            get { return RotationIndex; }
            set { RotationIndex = value; }
        }

        public IBoxView Next => Child;

        public IBoxView nyyf => Child;

        public string nyyg => Label;

        private bool HasRow => row != null && row.HasValue && row.Value != null;

        private ArrayElement Element => (ArrayElement)((IPayloadHolder)header).Payload;

        /// <summary>How far the box is tilted down (radians).</summary>
        private double Tilt => -Element.Origin.Elevation.Radians;

        public string Label
        {
            get
            {
                return header.Text;
            }
        }
    }
}
