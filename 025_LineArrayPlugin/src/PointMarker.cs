/*
 * Draws one small cross in the grid colour: a horizontal and a vertical segment, each reaching
 * ArmLength either side of the local origin. The cross is positioned by translating that origin.
 * On theme or colour changes it re-reads the grid colour into both segments and invalidates
 * itself.
 */
using System.Collections.Generic;
using BRASATRA.Drawing.TwoD.GuiInterfaces;

namespace LineArrayPlugin
{
    internal class PointMarker : OverlayBase
    {
        private readonly List<IShape> shapes = new List<IShape>();
        /// <summary>
        /// Half-length of each arm in local units. The same value is passed as the third BarPath
        /// argument.
        /// </summary>
        private const double ArmLength = 1;
        private readonly ThemeResources theme;
        private readonly int layer;
        private ThemeColor gridColor;
        private readonly BarPath horizontalLine;
        private readonly BarPath verticalLine;
        private bool isVisible = true;

        public PointMarker(
            ThemeResources persp,
            int hatchLevel,
            double anchorX,
            double anchorY)
        {
            base.Alignment = ChartAlignment.Stretch;
            layer = hatchLevel;
            theme = persp;
            theme.ThemeChanged += RefreshColor;
            theme.ColorsChanged += OnColorsChanged;
            gridColor = theme.GetColor("Grid_Color");

            horizontalLine = new BarPath(
                new List<Point2D>
                {
                    new Point2D(-ArmLength, 0),
                    new Point2D(ArmLength, 0)
                }, gridColor, ArmLength, global::FillMode.None, LineCap.Flat);
            verticalLine = new BarPath(
                new List<Point2D>
                {
                    new Point2D(0, -ArmLength),
                    new Point2D(0, ArmLength)
                }, gridColor, ArmLength, global::FillMode.None, LineCap.Flat);

            shapes.Add(horizontalLine);
            shapes.Add(verticalLine);

            // The shapes are built around (0,0), and this translation places the cross at the
            // anchor. MoveTo changes only this origin, without rebuilding the shapes.
            base.Transform.Translation.Origin = new Point2D(anchorX, anchorY);
        }

        public override int Layer
        {
            get
            {
                return layer;
            }
        }

        public override bool IsVisible
        {
            get
            {
                return isVisible;
            }
        }

        public override ICollection<IShape> Shapes
        {
            get
            {
                return shapes;
            }
        }

        public override ChartAlignment Dimension
        {
            get
            {
                return ChartAlignment.Stretch;
            }
        }

        public void MoveTo(double anchorX, double anchorY)
        {
            base.Transform.Translation.Origin = new Point2D(anchorX, anchorY);
        }

        private void OnColorsChanged(List<long> _)
        {
            RefreshColor();
        }

        /// <summary>
        /// Reads the grid colour again, assigns it to both segments, and then invalidates.
        /// </summary>
        private void RefreshColor()
        {
            gridColor = theme.GetColor("Grid_Color");
            horizontalLine.Color = gridColor;
            verticalLine.Color = gridColor;
            base.Invalidate();
        }
    }
}
