/*
 * Draws a line from the origin along the sound source's normalized start direction, and keeps it
 * rotated with the source's owner. The line is thicker while the source is highlighted. Selection
 * state comes from comparing the current values of two object collections with the node's payload.
 * A change to either collection, or to the theme, rebuilds the outline. A rotation change only
 * updates the placement angle. Dispose detaches each handler the constructor attached.
 */
using System;
using System.Collections.Generic;

namespace LineArrayPlugin
{
  class SelectedSoundSourceOutline : VisuBase, IConnector, IDisposable
  {
    /// <summary>
    /// Highlighting doubles the line width, from 0.0003 to 0.0006.
    /// </summary>
    private const double NormalLineWidth = 0.0003;
    private const double HighlightedLineWidth = 0.0006;
    private readonly IObjectCollection selection;
    private readonly IObjectCollection highlighting;
    private readonly IDockPanel theme;
    private readonly int layer;
    private ICollection<Shape> outlines;
    private ColorRole selectionState;

    public SelectedSoundSourceOutline(ISectionItem soundSource,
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
      // The state must be known before UpdateOutline, because the line width depends on it.
      selectionState = GetSelectionState();
      UpdateOutline();
      Node.Owner.Rotation.Changed += UpdateRotation;
      this.selection.ValueChanged += OnSelectionChanged;
      this.highlighting.ValueChanged += OnSelectionChanged;
      this.theme.Changed += UpdateOutline;
      this.theme.ColorsChanged += OnColorsChanged;
    }

    public override int Layer => layer;

    public override ICollection<Shape> Outlines => outlines;

    public void Dispose()
    {
      Node.Owner.Rotation.Changed -= UpdateRotation;
      selection.ValueChanged -= OnSelectionChanged;
      highlighting.ValueChanged -= OnSelectionChanged;
      theme.Changed -= UpdateOutline;
      theme.ColorsChanged -= OnColorsChanged;
    }

    /// <summary>
    /// Gets the soundsource which is adapted to this visualizer
    /// </summary>
    public ISectionItem Node { get; private set; }

    public override ColorRole SelectionState => selectionState;
    public override Axis RenderMode => Axis.Primary;

    private void OnColorsChanged(List<long> ids)
    {
      UpdateOutline();
    }

    private void UpdateOutline()
    {
      // Only X and Y of the start point are used. For example, a start of (3, 4, z) gives the
      // direction (0.6, 0.8).
      var direction = new Point2D(Node.Start.X, Node.Start.Y).Normalize();
      // Selected alone keeps the normal width. Only Highlighted and SelectedAndHighlighted widen
      // the line.
      double lineWidth = SelectionState == ColorRole.Highlighted || SelectionState == ColorRole.SelectedAndHighlighted ? HighlightedLineWidth : NormalLineWidth;

      var outlineColor = theme.GetColor("TopView_SoundSource_OutlineColor");
      outlines = new List<Shape>() { new OutlineVisu(new Point2D[]{ Point2D.Origin(), direction }, outlineColor, lineWidth, FillMode.None, LineCap.Flat) };
      NotifyGeometryChanged();
      // The angle is reapplied after every rebuild, so new geometry keeps the owner's rotation.
      UpdateRotation();
    }

    private ColorRole GetSelectionState()
    {
      // The combined case is tested first, so a payload that is both selected and highlighted
      // never falls into the single-state branches below.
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
      // The state is refreshed before notifying, so listeners read the new SelectionState. The
      // geometry is rebuilt afterwards.
      selectionState = GetSelectionState();
      NotifyStateChanged();
      UpdateOutline();
    }

    private void UpdateRotation()
    {
      // Uses the first angle obtained from the reversed owner rotation.
      Placement.Rotation.Angle = AngleCalculator.GetAngles(GeometryExtensions.ReverseRotation(Node.Owner.Rotation)).Item1;
    }
  }
}
