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
    }
}
