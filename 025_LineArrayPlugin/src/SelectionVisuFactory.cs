/*
 * Wraps every header in exactly one CompositeElementVisu and gives it the wire factories,
 * channel-writer factory, parent position and bounds supplied at construction. The secondary index
 * is passed on to the composite, and each call builds a new list and a new visual.
 */
using S4.Core;
using System.Collections.Generic;

namespace LineArrayPlugin
{
  using BoundingBox = DefaultSolver;

  internal class SelectionVisuFactory : IWireLister
  {
    private readonly IWireFactory wireFactory;
    private readonly IWireBuilder wireBuilder;
    private readonly IChannelWriterFactory channelWriterFactory;
    private readonly ParentPosition parentPosition;
    private readonly BoundingBox bounds;

    public SelectionVisuFactory(IWireFactory wireFactory, IWireBuilder wireBuilder, IChannelWriterFactory channelWriterFactory, ParentPosition parentPosition, BoundingBox bounds)
    {
      this.wireFactory = wireFactory;
      this.wireBuilder = wireBuilder;
      this.channelWriterFactory = channelWriterFactory;
      this.parentPosition = parentPosition;
      this.bounds = bounds;
    }

    public IEnumerable<ElementVisuBase> ListWires(IHeaderItem header, int primaryIndex, int secondaryIndex)
    {
      return new List<ElementVisuBase>{ new CompositeElementVisu(header, this.parentPosition, this.bounds, this.wireFactory, this.wireBuilder, this.channelWriterFactory, secondaryIndex) };
    }
  }
}
