/*
 * Creates one SelectedSoundSourceOutline for each sound source. The pair's Primary collection
 * serves as the selection and Secondary as the highlighting, and the outline goes on the Height
 * layer.
 */
namespace LineArrayPlugin
{
  class SelectedSoundSourceOutlineFactory : IConnectorFactory
  {
    private readonly IDockPanel theme;
    private readonly IPair selectionFactory;
    private readonly IDimensions layers;

    public SelectedSoundSourceOutlineFactory(IDockPanel theme, IPair selectionFactory, IDimensions layers)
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
      // The argument order matters. Primary feeds selection and Secondary feeds highlighting, and
      // only highlighting widens the line.
      return new SelectedSoundSourceOutline(soundSource, theme, selectionFactory.Primary,selectionFactory.Secondary, layers.Height);
    }
  }
}
