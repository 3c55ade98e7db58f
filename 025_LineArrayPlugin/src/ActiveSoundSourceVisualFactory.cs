/*
 * Creates one ActiveSoundSourceVisual for each sound source, sharing the active-section source and
 * theme. Each visual goes on the Depth layer of the injected layer set.
 */
namespace LineArrayPlugin
{
  class ActiveSoundSourceVisualFactory : IConnectorFactory
  {
    private readonly ISectionSource activeSources;
    private readonly IDockPanel theme;
    private readonly IDimensions layers;

    public ActiveSoundSourceVisualFactory(ISectionSource activeSources,
                IDockPanel theme,
                IDimensions layers)
    {
      Guard.NotNull(activeSources, "activeSources");
      Guard.NotNull(theme, "theme");
      Guard.NotNull(layers, "layers");
      this.activeSources = activeSources;
      this.theme = theme;
      this.layers = layers;
    }

    public ElementVisuBase CreateConnector(ISectionItem soundSource)
    {
      // Depth is read on every call, not stored, so each new visual gets the value the layer set
      // reports at that moment.
      return new ActiveSoundSourceVisual(soundSource, activeSources, theme, layers.Depth);
    }
  }
}
