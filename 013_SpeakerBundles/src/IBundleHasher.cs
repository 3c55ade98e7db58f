namespace SpeakerBundles
{
    /// <summary>
    /// Computes the hash for an <see cref="IFileBundle"/>.
    /// </summary>
    public interface IBundleHasher
    {
        /// <summary>
        /// Gets the hash for <paramref name="fileBundle"/>.
        /// </summary>
        /// <param name="fileBundle">The file bundle to get the hash for.</param>
        /// <returns>A hash string for the given <paramref name="fileBundle"/>.</returns>
        string ComputeId(IFileBundle fileBundle);
    }
}
