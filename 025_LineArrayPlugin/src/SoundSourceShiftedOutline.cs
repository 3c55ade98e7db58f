/*
 * Draws one thin segment per handle surface of a header, with the anchor's orientation applied to
 * each surface point before projection, then moves the result to the anchor's projected origin.
 * Because the orientation is built into the geometry, an orientation change rebuilds the shapes
 * while a location change only moves the translation. A plane resize rebuilds only when the normal
 * or the x-axis direction moved by more than 0.0001. Dispose detaches all handlers and also
 * disposes the projection binding.
 */
using S4.Core;
using System.Collections.Generic;

namespace LineArrayPlugin
{
  /// <summary>
  /// Visual element showing the shifted outline of a sound source in the side view.
  /// </summary>
  internal class SoundSourceShiftedOutline : VisuBase, ElementVisuBase
  {
    private readonly IHeaderItem header;
    private readonly IProjectionBinding plane;
    private readonly IDockPanel themeManager;
    private readonly int zIndex;
    private IColorSetting color;
    private IPosition lastNormal;
    private IPosition lastDirection;
    private List<Shape> shapes;

    public SoundSourceShiftedOutline(IHeaderItem header, IProjectionBinding plane, IDockPanel themeManager, int zIndex)
    {
      this.LayoutMode = Axis.Default;
      this.header = header;
      this.plane = plane;
      this.themeManager = themeManager;
      this.zIndex = zIndex;
      this.themeManager.ThemeChanged += this.OnThemeChanged;
      this.themeManager.ColorsChanged += this.OnColorsChanged;
      this.header.Anchor.Orientation.Changed += this.OnOrientationChanged;
      this.header.Anchor.Location.Changed += this.OnLocationChanged;
      this.header.StateChanged += this.OnStateChanged;
      // The plane state is recorded before Resized is subscribed, so the first resize is compared
      // against the plane as it was at construction.
      this.lastNormal = this.plane.Extent.Normal;
      this.lastDirection = this.plane.Extent.Map(new Point2D(1, 0)) - this.plane.Extent.Map(Point2D.Zero());
      this.plane.Resized += this.OnPlaneResized;
      this.UpdateColor();
      this.UpdatePlacement();
      this.RebuildShapes();
    }

    public override int ZIndex => this.zIndex;

    public override ICollection<Shape> Shapes => this.shapes;

    public override Axis HorizontalAlignment => Axis.Default;

    public override Axis DrawMode => Axis.Center;

    public override Axis VerticalAlignment => Axis.Default;

    public void Dispose()
    {
      this.header.Anchor.Orientation.Changed -= this.OnOrientationChanged;
      this.header.Anchor.Location.Changed -= this.OnLocationChanged;
      this.header.StateChanged -= this.OnStateChanged;
      this.plane.Resized -= this.OnPlaneResized;
      this.plane.Dispose();
      this.themeManager.ThemeChanged -= this.OnThemeChanged;
      this.themeManager.ColorsChanged -= this.OnColorsChanged;
    }

    private void UpdateColor()
    {
      this.color = this.themeManager.GetColor("SideView_SoundSource_OutlineColor_Shifted");
    }

    private void OnThemeChanged()
    {
      this.UpdateColor();
      this.RebuildShapes();
      base.Redraw();
    }

    private void OnColorsChanged(List<long> changedColors)
    {
      this.UpdateColor();
      this.RebuildShapes();
      base.Redraw();
    }

    private void OnStateChanged(Phase phase)
    {
      // Only Phase.On rebuilds; every other phase is ignored.
      if (phase != Phase.On) return;
      this.RebuildShapes();
      base.Redraw();
    }

    private void OnLocationChanged()
    {
      this.UpdatePlacement();
    }

    private void OnOrientationChanged()
    {
      this.RebuildShapes();
    }

    private void OnPlaneResized()
    {
      var direction = this.plane.Extent.Map(new Point2D(1, 0)) - this.plane.Extent.Map(Point2D.Zero());
      // Either a turned normal or a turned x-axis invalidates the stored geometry; both are
      // re-recorded so the next resize compares against this state.
      if ((this.lastNormal - this.plane.Extent.Normal).Length > 0.0001 ||
        (this.lastDirection - direction).Length > 0.0001)
      {
        this.lastNormal = this.plane.Extent.Normal;
        this.lastDirection = this.plane.Extent.Map(new Point2D(1, 0)) - this.plane.Extent.Map(Point2D.Zero());
        this.RebuildShapes();
      }
      this.UpdatePlacement();
    }

    private void UpdatePlacement()
    {
      // Only the translation is set, because the rotation is already contained in the shape
      // points.
      var translation = this.plane.Extent.Map(this.header.Anchor.ToGlobal(IPosition.Origin()));
      this.Placement.Transform.Translation = translation;
    }

    private void RebuildShapes()
    {
      // A new list replaces the old one instead of clearing it, and Shapes always returns the
      // latest list.
      this.shapes = new List<Shape>();

      foreach (var surface in this.header.Handles)
      {
        var start = this.plane.Extent.Map(this.header.Anchor.Orientation.Apply(surface.Start));
        var end = this.plane.Extent.Map(this.header.Anchor.Orientation.Apply(surface.End));

        var line = new OutlineVisu(new[] { start, end }, this.color) { LineWidth = Metrics.MmPerPixel };

        this.shapes.Add(line);
      }

      base.Redraw();
    }
  }

  /// <summary>
  /// Line widths in these visuals are multiples of MmPerPixel; for example, 1.8 × MmPerPixel ≈
  /// 0.000476 for the sound-source outlines.
  /// </summary>
  internal static class Metrics
  {
    public static double MmPerPixel => 0.0002645833333333333;
  }
}
