/*
 * Turns a label item into a coordinate frame and a bounding box. A private solver drives a
 * PlaneGeometry spanned by (1,0,0) and (0,0,1); UpdateOrientation rotates the solver about Z
 * toward Foreground and moves it to Background, and Updated is raised whenever the plane reports
 * Changed. UpdateExtent sizes the box from the label's width and the length source. Selection
 * changes refresh both, length changes refresh only the extent, and Dispose detaches from the
 * label and the length source.
 */
namespace LineArrayPlugin
{
    using BoundingBox = LineArrayPlugin.SectionBounds;

    using System;
    using S4.Core;
    using BRASATRA.Drawing.TwoD.GuiInterfaces;
    using BRASATRA.Focus.Model;

    internal class ArrowPositioner : IProvidedItem, IDisposable
    {
        #region IProvidedItem implementation
        #region Facade
        public CoordinateFrame Value => this.planeGeometry.Frame;

        public IBoundingBox Source => this.bounds;
        #endregion // Facade
        #endregion // IProvidedItem implementation

        #region Work methods
        public event Action Updated;

        public ArrowPositioner(ILabelItem labelItem, ILengthSource lengthSource)
        {
            this.lengthSource = lengthSource;
            this.lengthSource.LengthChanged += this.UpdateExtent;
            this.labelItem = labelItem;
            this.labelItem.Selected += this.OnSelectionChanged;
            this.labelItem.Deselected += this.OnSelectionChanged;
            // The plane and its Changed handler exist before the first orientation and extent are
            // applied.
            this.CreatePlaneGeometry();
            this.UpdateOrientation();
            this.UpdateExtent();
        }

        public void Dispose()
        {
            this.lengthSource.LengthChanged -= this.UpdateExtent;
            this.labelItem.Selected -= this.OnSelectionChanged;
            this.labelItem.Deselected -= this.OnSelectionChanged;
        }

        private void OnSelectionChanged()
        {
            this.UpdateExtent();
            this.UpdateOrientation();
        }

        private void CreatePlaneGeometry()
        {
            this.planeGeometry = new PlaneGeometry(this.solver, new Point3D(1, 0, 0), new Point3D(0, 0, 1));
            this.planeGeometry.Changed += this.OnPlaneChanged;
        }

        private void OnPlaneChanged() => this.Updated?.Invoke();

        private void UpdateExtent()
        {
            var width = (this.labelItem.Background - this.labelItem.Foreground).Length;
            // Only siwk is set, so the box runs from the default origin to (width, Length).
            this.bounds.siwk = new Point2D(width, this.lengthSource.Length);
        }

        private void UpdateOrientation()
        {
            var p1 = this.labelItem.Foreground;
            var p2 = this.labelItem.Background;
            var dx = p1.X - p2.X;
            var dy = p1.Y - p2.Y;
            // Atan2 of the Background-to-Foreground vector gives radians; for Background (0,0) and
            // Foreground (1,1) this is π/4, with the origin placed at (0,0,0).
            var rot = Math.Atan2(dy, dx);
            this.solver.mtgm.xpco(new AxisAngle(new Point3D(0, 0, 1), rot));
            this.solver.mtgl.reni = new Point3D(p2.X, p2.Y, 0);
        }
        #endregion // Work methods

        #region Implementation
        #region Fields
        private readonly ILengthSource lengthSource;
        private readonly ILabelItem labelItem;
        private PlaneGeometry planeGeometry;
        private readonly DefaultSolver solver = new DefaultSolver();
        private readonly BoundingBox bounds = new BoundingBox(default(Point2D), default(Point2D));
        #endregion // Fields
        #endregion // Implementation
    }
}
