/*
 * Builds a ConnectorVisual for each row of a section to draw the splay lines of a dragged
 * connector. GetWires maps rows lazily through CreateWire, which wraps the section owner's frame
 * and the shared projection plane in a new AlignedPlane for each row, so every visual gets its own
 * plane and disposes it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LineArrayPlugin
{
  /// <summary>
  /// This factory is specific for the dragged connectors.
  /// </summary>
  internal class ConnectorVisuFactory : IWireSource
  {
    private readonly IObjectCollection draggingSelection;
    private readonly IRecordSource barriers;
    private readonly IExtentSource projectionPlane;

    public ConnectorVisuFactory(IObjectCollection draggingSelection, IRecordSource barriers, IExtentSource projectionPlane)
    {
      // Only the selection is checked here; barriers and the wrapped plane are checked by
      // ConnectorVisual when a wire is built.
      if (draggingSelection == null) throw new ArgumentNullException("draggingSelection");
      this.draggingSelection = draggingSelection;
      this.barriers = barriers;
      this.projectionPlane = projectionPlane;
    }

    public IEnumerable<IWireEnd> GetWires(ISectionItem section, ParentPosition parentPosition, int zIndex) => section.Rows.Select(row => this.CreateWire(row, section.Owner, parentPosition, zIndex));

    private IWireEnd CreateWire(IRowItem row, FrameProvider frame, ParentPosition parentPosition, int zIndex)
    {
      var plane = new AlignedPlane(frame, this.projectionPlane);
      return new ConnectorVisual(row, this.draggingSelection, plane, parentPosition, this.barriers, zIndex);
    }
  }
}
