using System.ComponentModel.Composition;
using System.Linq;

namespace LineArrayPlugin
{
    [Export(typeof(ISessionResolver))]
    internal class SystemDefinitionViewFactory : ISessionResolver
    {
        public IItemSelector Resolve(IAudioClip soundSource)
        {
            // Unchecked cast: soundSource.xpxr must be a LinearArraySource and the Elements list
            // non-empty, or this throws.
            var filenameTag = ((LinearArraySource)(soundSource.xpxr)).BoxCoordinates.Model.Elements.First();

            return new InputConfigurationSelector(filenameTag, (IDataPort)soundSource);
        }
    }
}
