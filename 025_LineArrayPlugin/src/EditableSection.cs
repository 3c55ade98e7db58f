/*
 * Holds a settable rectangle that starts at (0,0)-(40,20). SetBounds puts left/top into Min and
 * right/bottom into Max, and Plane exposes that same rectangle instance.
 */
namespace LineArrayPlugin
{
    /// <summary>
    /// Presents a mutable version of <see cref="IBasePlane"/>.
    /// </summary>
    internal class EditableSection : IPlaneBounds, IBasePlane
    {
        public IBoundingBox Plane => area;

        public void SetBounds(double left, double top, double right, double bottom)
        {
            area.SetBounds(new Point2D(left, top), new Point2D(right, bottom));
        }

        private readonly Rectangle2 area = new Rectangle2(new Point2D(0, 0), new Point2D(40, 20));
    }
}
