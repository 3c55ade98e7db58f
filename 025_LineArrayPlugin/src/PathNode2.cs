using System.Collections.Generic;
using System.Linq;

namespace LineArrayPlugin
{
    internal class PathNode2 : IPath
    {
        private readonly IHeaderItem header;
        private readonly CacheLookup<IRowItem> row;
        private readonly IPathContext context;
        private readonly IPath child;

        /// <summary>A link whose row is given directly (a chain's head passes none).</summary>
        public PathNode2(IHeaderItem headerItem, IRowItem rowItem, IPathContext pathContext)
            : this(headerItem, new CacheLookup<IRowItem>(rowItem), pathContext)
        {
        }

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

        public string Label
        {
            get
            {
                return header.Text;
            }
        }

        /// <summary>The next box of the chain (Child).</summary>
        public IPath Next
        {
            get
            {
                return child;
            }
        }

        /// <summary>
        /// The splay angles of the joint above this box (its row's values); none for the first
        /// box of a chain, which has no joint above it.
        /// </summary>
        public IList<double> Values
        {
            get
            {
                if (!row.HasValue || row.Value == null)
                {
                    return new List<double>();
                }

                return row.Value.Values.Select(value => value.Item2).ToList();
            }
        }

        /// <summary>
        /// The chosen angle of the joint above this box (its row's Index); -1 for the first box,
        /// where setting it does nothing.
        /// </summary>
        public int SelectedIndex
        {
            get
            {
                return row.HasValue && row.Value != null ? row.Value.Index : -1;
            }

            set
            {
                if (row.HasValue && row.Value != null)
                {
                    row.Value.Index = value;
                }
            }
        }
    }
}
