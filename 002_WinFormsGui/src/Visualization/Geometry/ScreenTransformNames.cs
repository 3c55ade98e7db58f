/*
 * Extension methods that give five of an IVisualObject's mappings other names. Each one passes its
 * arguments unchanged to a single call on the object and returns that call's result, with no logic
 * of its own.
 */
namespace Visualization.Geometry
{
    /// <summary>
    /// The names 002 calls a scene transform's mappings by (IScreenTransform is 026's IVisualObject).
    /// </summary>
    public static class ScreenTransformNames
    {
        public static double xudg(this IVisualObject t, double value, ReferenceMode mode) => t.Measure(value, mode);

        /// <summary>
        /// Only this mapping forwards a ReferenceMode along with the point and the scope.
        /// </summary>
        public static Point2D xudh(this IVisualObject t, Point2D point, Bounds scope, ReferenceMode mode) => t.Render(point, scope, mode);

        public static Point2D xudi(this IVisualObject t, Point2D point, Bounds scope) => t.HitTest(point, scope);

        public static Point2D xudj(this IVisualObject t, Point2D point, Bounds scope) => t.Arrange(point, scope);

        public static Point2D xudk(this IVisualObject t, Point2D point, Bounds scope) => t.Invalidate(point, scope);
    }
}
