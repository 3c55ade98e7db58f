/*
 * Holds one OriginMarker as its only child and keeps the marker's color and visibility in step
 * with the application. Theme and color notifications pass a freshly read Origin_Color to the
 * marker. Mode changes and bottom-value changes re-evaluate whether the marker is shown.
 */
using S4.Core;
using System.Collections.Generic;

namespace LineArrayPlugin
{
  /// <summary>
  /// Visual element set representing system definition in side view.
  /// </summary>
  internal class OriginMarkerGroup : VisuBase
  {
    private readonly OriginMarker origin;
    private readonly IModeSource selectedObjectType;
    private readonly IBoundsSetting sideViewSettings;
    private readonly IDockPanel themeManager;
    private readonly List<ElementVisu> items = new List<ElementVisu>();

    public OriginMarkerGroup(IDockPanel themeManager, IChannelIndices layerInfo, IModeSource selectedObjectType, IBoundsSetting sideViewSettings)
    {
      Guard.NotNull(themeManager, "themeManager");
      Guard.NotNull(layerInfo, "layerInfo");
      Guard.NotNull(selectedObjectType, "selectedObjectType");
      Guard.NotNull(sideViewSettings, "sideViewSettings");

      this.themeManager = themeManager;
      this.themeManager.ThemeChanged += this.OnThemeChanged;
      this.themeManager.ColorsChanged += this.OnColorsChanged;

      this.selectedObjectType = selectedObjectType;
      this.selectedObjectType.ModeChanged += this.UpdateVisibility;

      this.sideViewSettings = sideViewSettings;
      this.sideViewSettings.BottomValueChanged += this.UpdateVisibility;

      // The marker uses layer Index20 and labels its axes D and Z; its visibility is set before it
      // is added to the children.
      this.origin = new OriginMarker(this.themeManager.GetColor("Origin_Color"), layerInfo.Index20, "D", "Z");
      this.UpdateVisibility();
      this.items.Add(this.origin);
    }

    public override ICollection<ElementVisu> Children => this.items;

    /// <summary>
    /// Both handlers re-read the color; SetColorStyle ignores only the same setting passed again.
    /// </summary>
    private void OnThemeChanged()
    {
      this.origin.SetColorStyle(this.themeManager.GetColor("Origin_Color"));
    }

    private void OnColorsChanged(List<long> changedColors)
    {
      this.origin.SetColorStyle(this.themeManager.GetColor("Origin_Color"));
    }

    private void UpdateVisibility()
    {
      // The marker is shown only when mode 0 is selected and the side view settings are enabled;
      // any other combination hides it, for example mode 1 with the settings enabled.
      if (this.selectedObjectType.Mode == 0 && this.sideViewSettings.IsEnabled)
      {
        this.origin.Show();
        return;
      }

      this.origin.Hide();
    }
  }
}
