/*
 * Reads and edits an item as a vector from Background to Foreground; both setters move only
 * Foreground and leave Background fixed.
 */
using System;

namespace LineArrayPlugin
{
    public static class LineSegmentExtensions
    {
        public static double GetLength(this IEditableItem item)
        {
            double dx = item.Foreground.X - item.Background.X;
            double dy = item.Foreground.Y - item.Background.Y;
            // Euclidean distance: Background (0,0) and Foreground (3,4) give 5.
            return Math.Sqrt(dx * dx + dy * dy);
        }

        public static void SetLength(this IEditableItem item, double length)
        {
            double currentLength = GetLength(item);
            // With that 3-4-5 item and length 10, factor is 2 and Foreground becomes (6,8);
            // coinciding points make factor infinite or NaN.
            double factor = length / currentLength;
            double x = item.Background.X + (item.Foreground.X - item.Background.X) * factor;
            double y = item.Background.Y + (item.Foreground.Y - item.Background.Y) * factor;
            item.Foreground = new Point2D(x, y);
        }

        public static double GetAngle(this IEditableItem item)
        {
            double dx = item.Foreground.X - item.Background.X;
            double dy = item.Foreground.Y - item.Background.Y;
            return ProjectPaths.ComputeAngleDifference(dx, dy);
        }

        public static void SetAngle(this IEditableItem item, double angle)
        {
            // Keeps Foreground.X and picks a Y that makes the slope tan(angle), with angle in
            // radians, so the length changes; from (0,0) to (2,5), π/4 gives (2,2).
            double y = (item.Foreground.X - item.Background.X) * Math.Sin(angle) / Math.Cos(angle) + item.Background.Y;
            item.Foreground = new Point2D(item.Foreground.X, y);
        }
    }
}
