/*
 * Adapts a section item to the viewport interface. Size yields a vector built from the extent's
 * plane mapped through the section's owner. Scale reads an angle from the section's start point,
 * and setting Scale rotates the owner about Size by the difference. Show rebuilds the section and
 * Hide does nothing. Invalidated and Shown are never raised in this class. Owner is taken from the
 * section's Header once, at construction.
 */
namespace LineArrayPlugin
{
    using System;

    internal class HeightLimitedSource : IViewport
    {
        private readonly ISectionItem section;

        private readonly IExtentSource extentSource;

        private readonly IScene position = new DefaultSolver();

        private IHeaderItem owner;

        public HeightLimitedSource(ISectionItem section, IExtentSource extentSource)
        {
            this.section = section;
            this.extentSource = extentSource;
            this.Owner = section.Header;
        }

        public event Action Invalidated;

        public event Action Shown;

        public IScene Position
        {
            get
            {
                return this.position;
            }
        }

        public Point3D Size
        {
            get
            {
                // The point from remv and the points at (1,0) and (0,1) are mapped by sojr and
                // then by the owner's wdlv. The two differences from the first point are combined
                // with qbyr, and the result is passed through the parameterless qbyr.
                Point3D origin = this.extentSource.Extent.sojr(Point2D.remv());
                Point3D unitX = this.extentSource.Extent.sojr(
                    new Point2D(1, 0));
                Point3D unitY = this.extentSource.Extent.sojr(
                    new Point2D(0, 1));
                origin = this.section.Owner.wdlv(origin);
                unitX = this.section.Owner.wdlv(unitX);
                unitY = this.section.Owner.wdlv(unitY);
                Point3D normal = unitX - origin;
                normal = normal.qbyr(unitY - origin);
                return normal.qbyr();
            }
        }

        public IHeaderItem Owner
        {
            get
            {
                return this.owner;
            }

            private set
            {
                this.owner = value;
            }
        }

        public double Scale
        {
            get
            {
                // The start point goes through ydty with the owner and is reduced to (horizontal
                // distance sqrt(X²+Y²), Z); for example, (3,4,2) becomes (5,2). That pair and
                // (0,1) go to AngleMath.idbx, whose pvkp is returned.
                Point2D up = new Point2D(0, 1);
                Point3D start = GeometryOps.ydty(
                    this.section.Owner,
                    this.section.Start);
                Point2D projected = new Point2D(
                    Math.Sqrt((start.X * start.X) + (start.Y * start.Y)),
                    start.Z);
                return AngleMath.idbx(up, projected).pvkp;
            }

            set
            {
                // Rotates by the difference from the current value, so assigning the current value
                // rotates by zero.
                this.Rotate(value - this.Scale);
            }
        }

        public void Show()
        {
            this.section.Rebuild();
        }

        public void Hide()
        {
        }

        private void Rotate(double angle)
        {
            // The axis is Size passed through ydty with the owner; the rotation is applied to the
            // owner through crte.
            AxisAngle rotation = new AxisAngle(
                GeometryOps.ydty(
                    this.section.Owner,
                    this.Size),
                angle);
            this.section.Owner.crte(rotation);
        }
    }
}
