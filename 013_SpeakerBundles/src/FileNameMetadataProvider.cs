namespace SpeakerBundles
{
  using System.ComponentModel.Composition;

  /// <summary>
  ///   Implementation of <see cref="IMetadataProvider" />.
  /// </summary>
  [Export]
  public class FileNameMetadataProvider : IMetadataProvider
  {
    /// <summary>
    ///   Creates the metadata entry holding the file name.
    /// </summary>
    /// <returns>
    ///   The <see cref="MetadataEntry" /> for the given file name.
    /// </returns>
    public MetadataEntry CreateMetadata(string fileName)
    {
      // Uses the same "filename" name that ItemBundleConverter requires when it rebuilds the
      // primary file.
      return new MetadataEntry("filename", fileName);
    }
  }
}
