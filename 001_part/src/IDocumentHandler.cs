/// <summary>
/// Moves data between an IDataStore and a given path, in either direction.
/// </summary>
public interface IDocumentHandler
{
    void Import(IDataStore store, string path);

    void Export(IDataStore store, string path);
}
