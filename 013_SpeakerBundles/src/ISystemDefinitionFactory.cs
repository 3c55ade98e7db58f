/*
 * Builds system definitions from raw bytes plus named dependencies, or from a file bundle.
 */
namespace SpeakerBundles
{
    using System.Collections.Generic;

    public interface ISystemDefinitionFactory
    {
        ISystemDefinition Create(byte[] data, Dictionary<string, byte[]> dependencies);
        ISystemDefinition Create(IFileBundle fileBundle);
    }
}
