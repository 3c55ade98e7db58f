/*
 * Exported factory that creates a new SoundSourceNetwork session for each flow group and spectrum
 * it receives.
 */
using System.ComponentModel.Composition;

namespace LineArrayPlugin
{
    [Export]
    internal class SoundSourceNetworkFactory : IContextFactory2
    {
        public IDocumentSession CreateContext(IFlowGroup group, Spectrum spectrum)
        {
            return new SoundSourceNetwork(group, spectrum);
        }
    }
}
