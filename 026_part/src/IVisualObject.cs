/*
 * Declares a drawable shape with geometry, fill, stroke, scale, offset, placement and a size and
 * extent, plus a Modified event. It also declares point operations for translating, rendering, hit
 * testing, arranging and invalidating within given bounds and options.
 */
using NodeScope = Bounds;
using PageSetup = TextAlignment;
using System;
using System.Runtime.CompilerServices;

public interface IVisualObject
{
  event Action Modified;

  PathData Geometry { get; }

  FillStyle Fill { get; set; }

  Tuple<int, int> Offset { get; set; }

  PageSetup Stroke { get; set; }

  double ScaleX { get; set; }

  double ScaleY { get; set; }

  PlacementInfo Placement { get; set; }

  double Width { get; }

  double Height { get; }

  ExtentBox Extent { get; }

  Point2D Translate(Point2D point);

  double Measure(double value, RenderOptions options);

  Point2D Render(
      Point2D point,
      NodeScope scope,
      RenderOptions options);

  Point2D HitTest(Point2D point, NodeScope scope);

  Point2D Arrange(Point2D point, NodeScope scope);

  Point2D Invalidate(Point2D point, NodeScope scope);
}
