/*
 * Maps a segment through a view transform by sending both endpoints through Forward or Inverse;
 * Start and End keep their roles.
 */
namespace LineArrayPlugin
{
    internal static class TransformExtensions
    {
        public static Segment2D MapForward(this ViewTransform transform, Segment2D segment)
        {
            return new Segment2D(transform.Forward(segment.Start), transform.Forward(segment.End));
        }

        public static Segment2D MapInverse(this ViewTransform transform, Segment2D segment)
        {
            return new Segment2D(transform.Inverse(segment.Start), transform.Inverse(segment.End));
        }
    }
}
