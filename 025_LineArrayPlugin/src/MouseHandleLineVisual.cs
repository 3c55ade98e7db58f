/*
 * Draws one straight handle line from a header's start along its end direction while the header is
 * open, and clips it at the barriers. Barrier refreshes, anchor changes, plane resizes, parent
 * moves, selection changes and theme or color changes all lead to a full Rebuild. Rebuild rereads
 * the theme color, clears the handle list and redraws. Selecting the header's payload sets the
 * Highlighted role and doubles the line width. Dispose detaches all eight subscriptions made in
 * the constructor.
 */
using S4.Core;
using System.Collections.Generic;

namespace LineArrayPlugin
{
  internal class MouseHandleLineVisual : VisuBase, ElementVisuBase
  {
    private IColorSetting color;
    private readonly int zIndex;
    private readonly IHeaderItem header;
    private readonly IExtentSource plane;
    private readonly List<Shape> handles;
    private readonly IRecordSource barriers;
    private readonly IObjectCollection selection;
    private readonly IDockPanel themeManager;
    private readonly ParentPosition parentPosition;
    private ColorRole colorRole;

    public MouseHandleLineVisual(IHeaderItem header, IExtentSource plane, IRecordSource barriers, int zIndex, IObjectCollection selection, IDockPanel themeManager, ParentPosition parentPosition)
    {
      this.LayoutMode = Axis.Default;
      this.zIndex = zIndex;
      this.header = header;
      this.plane = plane;
      this.barriers = barriers;
      this.selection = selection;
      this.themeManager = themeManager;
      this.parentPosition = parentPosition;
      this.handles = new List<Shape>();

      this.barriers.Refreshed += this.Rebuild;
      this.header.Anchor.Changed += this.Rebuild;
      this.header.StateChanged += this.OnStateChanged;
      this.plane.Resized += this.Rebuild;
      this.selection.ValueChanged += this.OnSelectionChanged;
      this.parentPosition.Changed += this.Rebuild;
      this.themeManager.ThemeChanged += this.OnThemeChanged;
      this.themeManager.ColorsChanged += this.OnColorsChanged;

      // Visibility is set only here and on the Auto phase; Rebuild itself draws nothing while the
      // header is closed.
      this.UpdateVisibility();
      this.Rebuild();
    }

    private void UpdateVisibility()
    {
      this.IsVisible = this.header.IsOpen;
    }

    public override int ZIndex => this.zIndex;

    public override ICollection<Shape> Shapes => this.handles;

    public override Axis HorizontalAlignment => Axis.Default;

    public override Axis DrawMode => Axis.Center;

    public override Axis VerticalAlignment => Axis.Default;

    public override ColorRole SelectionState => this.colorRole;

    public void Dispose()
    {
      this.header.Anchor.Changed -= this.Rebuild;
      this.header.StateChanged -= this.OnStateChanged;
      this.plane.Resized -= this.Rebuild;
      this.parentPosition.Changed -= this.Rebuild;
      this.selection.ValueChanged -= this.OnSelectionChanged;
      this.barriers.Refreshed -= this.Rebuild;
      this.themeManager.ThemeChanged -= this.OnThemeChanged;
      this.themeManager.ColorsChanged -= this.OnColorsChanged;
    }

    private void Rebuild()
    {
      // The color is reread on every rebuild, so the theme and color handlers need no state of
      // their own.
      this.color = this.themeManager.GetColor("SideView_MouseHandleLine_Color");
      this.handles.Clear();

      if (this.header.IsOpen)
      {
        var start = this.plane.Extent.Map(this.header.Anchor.ToGlobal(this.header.Start));

        // Subtracting the mapped origin turns the mapped end point into a direction in the plane;
        // after normalizing, the handle is a fixed 200 units long before clipping.
        var origin = this.plane.Extent.Map(this.header.Anchor.ToGlobal(IPosition.Origin()));
        var direction = this.plane.Extent.Map(this.header.Anchor.ToGlobal(this.header.End)) - origin;
        direction = direction.Normalize();

        var end = start + direction * 200;

        start = this.parentPosition.ToLocal(start);
        end = this.parentPosition.ToLocal(end);

        var segment = new Range2(start, end);
        // ClipTo works in parent-local coordinates, which is why the points are converted with
        // ToLocal above and ToParent afterwards.
        segment = ClipExtensions.ClipTo(this.barriers, segment);

        var points = new List<Point2D>();
        points.Add(this.parentPosition.ToParent(segment.Start));
        points.Add(this.parentPosition.ToParent(segment.End));

        // The role is updated before the width is chosen: a selected payload gives 2 × MmPerPixel,
        // any other case 1 × MmPerPixel.
        this.UpdateColorRole();
        var widthFactor = this.colorRole == ColorRole.Highlighted ? 2d : 1d;
        this.handles.Add(new OutlineVisu(points, this.color, Metrics.MmPerPixel * widthFactor));
      }

      base.Redraw();
    }

    private void UpdateColorRole()
    {
      var role = this.selection.Value == this.header.Payload ? ColorRole.Highlighted : ColorRole.Normal;

      // NotifyChanged fires only when the role actually flips, so repeated rebuilds with the same
      // selection raise no change.
      if (role != this.colorRole)
      {
        this.colorRole = role;
        base.NotifyChanged();
      }
    }

    private void OnStateChanged(Phase phase)
    {
      // Phase.On rebuilds the geometry, Phase.Auto only re-reads IsOpen, and any other phase is
      // ignored.
      if (phase == Phase.On) this.Rebuild();
      if (phase == Phase.Auto) this.UpdateVisibility();
    }

    private void OnThemeChanged()
    {
      this.Rebuild();
    }

    private void OnColorsChanged(System.Collections.Generic.IList<long> changedColors)
    {
      this.Rebuild();
    }

    private void OnSelectionChanged(object selected)
    {
      this.Rebuild();
    }
  }
}
