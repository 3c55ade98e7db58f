namespace SpeakerBundles
{
    /// <summary>
    /// Creates metadata entries for file bundles.
    /// </summary>
    
    public interface IMetadataProvider
	{
        /// <summary>
        /// Creates one metadata entry for the given file name.
        /// </summary>
        MetadataEntry CreateMetadata(string fileName);
    }
}
