/*
 * Fills a coverage area with one polygon in the SideView_SoundSource_BackgroundColor theme color,
 * shown only when highlightedArea's value matches the area's Payload. The polygon is rebuilt from
 * coverageArea.Position whenever the area raises Changed, while highlight changes only recompute
 * qvga. The color is read once in the constructor, so theme events only call qkol. Dispose removes
 * all four subscriptions.
 */
using System;
using System.Collections.Generic;

namespace LineArrayPlugin
{
  internal class CoverageAreaHighlight : OverlayBase, IChildView, ChildItem, IDisposable
  {
    private readonly IConnection coverageArea;

    private readonly IObjectCollection highlightedArea;

    private readonly IChannelIndices layerInfo;

    private readonly ThemeColor color;

    private readonly ThemeResources themeManager;

    private readonly List<IChartPolygon> highlights = new List<IChartPolygon>();

    public CoverageAreaHighlight(IConnection coverageArea, IObjectCollection highlightedArea, ThemeResources themeManager, IChannelIndices layerInfo)
    {
      qvgf = ChartAlignment.Near;
      if (coverageArea == null)
      {
        throw new ArgumentNullException("coverageArea");
      }
      if (highlightedArea == null)
      {
        throw new ArgumentNullException("highlightedArea");
      }
      if (themeManager == null)
      {
        throw new ArgumentNullException("themeManager");
      }
      if (layerInfo == null)
      {
        throw new ArgumentNullException("layerInfo");
      }
      this.coverageArea = coverageArea;
      this.highlightedArea = highlightedArea;
      this.themeManager = themeManager;
      this.layerInfo = layerInfo;
      this.coverageArea.Changed += new Action(UpdateHighlight);
      this.highlightedArea.ValueChanged += new Action<object>(OnHighlightChanged);
      this.themeManager.laxy += new Action(OnThemeChanged);
      this.themeManager.laxz += new Action<List<long>>(OnThemeColorsChanged);
      // Read once into a readonly field; later theme changes never replace this instance.
      color = this.themeManager.GetColor("SideView_SoundSource_BackgroundColor");
      UpdateVisibility();
      UpdateHighlight();
    }

    private void UpdateVisibility()
    {
      qvga = (highlightedArea.Value == coverageArea.Payload);
    }

    public override ICollection<IChartPolygon> Highlights
    {
      get
      {
        return highlights;
      }
    }

    public override int ZOrder
    {
      get
      {
        return layerInfo.Index23;
      }
    }

    public void Dispose()
    {
      highlightedArea.ValueChanged -= new Action<object>(OnHighlightChanged);
      themeManager.laxy -= new Action(OnThemeChanged);
      themeManager.laxz -= new Action<List<long>>(OnThemeColorsChanged);
      coverageArea.Changed -= new Action(UpdateHighlight);
    }

    private void OnHighlightChanged(object value)
    {
      UpdateVisibility();
    }

    private void OnThemeChanged()
    {
      qkol();
    }

    private void OnThemeColorsChanged(List<long> changedColors)
    {
      // Redraws only when the changed ids include this color's ipxt; a change to an unrelated
      // color leaves the overlay untouched.
      if (changedColors.Contains(color.ipxt))
      {
        qkol();
      }
    }

    private void UpdateHighlight()
    {
      // Clearing first keeps exactly one polygon in Highlights after every update.
      highlights.Clear();
      highlights.Add(new ChartPolygonShape(color, coverageArea.Position));
      qkol();
    }
  }
}
