/*
 * Wraps every header in one SoundSourceShiftedOutline drawn at layer primaryIndex. Each call asks
 * the channel writer for a new projection binding of the shared plane and bounds at the origin,
 * and the outline disposes that binding when it is disposed.
 */
using S4.Core;
using System.Collections.Generic;

namespace LineArrayPlugin
{
  using BoundingBox = DefaultSolver;

  internal class SoundSourceShiftedVisuFactory : IWireLister
  {
    private readonly IExtentSource plane;
    private readonly BoundingBox bounds;
    private readonly IDockPanel themeManager;
    private readonly IChannelWriter channelWriter;

    public SoundSourceShiftedVisuFactory(IExtentSource plane, BoundingBox bounds, IDockPanel themeManager, IChannelWriter channelWriter)
    {
      this.plane = plane;
      this.bounds = bounds;
      this.themeManager = themeManager;
      this.channelWriter = channelWriter;
    }

    public IEnumerable<ElementVisuBase> ListWires(IHeaderItem header, int primaryIndex, int secondaryIndex)
    {
      return new List<ElementVisuBase>
      {
        new SoundSourceShiftedOutline(header, this.channelWriter.WriteChannel(this.plane, this.bounds, IPosition.Origin()), this.themeManager, primaryIndex)
      };
    }
  }
}
