/*
 * Draws a small circle crossed by one diagonal stroke for a single sound source, and hides it
 * whenever that source is not among the active sections. The constructor builds the geometry once
 * and sets visibility. It then subscribes to SectionsChanged, so each change in the active set
 * repeats the membership check. Dispose removes that subscription.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LineArrayPlugin
{
  class ActiveSoundSourceVisual : VisuBase, IConnector, IDisposable
  {
    private readonly ISectionSource activeSources;
    private readonly IDockPanel theme;
    private readonly int layer;
    private ICollection<IBorderShape> plots;
    private ICollection<Shape> outlines;
    private ISectionItem node;

    public ActiveSoundSourceVisual(ISectionItem soundSource, ISectionSource activeSources, IDockPanel theme, int layer)
    {
      Guard.NotNull(soundSource, "soundSource");
      Guard.NotNull(activeSources, "activeSources");
      Guard.NotNull(theme, "theme");
      Node = soundSource;
      this.activeSources = activeSources;
      this.theme = theme;
      this.layer = layer;
      BuildShapes();
      // Visibility is set before subscribing, so the first state is right even if no change event
      // ever fires.
      UpdateVisibility();
      this.activeSources.SectionsChanged += OnSectionsChanged;
    }
    public void Dispose()
    {
      activeSources.SectionsChanged -= OnSectionsChanged;
    }

    public ISectionItem Node
    {
      get => node;
      private set => node = value;
    }
    public override int Layer => layer;

    public override Axis RenderMode => Axis.Primary;

    public override ICollection<Shape> Outlines => outlines;

    public override ICollection<IBorderShape> Plots => plots;

    private void OnSectionsChanged(IEnumerable<ISectionItem> sections)
    {
      UpdateVisibility();
    }

    private void UpdateVisibility()
    {
      // A source missing from the active Sections collection is hidden.
      IsHidden = !activeSources.Sections.Contains(Node);
    }

    private void BuildShapes()
    {
      var color = theme.GetColor("ColorPlot");
      double radius = 0.004;
      List<Point2D> points = new List<Point2D>();
      // There are 32 points at angles of 2π/32·c, which is steps of 11.25°. For example, c = 8
      // gives π/2, the point (0, 0.004).
      for (int c = 0; c < 32; c++)
      {
        double d = Math.PI * 2d / 32 * c;
        points.Add(PolarPoint(radius,d));
      }

      plots = new List<IBorderShape>
      {
        new ArrowShape(new PointList(points),
                      new ColorBrush(System.Drawing.Color.Transparent),color,
                      0.001, FillMode.None, LineCap.Round) { },
      };
      // The outline is one diameter from angle π/4 to 5π/4, roughly (0.00283, 0.00283) to
      // (-0.00283, -0.00283).
      outlines = new List<Shape>
      {
        new OutlineVisu(new Point2D[]{PolarPoint(radius,Math.PI/4),
                          PolarPoint(radius,Math.PI/4*5)},color,
                          0.001, FillMode.None, LineCap.Round) { },
      };
      // This runs after both plots and outlines are assigned, so listeners see the full geometry.
      NotifyGeometryChanged();
    }

    private static Point2D PolarPoint(double radius, double angle)
    {
      return new Point2D(radius * Math.Cos(angle), radius * Math.Sin(angle));
    }

  }
}
