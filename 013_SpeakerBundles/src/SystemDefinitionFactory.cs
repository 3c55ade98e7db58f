/*
 * Creates SystemDefinitionWrapper instances either from given bytes and a dependency map, or by
 * flattening a bundle, where the primary file's content becomes the data and each additional file
 * becomes a dependency keyed by its name.
 */
namespace SpeakerBundles
{
    using System.Collections.Generic;
    using System.ComponentModel.Composition;

    [Export]
    public class SystemDefinitionFactory : ISystemDefinitionFactory
    {
        public ISystemDefinition Create(byte[] data, Dictionary<string, byte[]> dependencies)
        {
            // The dictionary is stored as passed, so later changes by the caller show through
            // Dependencies.
            var definition = new SystemDefinitionWrapper(data, dependencies);
            return definition;
        }
        public ISystemDefinition Create(IFileBundle fileBundle)
        {
            Dictionary<string, byte[]> dependencies = new Dictionary<string, byte[]>();
            foreach (IFile item in fileBundle.AdditionalFiles)
            {
                // Add throws on a duplicate or null name, so such bundles cannot be converted.
                dependencies.Add(item.Name, item.Content);
            }
            var result = new SystemDefinitionWrapper(fileBundle.PrimaryFile.Content, dependencies);
            return result;
        }
    }
}
