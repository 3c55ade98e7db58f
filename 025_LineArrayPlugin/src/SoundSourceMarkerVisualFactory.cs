/*
 * Creates one SoundSourceMarkerVisual for each sound source. Primary serves as the selection and
 * Secondary as the highlighting, and the marker goes on the Padding layer.
 */
namespace LineArrayPlugin
{
  class SoundSourceMarkerVisualFactory : IConnectorFactory
  {
    private readonly IDockPanel theme;
    private readonly IPair selectionFactory;
    private readonly IDimensions layers;

    public SoundSourceMarkerVisualFactory(IDockPanel theme,
                IPair selectionFactory,
                IDimensions layers)
    {
      Guard.NotNull(theme, "theme");
      Guard.NotNull(selectionFactory, "selectionFactory");
      Guard.NotNull(layers, "layers");
      this.theme = theme;
      this.selectionFactory = selectionFactory;
      this.layers = layers;
    }

    public ElementVisuBase CreateConnector(ISectionItem soundSource)
    {
      // Padding is read on every call, so each marker gets the value the layer set reports when it
      // is created.
      return new SoundSourceMarkerVisual(soundSource, theme, selectionFactory.Primary, selectionFactory.Secondary, layers.Padding);
    }
  }
}
