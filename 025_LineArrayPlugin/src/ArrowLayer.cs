/*
 * Overlay layer that draws a small arrow in theme colors: a triangular head as a border shape plus
 * a line as a plain shape. The constructor hooks the theme events laxy and laxz, which recolor and
 * rebuild the shapes, and the position's vdjl, which only moves the anchor. UpdateColors must run
 * before CreateShapes because the shapes capture the current colors when they are built.
 */
namespace LineArrayPlugin
{
    using System.Collections.Generic;
    using S3;
    using BRASATRA.Drawing.TwoD.GuiInterfaces;

    internal class ArrowLayer : OverlayBase
    {
        #region ILayer implementation
        #region Facade
        /// <summary>
        /// With LayoutMetrics as the indices this is 100 * 45 = 4500.
        /// </summary>
        public override int LayerHeight => this.channelIndices.Index19;

        public override ICollection<IShape> Shapes => this.shapes;

        public override ICollection<IBorderShape> BorderShapes => this.borderShapes;

        public override ChartAlignment FirstLayer => ChartAlignment.Near;

        public override ChartAlignment SecondLayer => ChartAlignment.Far;

        public override ChartAlignment ThirdLayer => ChartAlignment.Center;
        #endregion // Facade
        #endregion // ILayer implementation

        #region Construction and destruction
        public ArrowLayer(IPositionHolder positionHolder, ThemeResources themeManager, IChannelIndices channelIndices)
        {
            this.qvgf = ChartAlignment.Center;
            this.themeManager = themeManager;
            this.channelIndices = channelIndices;
            this.themeManager.laxy += this.OnThemeChanged;
            this.themeManager.laxz += this.OnThemeChanged;
            this.positionHolder = positionHolder;
            this.positionHolder.Position.vdjl += this.UpdatePosition;
            this.UpdateColors();
            this.CreateShapes();
            this.UpdatePosition();
        }
        #endregion // Construction and destruction

        #region Work methods
        private void OnThemeChanged()
        {
            this.UpdateColors();
            this.CreateShapes();
        }

        /// <summary>
        /// The ids are ignored; any change rebuilds colors and shapes exactly like the
        /// parameterless overload.
        /// </summary>
        private void OnThemeChanged(List<long> changedIds)
        {
            this.UpdateColors();
            this.CreateShapes();
        }

        private void UpdateColors()
        {
            this.backgroundColor = this.themeManager.GetColor("Arrow_BackgroundColor");
            this.outlineColor = this.themeManager.GetColor("Arrow_OutlineColor");
        }

        private void CreateShapes()
        {
            // Both collections are cleared first so repeated theme changes replace the arrow
            // instead of stacking copies.
            this.borderShapes.Clear();
            this.shapes.Clear();
            // With offset (0.002, -0.010), the tip is at (0.002, -0.010) and the base corners at
            // (0.005, -0.0115) and (0.005, -0.0085), so the head is 0.003 long and 0.003 wide.
            var headPath = new PolygonShape(new PointList(new List<Point2D>
            {
                new Point2D(0, 0) + this.offset,
                new Point2D(ArrowRadius, -0.0015) + this.offset,
                new Point2D(ArrowRadius, 0.0015) + this.offset
            }), new ColorBrush(this.backgroundColor.ipxu.get_uvme(ColorRole.Color)), this.outlineColor);
            this.borderShapes.Add(headPath);
            // The line continues from the head's base at x 0.005 to x 0.008 along y -0.010.
            var lineGeometry = new BarPath(new List<Point2D>
            {
                new Point2D(ArrowRadius, 0) + this.offset,
                new Point2D(0.006, 0) + this.offset
            }, this.outlineColor);
            this.shapes.Add(lineGeometry);
            this.qkol();
        }

        private void UpdatePosition()
        {
            // The anchor mixes two points: X comes from siwj and Y from siwk of the holder's
            // position.
            var bottomRight = new Point2D(this.positionHolder.Position.siwj.X, this.positionHolder.Position.siwk.Y);
            this.qvgd.chsv.dqde = bottomRight;
        }
        #endregion // Work methods

        #region Implementation
        #region Fields
        /// <summary>
        /// Head length along x; the line also starts at this x.
        /// </summary>
        private const double ArrowRadius = 0.003;
        private readonly IPositionHolder positionHolder;
        private readonly ThemeResources themeManager;
        private readonly IChannelIndices channelIndices;
        private readonly ICollection<IShape> shapes = new List<IShape>();
        private readonly Point2D offset = new Point2D(0.002, -0.010);
        private readonly List<IBorderShape> borderShapes = new List<IBorderShape>();
        private ThemeColor backgroundColor, outlineColor;
        #endregion // Fields
        #endregion // Implementation
    }
}
