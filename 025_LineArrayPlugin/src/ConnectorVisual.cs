/*
 * Draws one line per splay angle of a connector while that connector is the dragged selection. The
 * constructor validates its inputs, hides itself, evaluates the current selection once and then
 * follows selection changes. UpdateShapes builds a reference segment along the parent header's
 * direction, rotates it about the connector's anchor for each angle, clips it at the barriers and
 * redraws. Dispose releases the projection binding and the selection subscription.
 */
using S4.Core;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace LineArrayPlugin
{
  /// <summary>
  /// Lines showing the splay directions of a dragged connector, clipped at the barriers.
  /// </summary>
  internal class ConnectorVisual : VisuBase, IWireEnd
  {
    private readonly IRowItem connector;
    private readonly IObjectCollection draggedSelection;
    private readonly IProjectionBinding projectionPlane;
    private readonly ParentPosition parentPosition;
    private readonly IRecordSource barriers;
    private readonly int zIndex;
    private readonly IColorSetting color = new ColorBrush(Color.DarkGray);
    private readonly IList<Shape> shapes = new List<Shape>();

    public ConnectorVisual(IRowItem connector, IObjectCollection draggedSelection, IProjectionBinding projectionPlane, ParentPosition parentPosition, IRecordSource barriers, int zIndex)
    {
      Validate(connector, draggedSelection, projectionPlane, barriers);

      this.LayoutMode = Axis.Default;
      this.IsVisible = false;

      this.connector = connector;
      this.draggedSelection = draggedSelection;
      this.projectionPlane = projectionPlane;
      this.parentPosition = parentPosition;
      this.barriers = barriers;
      this.zIndex = zIndex;

      // Runs the handler once, so a connector that is already selected is drawn without waiting
      // for a change.
      this.OnSelectionChanged(this.draggedSelection.Value);
      this.draggedSelection.ValueChanged += this.OnSelectionChanged;
    }

    private static void Validate(IRowItem connector, IObjectCollection draggedSelection, IExtentSource projectionPlane, IRecordSource barriers)
    {
      if (connector == null) throw new ArgumentNullException("connector");
      if (draggedSelection == null) throw new ArgumentNullException("draggedSelection");
      if (projectionPlane == null) throw new ArgumentNullException("projectionPlane");
      if (barriers == null) throw new ArgumentNullException("barriers");
    }

    public override int ZIndex => this.zIndex;

    public override ICollection<Shape> Shapes => this.shapes;

    public override Axis DrawMode => Axis.Stretch;

    public IRowItem End => this.connector;

    public void Dispose()
    {
      this.projectionPlane.Dispose();
      this.draggedSelection.ValueChanged -= this.OnSelectionChanged;
    }

    private void OnSelectionChanged(object selected)
    {
      // This is a reference comparison: any other object, including null, hides the lines but
      // leaves the old shapes in place until the next rebuild.
      if (this.End != selected)
      {
        this.IsVisible = false;
        return;
      }

      this.UpdateShapes();
      this.IsVisible = true;
    }

    private void UpdateShapes()
    {
      this.shapes.Clear();

      var header = this.End.Parent;
      var start = this.projectionPlane.Extent.Map(((IRenderTarget)header.Anchor).ToGlobal(header.Start));
      // Scaling by 100 puts the far end 100 direction lengths from the start; ClipTo later
      // shortens the segment at the barriers.
      var direction = this.projectionPlane.Extent.Map(RenderHelper.ToGlobalDirection((IRenderTarget)header.Anchor, header.End)) * 100.0;
      var pivot = this.projectionPlane.Extent.Map(this.End.Anchor.Location.Value);
      // near and far are taken relative to the pivot so that Rotate turns them about the
      // connector's anchor; adding pivot back restores plane coordinates.
      var near = start - pivot;
      var far = start + direction - pivot;

      // Each value's angle is made relative to the connector's Weight: a value of 10 with Weight 4
      // rotates both points by -6. With no values there are no lines, but Redraw still runs.
      foreach (var angle in this.End.Values.Select(new Func<Tuple<string, double>, double>(this.GetRelativeAngle)))
      {
        var first = VectorExtensions.Rotate(near, -angle) + pivot;
        var second = VectorExtensions.Rotate(far, -angle) + pivot;

        // Clipping works in the parent's local frame, so both ends go to local coordinates before
        // ClipTo and back to parent coordinates after it.
        first = this.parentPosition.ToLocal(first);
        second = this.parentPosition.ToLocal(second);

        var segment = new Range2(first, second);
        segment = ClipExtensions.ClipTo(this.barriers, segment);

        first = this.parentPosition.ToParent(segment.Start);
        second = this.parentPosition.ToParent(segment.End);

        var line = new OutlineVisu(new[] { first, second }, this.color) { LineWidth = 1d}; 
        this.shapes.Add(line);
      }

      base.Redraw();
    }

    private double GetRelativeAngle(Tuple<string, double> value) => value.Item2 - this.End.Weight;
  }
}
