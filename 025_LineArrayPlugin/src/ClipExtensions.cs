/*
 * Shortens a segment against each record from a source: whenever the two intersect, the segment's
 * end moves to the intersection point while its start stays where it was.
 */
namespace LineArrayPlugin
{
    internal static class ClipExtensions
    {
        public static Segment2D ClipTo(this IRecordSource source, Segment2D segment)
        {
            foreach (Segment2D record in source.GetRecords())
            {
                Point2D intersection = default(Point2D);
                if (segment.Intersects(record, ref intersection))
                {
                    // Later records are tested against the already shortened segment.
                    segment = new Segment2D(segment.Start, intersection);
                }
            }

            return segment;
        }
    }
}
