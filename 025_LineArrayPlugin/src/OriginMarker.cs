/*
 * Draws a fixed-size origin symbol: a half-transparent square backdrop, two axis lines with
 * arrowheads and a text label at each axis tip. Rebuild clears and refills the fill, line and
 * label lists and then redraws, so it can run any number of times without piling up shapes. Every
 * part is drawn with the one color setting, which is why SetColorStyle rebuilds everything.
 * Visibility changes only through Show and Hide.
 */
using S4.Core;
using System.Collections.Generic;
using System.Drawing;

namespace LineArrayPlugin
{
  /// <summary>
  /// Marker for the origin with two labelled axes.
  /// </summary>
  internal class OriginMarker : VisuBase
  {
    private const double MarkerSize = 0.007;
    private readonly int zIndex;
    private readonly string horizontalLabel;
    private readonly string verticalLabel;
    private readonly List<Shape> axisLines = new List<Shape>();
    private readonly List<IBorderShape> fills = new List<IBorderShape>();
    private readonly List<IChartLabel> labels = new List<IChartLabel>();

    private IColorSetting color;

    /// <summary>
    /// Builds every shape at once. The color must be non-null because the shapes draw with it.
    /// </summary>
    internal OriginMarker(IColorSetting color, int zIndex, string horizontalLabel, string verticalLabel)
    {
      this.zIndex = zIndex;
      this.horizontalLabel = horizontalLabel;
      this.verticalLabel = verticalLabel;

      this.color = color;
      this.Rebuild();
    }

    public override int ZIndex => this.zIndex;

    public override ICollection<Shape> Shapes => this.axisLines;

    public override ICollection<IBorderShape> Fills => this.fills;

    public override ICollection<IChartLabel> Labels => this.labels;

    public override Axis HorizontalAlignment => Axis.Center;

    public override Axis DrawMode => Axis.Stretch;

    public override Axis VerticalAlignment => Axis.Center;

    private void Rebuild()
    {
      this.CreateShapes();
      this.CreateLabels();
      base.Redraw();
    }

    private void CreateShapes()
    {
      // The square runs from -0.0013125 to 0.0056875 on both axes, a side of 0.007, so it lies
      // behind both axes with a margin around the origin. Its inside is white at alpha 128 and its
      // border uses the marker color.
      var background = new ArrowShape(
          new PointList(
              new List<Point2D>
              {
                new Point2D(-0.0013125, -0.0013125),
                new Point2D(0.0056875, -0.0013125),
                new Point2D(0.0056875, 0.0056875),
                new Point2D(-0.0013125, 0.0056875)
              }),
          new ColorBrush(Color.FromArgb(128, Color.White)),
          this.color);

      this.fills.Clear();
      this.fills.Add(background);

      // Each axis runs from the origin to 0.0048125. The arrowhead's apex sits at that tip, and
      // its two flanks go back to 0.004025, offset ±0.000875 across the axis.
      var verticalLine = new OutlineVisu(new List<Point2D> { new Point2D(0.0, 0.0), new Point2D(0.0, 0.0048125) }, this.color);
      var verticalArrow = new OutlineVisu(new List<Point2D> { new Point2D(-0.000875, 0.004025), new Point2D(0.0, 0.0048125), new Point2D(0.000875, 0.004025) }, this.color);
      var horizontalLine = new OutlineVisu(new List<Point2D> { new Point2D(0.0, 0.0), new Point2D(0.0048125, 0.0) }, this.color);
      var horizontalArrow = new OutlineVisu(new List<Point2D> { new Point2D(0.004025, 0.000875), new Point2D(0.0048125, 0.0), new Point2D(0.004025, -0.000875) }, this.color);

      this.axisLines.Clear();
      this.axisLines.AddRange(new List<OutlineVisu> { verticalLine, verticalArrow, horizontalLine, horizontalArrow });
    }

    private void CreateLabels()
    {
      // The labels sit beside the axis tips, the vertical one at (0.002, 0.004) and the horizontal
      // one at (0.004, 0.002), both at size 0.00185 in the marker color.
      var verticalText = new ChartLegendItem(
          this.verticalLabel, new Point2D(0.002, 0.004), this.color, 0.00185,
          fontStyle: AxisScale.Fixed, mirror: false, alignment: ChartBorderStyle.None, stackType: false);

      var horizontalText = new ChartLegendItem(
          this.horizontalLabel, new Point2D(0.004, 0.002), this.color, 0.00185,
          fontStyle: AxisScale.Fixed, mirror: false, alignment: ChartBorderStyle.None, stackType: false);

      // Like the fills and lines, the labels are cleared before they are re-added, so a color
      // change replaces them instead of duplicating them.
      this.labels.Clear();
      this.labels.AddRange(new List<IChartLabel> { verticalText, horizontalText });
    }

    internal void Show()
    {
      this.IsVisible = true;
    }

    internal void Hide()
    {
      this.IsVisible = false;
    }

    internal void SetColorStyle(IColorSetting colorSetting)
    {
      // Skips the rebuild when the same setting instance is passed again, so repeated theme notifications do no work.
      if (ReferenceEquals(this.color, colorSetting)) return;
      this.color = colorSetting;
      this.Rebuild();
    }
  }
}
