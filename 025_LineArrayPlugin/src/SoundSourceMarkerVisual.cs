/*
 * Draws a small square marker for a sound source, filled with the theme's background color and
 * edged with its outline color. The marker is rotated with the source's owner and has a thicker
 * edge while highlighted. The constructor computes selection state, builds the marker, and
 * subscribes to rotation, selection, highlighting and theme events. Dispose detaches the same
 * handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LineArrayPlugin
{
  class SoundSourceMarkerVisual : VisuBase, IConnector, IDisposable
  {
    /// <summary>
    /// The corners of a 0.005 × 0.005 square centred on the origin, listed in order around its
    /// edge.
    /// </summary>
    private readonly Point2D[] corners = new Point2D[]
    {
      new Point2D(-0.0025,-0.0025),
      new Point2D(-0.0025, 0.0025),
      new Point2D(0.0025, 0.0025),
      new Point2D(0.0025, -0.0025),
    };
    private const double NormalLineWidth = 0.0003;
    private const double HighlightedLineWidth = 0.0006;
    private readonly IDockPanel theme;
    private readonly IObjectCollection selection;
    private readonly IObjectCollection highlighting;
    private readonly int layer;
    private ColorRole selectionState;
    private ICollection<IBorderShape> plots;

    public SoundSourceMarkerVisual(ISectionItem soundSource,
                IDockPanel theme,
                IObjectCollection selection,
                IObjectCollection highlighting,
                int layer)
    {
      Guard.NotNull(soundSource, "soundSource");
      Guard.NotNull(theme, "theme");
      Guard.NotNull(selection, "selection");
      Guard.NotNull(highlighting, "highlighting");
      Node = soundSource;
      this.theme = theme;
      this.selection = selection;
      this.highlighting = highlighting;
      this.layer = layer;
      // Computed first, because UpdateMarker picks the line width from it.
      selectionState = GetSelectionState();
      UpdateMarker();
      Node.Owner.Rotation.Changed += UpdateRotation;
      this.selection.ValueChanged += OnSelectionChanged;
      this.highlighting.ValueChanged += OnSelectionChanged;
      this.theme.Changed += UpdateMarker;
      this.theme.ColorsChanged += OnColorsChanged;
    }

    public override int Layer => layer;

    public override ColorRole SelectionState => selectionState;

    public override ICollection<IBorderShape> Plots => plots;

    public ISectionItem Node { get; private set; }

    public override Axis RenderMode => Axis.Primary;

    public void Dispose()
    {
      Node.Owner.Rotation.Changed -= UpdateRotation;
      selection.ValueChanged -= OnSelectionChanged;
      highlighting.ValueChanged -= OnSelectionChanged;
      theme.Changed -= UpdateMarker;
      theme.ColorsChanged -= OnColorsChanged;
    }

    /// <summary>
    /// The combined case is checked first. Payloads are compared with ==, and each collection's
    /// current Value is tested against the node.
    /// </summary>
    private ColorRole GetSelectionState()
    {
      if (selection.Value == Node.Payload && highlighting.Value == Node.Payload)
      {
        return ColorRole.SelectedAndHighlighted;
      }
      if (selection.Value == Node.Payload)
      {
        return ColorRole.Selected;
      }
      if (highlighting.Value == Node.Payload)
      {
        return ColorRole.Highlighted;
      }
      return ColorRole.Normal;
    }

    private void OnSelectionChanged(object value)
    {
      // Here the marker is rebuilt before the state notification, so listeners already find the
      // new plots.
      selectionState = GetSelectionState();
      UpdateMarker();
      NotifyStateChanged();
    }

    private void OnColorsChanged(List<long> ids)
    {
      UpdateMarker();
    }

    private void UpdateMarker()
    {
      var outlineColor = theme.GetColor("TopView_SoundSource_OutlineColor");
      var backgroundColor = theme.GetColor("TopView_SoundSource_BackgroundColor");
      // Selected alone keeps the 0.0003 width. Highlighted or SelectedAndHighlighted gives 0.0006.
      var lineWidth = SelectionState == ColorRole.Highlighted || SelectionState == ColorRole.SelectedAndHighlighted ? HighlightedLineWidth : NormalLineWidth;
      // A fresh plot array is built on each call from a new list of the fixed corners.
      plots = new ArrowShape[] { new ArrowShape(new PointList(corners.ToList()),
                                   backgroundColor, outlineColor,
                                             lineWidth, FillMode.None, LineCap.Flat) { } };
      // The rotation is applied before the geometry notification, so one notification covers both
      // the shape and its angle.
      UpdateRotation();
      NotifyGeometryChanged();
    }

    private void UpdateRotation()
    {
      Placement.Rotation.Angle = AngleCalculator.GetAngles(GeometryExtensions.ReverseRotation(Node.Owner.Rotation)).Item1;
    }
  }
}
