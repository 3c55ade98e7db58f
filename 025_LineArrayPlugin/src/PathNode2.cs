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

        // As the beam steering reads a box (IBoxView): the path's start is its acoustic centre and
        // its end a point on its axis; its row (none for the first box of a chain) places it from
        // the box before it and holds the splay angles it may take (degrees, handed on in radians)
        // and the chosen one; its anchor's frame gives its aiming and the point it turns about.
        public bool HasSource => IsEnabled;

        public Point3D AcousticCenter => Start;

        public Point3D AcousticAxis => End;

        public Position3D Position => new Position3D(new Placement(HasRow ? DefaultSolver.ToVector(row.Value.Offset) : new Vector3(0, 0, 0)));

        public Rotation2 Orientation => new Rotation2(header.Anchor.Orientation.Value);

        public Point3D RotationAxis => header.Anchor.Location.Position;

        public IList<double> AllowedRotationAngles => HasRow ? row.Value.Values.Select(value => value.Item2 * Math.PI / 180.0).ToList() : new List<double>();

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

        public string Label
        {
            get
            {
                return header.Text;
            }
        }
    }
}
