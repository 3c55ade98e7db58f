/*
 * Draws a dimension line between StartPoint and EndPoint: the connecting line, a short cross tick
 * at each end and a chevron at each end, all as BarPath shapes 0.0003 wide. Marker size scales
 * with scalingFactors.X. Its XChanged event, both theme events and each endpoint setter call
 * Refresh, which re-reads the ColorPlot theme color, rebuilds all five shapes and calls qkol.
 * Dispose drops those three subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static System.Math;

namespace LineArrayPlugin
{
  internal class ColorPlotVisual : OverlayBase, IDualEndWire, IWire, IChildView, ChildItem, IDisposable
  {
    private const double MarkerSize = 0.002;

    private readonly int zOrder;

    private readonly IPoint2D scalingFactors;

    private readonly ThemeResources themeManager;

    private ThemeColor color;

    private Point2D endPoint = Point2D.remv();

    private List<IShape> segments = new List<IShape>();

    private Point2D startPoint = Point2D.remv();

    public ColorPlotVisual(ThemeResources themeManager, IPoint2D scalingFactors, int zOrder)
    {
      if (themeManager == null)
      {
        throw new ArgumentNullException("themeManager");
      }
      if (scalingFactors == null)
      {
        throw new ArgumentNullException("scalingFactors");
      }
      qvgf = ChartAlignment.Near;
      this.themeManager = themeManager;
      this.scalingFactors = scalingFactors;
      this.zOrder = zOrder;
      this.themeManager.laxy += new Action(Refresh);
      this.themeManager.laxz += new Action<List<long>>(OnThemeColorsChanged);
      this.scalingFactors.XChanged += new Action(Refresh);
      Refresh();
    }

    public override int ZOrder
    {
      get
      {
        return zOrder;
      }
    }

    public override ICollection<IShape> Lines
    {
      get
      {
        return segments;
      }
    }

    public void Dispose()
    {
      themeManager.laxy -= new Action(Refresh);
      themeManager.laxz -= new Action<List<long>>(OnThemeColorsChanged);
      scalingFactors.XChanged -= new Action(Refresh);
    }

    public void Connect()
    {
      qvga = false;
    }

    public void Disconnect()
    {
      qvga = true;
    }

    public Point2D StartPoint
    {
      get
      {
        return startPoint;
      }
      set
      {
        // Every setter rebuilds at once, so assigning StartPoint then EndPoint builds twice, the
        // first time with the old EndPoint.
        startPoint = value;
        Refresh();
      }
    }

    public Point2D EndPoint
    {
      get
      {
        return endPoint;
      }
      set
      {
        endPoint = value;
        Refresh();
      }
    }

    private void OnThemeColorsChanged(List<long> changedColors)
    {
      Refresh();
    }

    private void Refresh()
    {
      color = themeManager.GetColor("ColorPlot");
      CreateSegments();
      qkol();
    }

    private void CreateSegments()
    {
      // Marker span scales with the chart: with scalingFactors.X = 2, num = 0.004, so each tick
      // template runs from y = -0.002 to y = 0.002.
      double num = 0.002 * scalingFactors.X;
      List<Point2D> list = new List<Point2D>
      {
        startPoint,
        endPoint
      };
      // Tick templates are vertical segments centred on (0, 0); list2 is placed at the start and
      // list3 at the end.
      List<Point2D> list2 = new List<Point2D>
      {
        new Point2D(0.0, -0.5) * num,
        new Point2D(0.0, 0.5) * num
      };
      List<Point2D> list3 = new List<Point2D>
      {
        new Point2D(0.0, -0.5) * num,
        new Point2D(0.0, 0.5) * num
      };
      // Chevron templates have their tip at (0, 0): list4 opens toward +x and is placed at the
      // start, and list5 opens toward -x and is placed at the end.
      List<Point2D> list4 = new List<Point2D>
      {
        new Point2D(0.5, -0.5) * num,
        new Point2D(0.0, 0.0),
        new Point2D(0.5, 0.5) * num
      };
      List<Point2D> list5 = new List<Point2D>
      {
        new Point2D(-0.5, -0.5) * num,
        new Point2D(0.0, 0.0),
        new Point2D(-0.5, 0.5) * num
      };
      // Direction of the line: with start (0, 0) and end (0, 1) this is π/2. Equal endpoints give
      // Atan2(0, 0), which is 0, so the templates are passed with angle 0.
      double angle = Atan2(endPoint.Y - startPoint.Y, endPoint.X - startPoint.X);
      Rotation rotation = new Rotation(angle);
      // Each template is passed through rotation.toyf and then offset by the endpoint it belongs
      // to.
      list2 = Enumerable.ToList(Enumerable.Select(Enumerable.Select(list2, point => rotation.toyf(point)), point => point + startPoint));
      list3 = Enumerable.ToList(Enumerable.Select(Enumerable.Select(list3, point => rotation.toyf(point)), point => point + endPoint));
      list4 = Enumerable.ToList(Enumerable.Select(Enumerable.Select(list4, point => rotation.toyf(point)), point => point + startPoint));
      list5 = Enumerable.ToList(Enumerable.Select(Enumerable.Select(list5, point => rotation.toyf(point)), point => point + endPoint));
      // The order is line, start tick, end tick, start chevron, end chevron; Lines returns this
      // list as it is.
      segments = new List<IShape>
      {
        CreateLine(list),
        CreateLine(list2),
        CreateLine(list3),
        CreateLine(list4),
        CreateLine(list5)
      };
    }

    private BarPath CreateLine(List<Point2D> points)
    {
      return new BarPath(points, color, 0.0003, global::FillMode.None, LineCap.Flat);
    }
  }
}
