namespace SpeakerBundles
{
    using global::BRASATRA.ObjectModel.Interfaces;
    using global::BRASATRA.ObjectModel.Logging;

    /// <summary>
    /// Defines the behavior for loading a specific file bundle.
    /// </summary>
    public interface ISpecificBundleLoader
	{
        /// <summary>
        /// Loads the file bundle from the specified path.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <param name="logger">The logger.</param>
        /// <returns>A maybe with the loaded <see cref="IFileBundle" />.</returns>
        LoadResult<IFileBundle> TryLoad(string path, ILog logger);
    }
}
