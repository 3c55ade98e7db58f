/*
 * Draws one outline segment per handle surface of a sound-source header on the projection plane,
 * then places the outlines with a translation and rotation taken from the header's anchor. The
 * geometry is rebuilt only when the plane's normal changes, when the theme or colors change, or
 * when the header turns On. Moves and turns of the anchor only recompute the placement. lastNormal
 * and lastDirection record the plane state at the last rebuild, and UpdatePlacement adds a
 * correction rotation for any change of the in-plane axis since then. A selection change only
 * switches the color role.
 */
using System.Collections.Generic;
using System.Linq;

namespace LineArrayPlugin
{
  /// <summary>
  /// Visual element showing the outline of a sound source in the side view, highlighted when selected.
  /// </summary>
  internal class SoundSourceOutlineVisual : VisuBase, ElementVisuBase
  {
    private readonly int zIndex;
    private readonly IHeaderItem header;
    private readonly IExtentSource plane;

    private readonly IObjectCollection selection;
    private readonly IDockPanel themeManager;
    private IColorSetting color;
    private readonly IList<Shape> outlines;
    private ColorRole colorRole;
    /// <summary>
    /// Both fields are set by RebuildOutlines and read by OnPlaneResized and UpdatePlacement, so a
    /// rebuild must come before the first placement.
    /// </summary>
    private IPosition lastNormal;
    private IPosition lastDirection;

    public SoundSourceOutlineVisual(IHeaderItem header, IExtentSource plane, IChannelIndices layerInfo, IObjectCollection selection, IDockPanel themeManager)
    {
      this.outlines = new List<Shape>();
      this.LayoutMode = Axis.Default;
      this.zIndex = layerInfo.Index24;
      this.plane = plane;
      this.plane.Resized += this.OnPlaneResized;
      this.selection = selection;
      this.selection.ValueChanged += this.OnSelectionChanged;
      this.themeManager = themeManager;
      this.themeManager.ThemeChanged += this.OnThemeChanged;
      this.themeManager.ColorsChanged += this.OnColorsChanged;
      this.header = header;
      this.header.Anchor.Changed += this.OnAnchorChanged;
      this.header.Anchor.Orientation.Changed += this.OnOrientationChanged;
      this.header.Anchor.Location.Changed += this.OnLocationChanged;
      this.header.StateChanged += this.OnStateChanged;
      // The order matters: the color must be read before the outlines use it, and RebuildOutlines
      // must record lastDirection before UpdatePlacement reads it.
      this.UpdateColorRole();
      this.UpdateColor();
      this.RebuildOutlines();
      this.UpdatePlacement();
    }

    public void Dispose()
    {
      this.header.Anchor.Changed -= this.OnAnchorChanged;
      this.header.Anchor.Orientation.Changed -= this.OnOrientationChanged;
      this.header.Anchor.Location.Changed -= this.OnLocationChanged;
      this.header.StateChanged -= this.OnStateChanged;
      this.plane.Resized -= this.OnPlaneResized;
      this.selection.ValueChanged -= this.OnSelectionChanged;
      this.themeManager.ThemeChanged -= this.OnThemeChanged;
      this.themeManager.ColorsChanged -= this.OnColorsChanged;
    }

    public override int ZIndex => this.zIndex;

    public override ColorRole SelectionState => this.colorRole;

    public override ICollection<Shape> Shapes => this.outlines;

    public override Axis DrawMode => Axis.Center;

    private void OnStateChanged(Phase phase)
    {
      if (phase == Phase.On) this.OnActivated();
    }

    private void UpdateColorRole()
    {
      if (this.selection.Value == this.header.Payload)
      {
        this.colorRole = ColorRole.Highlighted;
      }
      else
      {
        this.colorRole = ColorRole.Normal;
      }
      // Notifies on every call, even when the role stays the same; a selection change does not
      // rebuild the outlines themselves.
      base.NotifyChanged();
    }

    private void OnActivated()
    {
      this.RebuildOutlines();
      this.UpdatePlacement();
      base.Redraw();
    }

    private void OnLocationChanged()
    {
      this.UpdatePlacement();
    }

    private void OnOrientationChanged()
    {
      this.UpdatePlacement();
    }

    private void OnAnchorChanged()
    {
      this.UpdatePlacement();
    }

    private void OnThemeChanged()
    {
      this.UpdateColor();
      this.RebuildOutlines();
      base.Redraw();
    }

    private void OnColorsChanged(IList<long> changedColors)
    {
      this.UpdateColor();
      this.RebuildOutlines();
      base.Redraw();
    }

    private void OnSelectionChanged(object selected)
    {
      this.UpdateColorRole();
    }

    private void OnPlaneResized()
    {
      // A shift of the normal above 0.0001 means the projection itself turned, so the segments are
      // recomputed; smaller shifts keep the geometry and update only the placement.
      if ((this.plane.Extent.Normal - this.lastNormal).Length > 0.0001)
      {
        this.RebuildOutlines();
        base.Redraw();
      }

      this.UpdatePlacement();
    }

    /// <summary>
    /// Subtracting the image of (0,0) from the image of (1,0) gives the direction the plane's unit
    /// x-axis maps to.
    /// </summary>
    private IPosition GetAxisDirection(ProjectionTransform transform) => transform.Map(new Point2D(1, 0)) - transform.Map(Point2D.Zero());
    private void UpdateColor()
    {
      this.color = this.themeManager.GetColor("SideView_SoundSource_OutlineColor");
    }

    private void RebuildOutlines()
    {
      this.lastNormal = this.plane.Extent.Normal;
      this.lastDirection = this.GetAxisDirection(this.plane.Extent);

      // Each surface becomes a segment through the current plane and then an outline 1.8 ×
      // MmPerPixel wide (about 0.000476) in the current color; Redraw is left to the caller.
      var outlineShapes = this.header.Handles.Select(new System.Func<ISurface, Range2>(this.ToSegment)).ToArray()
        .Select(new System.Func<Range2, OutlineVisu>(this.ToOutline)).ToList();
      this.outlines.Clear();
      foreach (var outline in outlineShapes)
      {
        this.outlines.Add(outline);
      }
    }

    private void UpdatePlacement()
    {
      var translation = this.plane.Extent.Map(this.header.Anchor.ToGlobal(IPosition.Origin()));
      base.Placement.Transform.Translation = translation;
      var rotation = new RenderCommand(this.header.Anchor.Orientation.RotationAxis, this.header.Anchor.Orientation.RotationAngle);
      // The anchor's rotation is combined with a turn between the current x-axis direction and the
      // one stored at the last rebuild.
      var correction = RenderCommand.Between(GetAxisDirection(this.plane.Extent), this.lastDirection);
      rotation.Append(correction);
      var axis = rotation.RotationAxis;
      var angle = rotation.RotationAngle;
      // Angles above 0.0001 are scaled by Normal * axis before they are used as the 2D rotation;
      // smaller angles are used as they are.
      if (angle > 0.0001)
      {
        angle *= this.plane.Extent.Normal * axis;
      }
      base.Placement.Transform.Rotation = angle;
    }

    private Range2 ToSegment(ISurface surface)
    {
      return GeometryExtensions2.GetSegmentEndpoints(this.plane.Extent, surface);
    }

    private OutlineVisu ToOutline(Range2 segment) => new OutlineVisu(new[] { segment.Start, segment.End }, this.color, 1.8 * Metrics.MmPerPixel);
  }
}
