/*
 * Declares the contracts the adapters implement. They create metadata entries, descriptors, type
 * names and banners from a loaded SourceData, build load results from file bundles, and decode raw
 * GLL bytes into an optional SourceData.
 */
namespace S4Fs.Adapters
{
    using System.Collections.Generic;
    using s4fs;
    using IBannerItem = SpeakerBundles.IImageResource;
    using SourceOption = SpeakerBundles.MetadataEntry;
    using SourceRequest = SpeakerBundles.IFileBundle;

    public interface ISubArrayFlagProvider
    {
        string FlagName { get; }

        SourceOption CreateOption(SourceData system);
    }

    public interface ISourceTypeProvider
    {
        SourceOption CreateSourceType(string sourceType);
    }

    public interface IProcessorDescriptor
    {
        string Key { get; }

        string DisplayValue { get; }

        string Category { get; }

        string Source { get; }
    }

    public interface IDescriptorFactory
    {
        IProcessorDescriptor CreateDescriptor(SourceData system);
    }

    public interface ISpeakerTypeNameProvider
    {
        string GetTypeName(SourceData system);
    }

    public interface IBannerProvider
    {
        IEnumerable<IBannerItem> GetBanners(SourceData system);
    }

    /// <summary>
    /// A factory reports load failures through the result's Status, though GllSourceFactory still
    /// throws for a request of the wrong Kind.
    /// </summary>
    public interface ISourceFactory
    {
        ILoadResult Create(SourceRequest request);
    }

    public interface IGllDataReader
    {
        IMaybe<SourceData> ReadGll(byte[] data);
    }
}
