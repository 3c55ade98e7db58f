using System.Linq;
using S4.Geometry;

namespace LineArrayPlugin
{
    internal class BoundsCalculator : IVectorSource
    {
        private readonly IItemCollection2<ISectionItem> sourceCollection;
        private readonly IFormattingFactory boxFactory;

        public BoundsCalculator(IItemCollection2<ISectionItem> sourceCollection, IFormattingFactory boxFactory)
        {
            Guard.NotNull(sourceCollection, nameof(sourceCollection));
            Guard.NotNull(boxFactory, nameof(boxFactory));

            this.sourceCollection = sourceCollection;
            this.boxFactory = boxFactory;
        }

        /// <summary>
        /// An empty collection yields a zero box at the origin (RectangleF.Empty to its reader). Otherwise takes the minimum Left and Top and
        /// the maximum Right and Bottom, so boxes (0,0)-(2,1) and (1,-1)-(3,4) give (0,-1)-(3,4).
        /// </summary>
        public BoundingBox2 GetBounds()
        {
            if (!sourceCollection.Items.Any())
            {
                return new BoundingBox2(default(Point2D), 0, 0);
            }

            // Materialized once, so the four aggregate passes do not recreate the boxes.
            var boxes = sourceCollection.Items.Select(GetBox).ToArray();
            return new BoundingBox2(
                new Point2D(boxes.Min(box => box.Left), boxes.Min(box => box.Top)),
                new Point2D(boxes.Max(box => box.Right), boxes.Max(box => box.Bottom))
                );
        }

        public BoundingBox2 Compute()
        {
            return GetBounds();
        }

        private FormattingStyle GetBox(ISectionItem source)
        {
            return boxFactory.Create(source).Bounds;
        }
    }
}
