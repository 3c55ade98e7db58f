namespace SpeakerBundles
{
    /// <summary>
    /// Interface for exporting an <see cref="ContentItem" /> as IFileBundle.
    /// </summary>
    public interface IItemBundleConverter
	{
        /// <summary>
        /// Turns a stored content item back into a file bundle.
        /// </summary>
        IFileBundle ConvertItem(ContentItem item);
	}
}
