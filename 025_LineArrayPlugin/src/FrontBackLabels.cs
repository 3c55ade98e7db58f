/*
 * Shows a title and a subtitle label for an editable area. Their text comes from the dialog that
 * audienceAreaFrontBackLabelsFactory opens for that area, and they sit just below the area's
 * Background and Foreground points. Separate events keep each part current: the dialog's Closed
 * event updates the text, area state and scaling X changes move the labels, theme events recolor
 * them, highlight changes toggle qkgy, and TopValueChanged sets qvga from
 * sideViewSettings.IsLocked. The labels are created once and changed in place afterwards. Dispose
 * unsubscribes everything and disposes the dialog it opened.
 */
using System;
using System.Collections.Generic;

namespace LineArrayPlugin
{
  internal class FrontBackLabels : OverlayBase, IChildView, ChildItem, IDisposable
  {
    private const double TextSize = 0.00238125;

    private const double LabelOffset = 0.003;

    private readonly IEditableItem area;

    private readonly IObjectCollection highlightedObject;

    private readonly IDialog dialog;

    private readonly int zOrder;

    private readonly IPoint2D scalingFactors;

    private readonly IBoundsSetting sideViewSettings;

    private readonly ThemeResources themeManager;

    private ChartLegendItem subtitleLabel;

    private ChartLegendItem titleLabel;

    private bool isHighlighted;

    private readonly List<IChartLabel> labels = new List<IChartLabel>();

    public FrontBackLabels(IDialogFactory audienceAreaFrontBackLabelsFactory, IEditableItem area, ThemeResources themeManager, IChannelIndices layerInfo, IObjectCollection highlightedObject, IPoint2D scalingFactors, IBoundsSetting sideViewSettings)
    {
      qvgf = ChartAlignment.Near;
      if (audienceAreaFrontBackLabelsFactory == null)
      {
        throw new ArgumentNullException("audienceAreaFrontBackLabelsFactory");
      }
      if (area == null)
      {
        throw new ArgumentNullException("area");
      }
      if (themeManager == null)
      {
        throw new ArgumentNullException("themeManager");
      }
      if (layerInfo == null)
      {
        throw new ArgumentNullException("layerInfo");
      }
      if (highlightedObject == null)
      {
        throw new ArgumentNullException("highlightedObject");
      }
      if (scalingFactors == null)
      {
        throw new ArgumentNullException("scalingFactors");
      }
      if (sideViewSettings == null)
      {
        throw new ArgumentNullException("sideViewSettings");
      }
      this.area = area;
      this.themeManager = themeManager;
      this.highlightedObject = highlightedObject;
      this.scalingFactors = scalingFactors;
      this.sideViewSettings = sideViewSettings;
      zOrder = layerInfo.Index14;
      // The dialog is owned here: it is opened per instance and disposed in Dispose.
      dialog = audienceAreaFrontBackLabelsFactory.Open(this.area);
      dialog.Closed += new Action(UpdateTexts);
      this.area.StateChanged += new Action<PlaybackState>(OnAreaStateChanged);
      this.themeManager.laxy += new Action(UpdateColors);
      this.themeManager.laxz += new Action<List<long>>(OnThemeColorsChanged);
      this.highlightedObject.ValueChanged += new Action<object>(OnHighlightChanged);
      this.scalingFactors.XChanged += new Action(UpdatePositions);
      this.sideViewSettings.TopValueChanged += new Action(UpdateVisibility);
      // Order matters: isHighlighted must be set before CreateLabels reads it, and the labels must
      // exist before UpdatePositions writes qkha, or that call would dereference null.
      UpdateVisibility();
      UpdateHighlighted();
      CreateLabels();
      UpdatePositions();
    }

    private void UpdateVisibility()
    {
      qvga = sideViewSettings.IsLocked;
    }

    public override int ZOrder
    {
      get
      {
        return zOrder;
      }
    }

    public override ICollection<IChartLabel> Labels
    {
      get
      {
        return labels;
      }
    }

    public void Dispose()
    {
      dialog.Closed -= new Action(UpdateTexts);
      area.StateChanged -= new Action<PlaybackState>(OnAreaStateChanged);
      themeManager.laxy -= new Action(UpdateColors);
      themeManager.laxz -= new Action<List<long>>(OnThemeColorsChanged);
      highlightedObject.ValueChanged -= new Action<object>(OnHighlightChanged);
      scalingFactors.XChanged -= new Action(UpdatePositions);
      sideViewSettings.TopValueChanged -= new Action(UpdateVisibility);
      dialog.Dispose();
    }

    private void CreateLabels()
    {
      // Both labels use AxisScale.ThirdOctave and TextSize, and their text is taken from the
      // dialog as it stands at construction.
      titleLabel = CreateLabel(dialog.Title, AxisScale.ThirdOctave);
      subtitleLabel = CreateLabel(dialog.Subtitle, AxisScale.ThirdOctave);
      labels.AddRange(new List<IChartLabel>
      {
        titleLabel,
        subtitleLabel
      });
    }

    private void UpdateHighlighted()
    {
      isHighlighted = (highlightedObject.Value == area.Payload);
    }

    private void OnHighlightChanged(object value)
    {
      // Keeps the old state so the labels and qkol are touched only when highlighting actually
      // flips; repeated events that leave it unchanged do nothing.
      bool flag = isHighlighted;
      UpdateHighlighted();
      if (flag != isHighlighted)
      {
        titleLabel.qkgy = isHighlighted;
        subtitleLabel.qkgy = isHighlighted;
        qkol();
      }
    }

    private void UpdateColors()
    {
      // GetTextColor queries the theme separately for each label, so both labels pick up the
      // current MeasureTextColor.
      titleLabel.qkgw = GetTextColor();
      subtitleLabel.qkgw = GetTextColor();
      qkol();
    }

    private void OnThemeColorsChanged(List<long> changedColors)
    {
      UpdateColors();
    }

    private void UpdateTexts()
    {
      titleLabel.qkgv = dialog.Title;
      subtitleLabel.qkgv = dialog.Subtitle;
      qkol();
    }

    private void UpdatePositions()
    {
      // The offset grows with the chart scale: with scalingFactors.X = 2, each label sits 0.006
      // below its point.
      double num = 0.003 * scalingFactors.X;
      // The title follows Background and the subtitle follows Foreground.
      titleLabel.qkha = area.Background - new Point2D(0.0, num);
      subtitleLabel.qkha = area.Foreground - new Point2D(0.0, num);
      qkol();
    }

    private void OnAreaStateChanged(PlaybackState state)
    {
      UpdatePositions();
    }

    private ChartLegendItem CreateLabel(string text, AxisScale scale)
    {
      // Starts at Point2D.remv(); the real position is written by UpdatePositions right after
      // CreateLabels.
      return new ChartLegendItem(text, Point2D.remv(), GetTextColor(), 0.00238125, scale, false, ChartBorderStyle.None, isHighlighted, false, 0);
    }

    private ThemeColor GetTextColor()
    {
      return themeManager.GetColor("MeasureTextColor");
    }
  }
}
