/*
 * Draws the places where an audience zone's shapes cut the extent's plane, as outline polylines in
 * the theme's outline colour. Each shape's intersection is mapped to positions through the zone's
 * owner, projected into the extent's 2D space and sorted by start X, and then segments that touch
 * are chained into one line. Theme, colour, owner, selection and resize events trigger a rebuild,
 * but only while IsActive is set, which Disconnect sets and Connect clears.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using S4.Core;
using BRASATRA.Drawing.TwoD.GuiInterfaces;
using BRASATRA.Drawing.Themes;

namespace LineArrayPlugin
{
  internal class ZoneSegmentVisual : VisuBase, IWire, ElementVisuBase, ElementVisu, IDisposable
  {
    private readonly int zIndex;

    private readonly IItemContainer zone;

    private readonly IExtentSource extentSource;

    private readonly IDockPanel theme;

    private IColorSetting outlineColor;

    private readonly List<Shape> visuals = new List<Shape>();

    private readonly object sync = new object();

    public ZoneSegmentVisual(IItemContainer audienceZone, IExtentSource extent, IDockPanel themeManager, IChannelIndices layerInfo)
    {
      Orientation = Axis.Horizontal;
      zone = audienceZone;
      extentSource = extent;
      theme = themeManager;
      theme.ThemeChanged += OnThemeChanged;
      theme.ColorsChanged += OnColorsChanged;
      // The layer index is read once here, unlike the shape list, which is rebuilt on each event.
      zIndex = layerInfo.Index13;
      extentSource.Resized += OnResized;
      zone.Selected += OnSelected;
      zone.Owner.Changed += OnOwnerChanged;

      Refresh();
    }

    public override int ZIndex => zIndex;

    public override ICollection<Shape> Shapes
    {
      get
      {
        lock (sync)
        {
          return visuals;
        }
      }
    }

    public override Axis Category => Axis.Vertical;

    public void Dispose()
    {
      theme.ThemeChanged -= OnThemeChanged;
      theme.ColorsChanged -= OnColorsChanged;
      extentSource.Resized -= OnResized;
      zone.Selected -= OnSelected;
      zone.Owner.Changed -= OnOwnerChanged;
    }

    public void Disconnect()
    {
      IsActive = true;
      Refresh();
    }

    public void Connect()
    {
      IsActive = false;
    }

    private void Refresh()
    {
      if (!IsActive)
      {
        return;
      }

      outlineColor = theme.GetColor("SideView_AudienceZoneProfile_OutlineColor");
      RebuildVisuals();
    }

    private void OnThemeChanged()
    {
      Refresh();
    }

    private void OnColorsChanged(List<long> changedIds)
    {
      Refresh();
    }

    private void OnOwnerChanged()
    {
      Refresh();
    }

    private void OnSelected()
    {
      Refresh();
    }

    private void OnResized()
    {
      Refresh();
    }

    private void RebuildVisuals()
    {
      lock (sync)
      {
        // The zone's owner must be a FrameProvider, or the cast throws before the list is touched.
        var transform =
          Intersector.Create((FrameProvider)zone.Owner, extentSource.Extent.Plane);
        // Shapes whose tnth result is null do not reach the plane and are dropped.
        var query = from loop in zone.Shapes
                    let intersection = loop.tnth(transform)
                    where intersection != null
                    let start = zone.Owner.ToPosition(intersection.Start)
                    let end = zone.Owner.ToPosition(intersection.End)
                    let segment = new Range2(extentSource.Extent.Project(start), extentSource.Extent.Project(end))
                    orderby segment.Start.X
                    select segment;

        var segments =
          query.ToArray();
        visuals.Clear();
        // With no segments, the emptied list is still announced so the view drops its old lines.
        if (segments.Length == 0)
        {
          RaiseVisualsChanged();
          return;
        }

        // Segments with X 0→2, 2→5 and 7→9 give points 0, 2 and 5. The jump to 7 then emits that
        // polyline and starts a new one at 7, 9, which the final add after the loop emits.
        var points = new List<Point2D>();
        points.Add(segments[0].Start);

        foreach (var piece in segments)
        {
          // Ends closer than 1e-06 count as touching.
          if ((piece.Start - points.Last()).Length < 1e-06)
          {
            points.Add(piece.End);
          }
          else
          {
            visuals.Add(new OutlineVisu(points,
                              outlineColor, Metrics.MmPerPixel, FillMode.Outline, LineCap.Round))
                 ;
            points.Clear();
            points.Add(piece.Start);
            points.Add(piece.End);
          }
        }

        visuals.Add(new OutlineVisu(points, outlineColor, Metrics.MmPerPixel, FillMode.Outline,
                          LineCap.Round));
        RaiseVisualsChanged();
      }
    }
  }
}
