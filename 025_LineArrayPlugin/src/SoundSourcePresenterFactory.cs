/*
 * Creates a new background presenter for each connection it is given, and all of these presenters
 * share the same selection collection and theme resources.
 */
namespace LineArrayPlugin
{
    internal class SoundSourcePresenterFactory : IWireWriter<IConnection>
    {
        private readonly IObjectCollection selection;
        private readonly IDockPanel theme;

        public SoundSourcePresenterFactory(IObjectCollection selectedObjects, IDockPanel themeResources)
        {
            selection = selectedObjects;
            theme = themeResources;
        }

        public ElementVisuBase Write(IConnection soundSource)
        {
            return new SoundSourceBackgroundPresenter(soundSource, selection, theme);
        }
    }
}
