namespace SpeakerBundles
{
    using BRASATRA.ObjectModel.Interfaces;
    using BRASATRA.ObjectModel.Logging;

    /// <summary>
    /// Interface of the file bundle loader implementations. This serves as a strategy for loading different kinds of
    /// file bundles. It also delegates loading to the specific implementations, so there is no need to use the concrete
    /// implementations to do the loading if there is at least one suiting file bundle type.
    /// </summary>
    public interface IBundleLoader
	{
        /// <summary>
        /// Loads the file bundle from the specified path.
        /// </summary>
        /// <param name="path">A path pointing to the associated directory.</param>
        /// <param name="logger">Will be used to log problems occurring during load.</param>
        /// <returns>The loaded <see cref="IFileBundle" /> or nothing if unable to load.</returns>
        LoadResult<IFileBundle> LoadBundles(string path, ILog logger);
    }
}
