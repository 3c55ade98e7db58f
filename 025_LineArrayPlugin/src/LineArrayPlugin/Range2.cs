namespace LineArrayPlugin
{
    /// <summary>
    /// A straight piece of a line in a view's plane, from Start to End (a connector's drawn
    /// stretch, clipped at the barriers).
    /// </summary>
    internal class Range2
    {
        public Range2(Point2D start, Point2D end)
        {
            Start = start;
            End = end;
        }

        public Point2D Start { get; }

        public Point2D End { get; }

        public Point2D Direction => End - Start;

        public double Length => Direction.Length;

        /// <summary>The point at fraction t of the way from Start (0) to End (1).</summary>
        public Point2D At(double t) => Start + Direction * t;
    }
}
