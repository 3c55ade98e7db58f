/*
 * Builds a new PointGridLayer from the shared theme, box settings and channel indices on every
 * GetPreset call; GridSeriesBinder calls it when Kind is Secondary and shows the result as its
 * grid.
 */
using System.ComponentModel.Composition;
namespace LineArrayPlugin
{
    [Export]
    internal class SecondaryGridFactory : IPresetProvider
    {
        private ThemeResources themeResources;
        
        private IBoxSettings boxSettings;
        
        private IChannelIndices channelIndices;
        
        public SecondaryGridFactory(ThemeResources themeResources, IBoxSettings boxSettings, IChannelIndices channelIndices)
        {
            this.themeResources = themeResources;
            this.boxSettings = boxSettings;
            this.channelIndices = channelIndices;
        }
        
        public PointGridLayer GetPreset()
        {
            return new PointGridLayer(this.themeResources, this.boxSettings, this.channelIndices);
        }
    }
}
