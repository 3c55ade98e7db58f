/*
 * Builds a single merged subscription for a source entry or a section item by pooling entries from
 * the document's output options with entries for the item's element. Both public methods start
 * with the same two document-level entries. They then append one element entry for a source entry,
 * or two for a section item, and hand the sequence to the merger.
 */
namespace LineArrayPlugin
{
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

[Export]
class ActiveFilterProvider
    : ICollector
    , IReader
{
    readonly IDocumentContext
        documentContext;
    readonly IEntryFactory
        entryFactory;
    readonly IEntryBuilder
        entryBuilder;
    readonly IMeshBuilder
        meshBuilder;
    readonly IMerger
        merger;

    public ActiveFilterProvider(
        IDocumentContext deviceRegistryInfo,
        IEntryFactory lineArrayElementSharedDataFactory,
        IEntryBuilder soundSourcePropertiesFactory,
        IMeshBuilder lineArrayElementFactory,
        IMerger compositeFactory)
    {
        documentContext = deviceRegistryInfo;
        entryFactory = lineArrayElementSharedDataFactory;
        entryBuilder = soundSourcePropertiesFactory;
        meshBuilder = lineArrayElementFactory;
        merger = compositeFactory;
    }

    public ISubscription Collect(ISourceEntry soundSource) => Combine(GetDocumentEntries().Concat(GetSourceEntries(soundSource)));
    public ISubscription Read(ISectionItem lineArrayElement) => Combine(GetDocumentEntries().Concat(GetElementEntries(lineArrayElement)));

    /// <summary>
    /// These iterators are lazy, so Options.Output and GetSourceElement are read only when the
    /// merger enumerates the sequence.
    /// </summary>
    IEnumerable<ISubscription> GetDocumentEntries()
    {
        var
            output = documentContext.Options.Output;

        yield return entryBuilder.BuildEntry(output);
        yield return entryFactory.CreateEntry(output);
    }

    IEnumerable<ISubscription> GetSourceEntries(ISourceEntry soundSource)
    {
        var
            element = meshBuilder.GetSourceElement(soundSource);

        yield return entryBuilder.BuildEntry(element);
    }

    IEnumerable<ISubscription> GetElementEntries(ISectionItem lineArrayElement)
    {
        var
            element = meshBuilder.GetSourceElement(lineArrayElement);

        yield return entryBuilder.BuildEntry(element);
        // Unlike GetSourceEntries, a section item also gets an entry from the entry factory.
        yield return entryFactory.CreateEntry(element);
    }

    ISubscription Combine(IEnumerable<ISubscription> deviceLifetime) =>
        merger.Merge(deviceLifetime);
}
}
