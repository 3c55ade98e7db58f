/*
 * MEF export that keeps the injected locator and table factory and passes both to a new
 * SoundSourceSession for each source.
 */
using System.ComponentModel.Composition;

namespace LineArrayPlugin
{
    [Export]
    internal class PresenterFactory : IClipFactory
    {
        private readonly ILocator locator;
        private readonly ITableFactory2 tableFactory;

        public PresenterFactory(ILocator locator, ITableFactory2 tableFactory)
        {
            this.locator = locator;
            this.tableFactory = tableFactory;
        }

        public IShapeWorkspace Create(LinearArraySource source)
        {
            return new SoundSourceSession(source, locator, tableFactory);
        }
    }
}
