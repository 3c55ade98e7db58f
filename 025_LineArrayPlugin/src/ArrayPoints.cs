/*
 * Gathers the world-space start and end points of every handle under every header of a section and
 * wraps them in a FormattingStyle, which both Bounds and BorderBox return. The style is built once
 * in the constructor and is not recomputed when the section changes later.
 */
using System.Collections.Generic;
using System.Linq;

namespace LineArrayPlugin
{
    internal class ArrayPoints : IFormatting
    {
        private FormattingStyle formatting;

        public ArrayPoints(ISectionItem section)
        {
            formatting = this.CreateFormatting(section);
        }

        public FormattingStyle Bounds
        {
            get { return formatting; }
            private set { formatting = value; }
        }

        public FormattingStyle BorderBox => Bounds;

        private FormattingStyle CreateFormatting(ISectionItem section)
        {
            var positionList = CollectPoints(section);
            if (!positionList.Any())
            {
                // With no handles, the style is built from the single reference position of the
                // section's owner, so it never holds an empty point list.
                return new FormattingStyle(new[] { section.Owner.Reference.Position });
            }
            return new FormattingStyle(positionList);
        }

        private static List<Point3D> CollectPoints(ISectionItem section)
        {
            var positions = new List<Point3D>();
            foreach (var value in section.Headers)
            {
                positions.AddRange(GetHandlePoints(section, value));
            }
            return positions;
        }

        private static IEnumerable<Point3D> GetHandlePoints(ISectionItem section, IHeaderItem header)
        {
            // Each handle point is mapped first through the header's anchor and then through the
            // owner, giving two points per handle.
            return header.Handles.SelectMany(handle => new[] { section.Owner.Transform(header.Anchor.Transform(handle.Start)), section.Owner.Transform(header.Anchor.Transform(handle.End)) });
        }
    }
}
