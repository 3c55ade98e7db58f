/*
 * Builds a tree of overlays that mirrors an AudienceEditor and its ifsk children. Each node draws
 * an x axis and a y axis of length 200, a hatched line to a random label position, and a label
 * naming the editor's runtime type. The constructor recurses into every child editor with the same
 * color, so the whole tree is built at once, and recursion stops at editors whose ifsk yields
 * nothing. Each node copies its editor's ifsj.chsv values into its own qvgd.chsv on construction
 * and whenever qekf fires.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LineArrayPlugin
{
  internal sealed class SideViewSourceOverlay : OverlayBase
  {
    private const double AxisLength = 200d;

    private readonly AudienceEditor edit;

    private readonly int zOrder;

    private readonly ThemeColor foregroundColor;

    private readonly IList<IShape> lines;

    private readonly IList<IChartLabel> labels;

    private readonly IList<ChildItem> children;

    private readonly Point2D labelPosition;

    public SideViewSourceOverlay(AudienceEditor edit, ThemeColor foregroundColor)
    {
      this.lines = new List<IShape>();
      this.labels = new List<IChartLabel>();
      this.children = new List<ChildItem>();
      qvgf = ChartAlignment.Near;
      if (edit == null)
      {
        throw new ArgumentNullException("edit");
      }
      if (foregroundColor == null)
      {
        throw new ArgumentNullException("foregroundColor");
      }
      this.edit = edit;
      this.foregroundColor = foregroundColor;
      // Every node uses the same fixed layer, independent of any IChannelIndices.
      zOrder = 2000;
      Random random = new Random();
      // NextDouble is in [0, 1), so each coordinate lies in [1, 6); for example, a draw of 0.5
      // gives 3.5.
      double num = 1.0 + 5.0 * random.NextDouble();
      double num2 = 1.0 + 5.0 * random.NextDouble();
      labelPosition = new Point2D(num, num2);
      // Child nodes are built before this node's shapes, and the recursion depth equals the depth
      // of the ifsk tree.
      foreach (SideViewSourceOverlay item in from child in edit.ifsk
                            select new SideViewSourceOverlay(child, foregroundColor))
      {
        children.Add(item);
      }
      CreateShapes(edit);
      // UpdatePosition reads this.edit rather than its argument, so the node follows the editor it
      // was built for.
      UpdatePosition(this.edit);
      edit.qekf += new Action<AudienceEditor>(UpdatePosition);
    }

    public override ICollection<ChildItem> Children
    {
      get
      {
        return children;
      }
    }

    public override int ZOrder
    {
      get
      {
        return zOrder;
      }
    }

    /// <summary>
    /// FillMode and StrokeMode are fixed at Far for every node, while qvgf is set to Near in the
    /// constructor.
    /// </summary>
    public override ChartAlignment FillMode
    {
      get
      {
        return ChartAlignment.Far;
      }
    }

    public override ChartAlignment StrokeMode
    {
      get
      {
        return ChartAlignment.Far;
      }
    }

    public override ICollection<IShape> Lines
    {
      get
      {
        return lines;
      }
    }

    public override ICollection<IChartLabel> Labels
    {
      get
      {
        return labels;
      }
    }

    private void UpdatePosition(AudienceEditor editor)
    {
      base.qvgd.chsv.dqde = edit.ifsj.chsv.dqde;
      base.qvgd.chsv.pvkp = edit.ifsj.chsv.pvkp;
    }

    private void CreateShapes(AudienceEditor editor)
    {
      Point2D origin = Point2D.remv();
      Point2D xEnd = new Point2D(200.0, 0.0);
      Point2D yEnd = new Point2D(0.0, 200.0);
      BarPath xAxis = new BarPath(new List<Point2D>
      {
        origin,
        xEnd
      }, foregroundColor) { haam = 1.0 };
      BarPath yAxis = new BarPath(new List<Point2D>
      {
        origin,
        yEnd
      }, foregroundColor) { haam = 1.0 };
      BarPath direction = new BarPath(new List<Point2D>
      {
        origin,
        labelPosition
      }, foregroundColor)
      {
        // Only the direction line is hatched; all three lines set haam to 1.0.
        haam = 1.0,
        haan = global::FillMode.Hatched
      };
      lines.Add(xAxis);
      lines.Add(yAxis);
      lines.Add(direction);
      // GetType().Name gives the runtime class name, so a subclass of AudienceEditor shows its own
      // name at labelPosition.
      labels.Add(new ChartLegendItem(editor.GetType().Name, labelPosition, foregroundColor, 8.0, AxisScale.Octave, true, ChartBorderStyle.None, false, false, 1));
    }
  }
}
