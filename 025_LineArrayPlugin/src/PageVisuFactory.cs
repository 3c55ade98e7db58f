/*
 * Exported factory that turns each section into a SoundSourceLayers2 visual. It hands the visual
 * the selection, projection plane, layer indices, wire source and point services it was built
 * with, keeps no other state and checks none of these references.
 */
using System.ComponentModel.Composition;

namespace LineArrayPlugin
{
  /// <summary>
  /// Visu factory for the connectors (ISectionItem).
  /// </summary>
  [Export]
  internal class PageVisuFactory : IWireWriter<ISectionItem>
  {
    private readonly IObjectCollection selection;
    private readonly IExtentSource projectionPlane;
    private readonly IChannelIndices layerInfo;
    private readonly IWireSource wireSource;
    private readonly IPointBuilder pointBuilder;
    private readonly IPointFactory pointFactory;

    public PageVisuFactory(IObjectCollection selection, IExtentSource projectionPlane, IChannelIndices layerInfo, IWireSource wireSource, IPointBuilder pointBuilder, IPointFactory pointFactory)
    {
      this.selection = selection;
      this.projectionPlane = projectionPlane;
      this.layerInfo = layerInfo;
      this.wireSource = wireSource;
      this.pointBuilder = pointBuilder;
      this.pointFactory = pointFactory;
    }

    public ElementVisuBase Write(ISectionItem section)
    {
      // A new visual is built on every call; nothing is cached.
      return new SoundSourceLayers2(section, this.selection, this.projectionPlane, this.layerInfo, this.wireSource, this.pointBuilder, this.pointFactory);
    }
  }
}
