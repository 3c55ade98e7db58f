/*
 * Draws an audience zone's outline as one line from the origin to the zone's scale along X, in the
 * theme's outline colour. The line is rebuilt when the zone is deselected or when the theme or its
 * colours change, but only while IsActive is set. Disconnect sets IsActive and rebuilds at once,
 * and Connect clears it so later events are ignored. A highlight change only raises an appearance
 * change, because HighlightState compares the highlighted object with the zone's payload each time
 * it is read.
 */
using System;
using System.Collections.Generic;
using S4.Core;
using BRASATRA.Drawing.TwoD.GuiInterfaces;
using BRASATRA.Drawing.Themes;

namespace LineArrayPlugin
{
  internal class ZoneOutlineVisual : VisuBase, IWire, ElementVisuBase, ElementVisu, IDisposable
  {
    private readonly IItemContainer zone;
    private readonly IObjectCollection highlighted;
    private readonly IDockPanel theme;
    private readonly IChannelIndices layer;
    private IColorSetting outlineColor;
    private readonly List<Shape> visuals = new List<Shape>();
    private readonly object sync = new object();

    public ZoneOutlineVisual(IItemContainer audienceZone, IObjectCollection highlightedObject, IDockPanel themeManager, IChannelIndices layerInfo)
    {
      Guard.NotNull(audienceZone, "audienceZone");
      Guard.NotNull(highlightedObject, "highlightedObject");
      Guard.NotNull(themeManager, "themeManager");
      Guard.NotNull(layerInfo, "layerInfo");
      Orientation = Axis.Horizontal;

      zone = audienceZone;
      zone.Deselected += OnDeselected;
      highlighted = highlightedObject;
      highlighted.ValueChanged += OnHighlightChanged;
      theme = themeManager;
      theme.ThemeChanged += OnThemeChanged;
      theme.ColorsChanged += OnColorsChanged;
      layer = layerInfo;
      // Refresh runs last so every handler and field is assigned first, and it draws nothing
      // unless IsActive is already set.
      Refresh();
    }

    /// <summary>
    /// Unsubscribes the four handlers attached in the constructor and leaves the shape list as it
    /// is.
    /// </summary>
    public void Dispose()
    {
      highlighted.ValueChanged -= OnHighlightChanged;
      zone.Deselected -= OnDeselected;

      theme.ThemeChanged -= OnThemeChanged;
      theme.ColorsChanged -= OnColorsChanged;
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

    public override int ZIndex => layer.Index13;

    public override Axis Category => Axis.Vertical;

    public override ColorRole HighlightState => highlighted.Value == zone.Payload ? ColorRole.Highlighted : ColorRole.Normal;

    private void Refresh()
    {
      if (!IsActive)
      {
        return;
      }

      outlineColor = theme.GetColor("SideView_AudienceZoneProfile_OutlineColor");
      RebuildVisuals();
    }

    private void OnDeselected()
    {
      Refresh();
    }

    private void OnThemeChanged()
    {
      Refresh();
    }

    private void OnColorsChanged(List<long> changedIds)
    {
      Refresh();
    }

    private void RebuildVisuals()
    {
      lock (sync)
      {
        // The list is cleared, refilled and announced under the same lock that the Shapes getter
        // takes.
        visuals.Clear();
        var outline = new OutlineVisu(new[] { Point2D.Origin(), new Point2D(zone.Scale, 0) }, outlineColor,
                         Metrics.MmPerPixel, FillMode.Outline, LineCap.Round);
        visuals.Add(outline);
        RaiseVisualsChanged();
      }
    }

    private void OnHighlightChanged(object value)
    {
      RaiseAppearanceChanged();
    }
  }
}
