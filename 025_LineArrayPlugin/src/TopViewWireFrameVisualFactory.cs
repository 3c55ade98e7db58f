/*
 * Hands wire frame creation for each source to the point builder. It passes the plane read once at
 * construction, plus the Width and Height layers.
 */
namespace LineArrayPlugin
{
  class TopViewWireFrameVisualFactory : IConnectorFactory
  {
    private readonly IPointBuilder wireFrameFactory;
    private readonly IDimensions layers;
    private readonly IExtentSource plane;

    public TopViewWireFrameVisualFactory(IPointBuilder topviewWireFrameFactory, IEndpointProvider projectionPlaneFactory, IDimensions layers)
    {
      Guard.NotNull(topviewWireFrameFactory, "topviewWireFrameFactory");
      Guard.NotNull(projectionPlaneFactory, "projectionPlaneFactory");
      Guard.NotNull(layers, "layers");
      wireFrameFactory = topviewWireFrameFactory;
      this.layers = layers;
      // Read once and reused for every connector. When the provider is ProjectionPlaneFactory, its
      // plane is created on first access and then shared.
      plane = projectionPlaneFactory.Endpoint;
    }

    public ElementVisuBase CreateConnector(ISectionItem soundSource)
    {
      return wireFrameFactory.BuildPoint(soundSource, plane,layers.Width,layers.Height);
    }
  }
}
