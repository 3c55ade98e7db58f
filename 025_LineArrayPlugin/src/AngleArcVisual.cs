/*
 * Draws an angle marker as three BarPath shapes: a base line along +x, a line at the current
 * angle, and a short arc between them. The angle, in radians, is exposed as Length. Setting it, or
 * any theme event, calls Refresh, which re-reads the Rigging_AngleColor theme color, rebuilds
 * every segment and calls qkol. The constructor subscribes to both ThemeResources events, so
 * Dispose must be called to drop those subscriptions.
 */
using System;
using System.Collections.Generic;
using static System.Math;

namespace LineArrayPlugin
{
  internal class AngleArcVisual : OverlayBase, IWireWithLength, IWire, IChildView, ChildItem, IDisposable
  {
    private const double LineWidth = 0.0004;

    private readonly int zOrder;

    private const double Radius = 0.004;

    private readonly ThemeResources themeManager;

    private double angle;

    private ThemeColor color;

    private List<IShape> segments = new List<IShape>();

    public AngleArcVisual(ThemeResources themeManager, int zOrder, double angle)
    {
      if (themeManager == null)
      {
        throw new ArgumentNullException("themeManager");
      }
      this.themeManager = themeManager;
      this.zOrder = zOrder;
      this.angle = angle;
      this.themeManager.laxy += new Action(Refresh);
      this.themeManager.laxz += new Action<List<long>>(OnThemeColorsChanged);
      // Initial build; without it segments would stay empty and color unset until the first theme
      // event or Length change.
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
      // Removing a freshly created delegate works because delegates compare equal by target and
      // method.
      themeManager.laxy -= new Action(Refresh);
      themeManager.laxz -= new Action<List<long>>(OnThemeColorsChanged);
    }

    public void Connect()
    {
      qvga = false;
    }

    public void Disconnect()
    {
      qvga = true;
    }

    public double Length
    {
      get
      {
        return angle;
      }
      set
      {
        angle = value;
        Refresh();
      }
    }

    private void OnThemeColorsChanged(List<long> changedColors)
    {
      Refresh();
    }

    private void Refresh()
    {
      color = themeManager.GetColor("Rigging_AngleColor");
      CreateSegments();
      qkol();
    }

    private void CreateSegments()
    {
      BarPath baseLine = CreateLine(new List<Point2D>
      {
        Point2D.remv(),
        new Point2D(1.0, 0.0) * 0.004
      });
      BarPath angleLine = CreateLine(new List<Point2D>
      {
        Point2D.remv(),
        new Point2D(Cos(angle), Sin(angle)) * 0.004
      });
      List<Point2D> list = new List<Point2D>();
      // The arc has sixteen points at half the line length, and point i sits at angle i/16 of the
      // sweep. For angle = π/2 the last point is at 15π/32, so the arc stops just short of the
      // angle line. A negative angle sweeps the other way, and zero puts every point on the same
      // spot.
      int num = 16;
      for (int i = 0; i < num; i++)
      {
        double d = (double)i / (double)num * angle;
        list.Add(new Point2D(Cos(d), Sin(d)) * 0.004 * 0.5);
      }
      BarPath arc = CreateLine(list);
      segments = new List<IShape>
      {
        baseLine,
        angleLine,
        arc
      };
    }

    private BarPath CreateLine(List<Point2D> points)
    {
      return new BarPath(points, color, 0.0004, global::FillMode.None, LineCap.Flat);
    }
  }
}
