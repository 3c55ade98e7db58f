using System.Collections.Generic;
using System.Linq;

namespace LineArrayPlugin
{
    // The paths are the boxes of the splayable system (IBoxView); 023 names its circuits IPath.
    using IPath = IBoxView;
    using BoundingBox = DefaultSolver;

    internal class PathCollection : IPathCollection
    {
        // As the beam steering reads the source (ISystemView): its chains are its boxes, its
        // section's placement its transform, Position the point it turns about, and its layout
        // setting its tilt handling; turning and rebuilding are Advance and Reset.
        public IList<IBoxView> Boxes => paths;

        public DefaultSolver Transform => section.Owner;

        public Point3D RotationAxis => Position;

        public TiltHandling Tilt => Settings;

        public void Rotate(double angle)
        {
            Advance(angle);
        }

        public void RefreshSystem()
        {
            Reset();
        }

        private readonly ISectionItem section;

        public PathCollection(ISectionItem sectionItem)
        {
            paths = new List<IPath>();
            section = sectionItem;
            // Gathers each header that some header's Body points back to as its Parent, meaning it
            // sits inside a chain.
            IEnumerable<IHeaderItem> nodes = from r in section.Headers
                                             select r.Body into r
                                             where r != null
                                             select r.Parent;
            // Only headers that no Body refers to start a path, and each PathNode2 follows Body
            // links for the rest; Except also drops duplicate headers.
            foreach (IHeaderItem node in sectionItem.Headers.Except(nodes))
            {
                paths.Add(new PathNode2(node, (IRowItem)null, (IPathContext)null));
            }
            // Removes chains in which no node is open. i is stepped back after a removal so that
            // the item shifted into slot i is still checked.
            for (int i = 0; i < paths.Count; i++)
            {
                bool flag = false;
                IPath current = paths[i];
                flag |= current.IsEnabled;
                while (current.Child != null)
                {
                    current = current.Child;
                    flag |= current.IsEnabled;
                }
                if (!flag)
                {
                    paths.RemoveAt(i);
                    i--;
                }
            }
        }

        private IList<IPath> paths;

        public void Advance(double angle)
        {
            Clock.crte(new RenderCommand(Position, angle));
        }

        public void Reset()
        {
            section.Rebuild();
        }

        public void Refresh()
        {
            Reset();
        }

        /// <summary>
        /// The chains of joints: for every chain, the box below its first one (the first box with
        /// a joint above it), where the chain has one.
        /// </summary>
        public IList<IPath> Paths
        {
            get
            {
                return paths.Where(path => path.Child != null).Select(path => path.Child).ToList();
            }
        }

        public IList<IPath> Items
        {
            get
            {
                return paths;
            }
        }

        public BoundingBox Clock
        {
            get
            {
                return section.Owner;
            }
        }

        public IPosition Position
        {
            get
            {
                // Recomputed from the section's Start and End on every read.
                IPosition item = section.Start.qbyr(section.End);
                return RenderHelper.ydty(Clock, item);
            }
        }

        public IPathSettings Settings
        {
            get
            {
                return section.Layout;
            }
        }
    }
}
