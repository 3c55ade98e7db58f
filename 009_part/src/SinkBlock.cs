using System.Collections.Generic;
using BRASATRA.ObjectModel.Interfaces;

/// <summary>
/// A block that computes its target data object from source data objects. Each source it connects
/// becomes an InputSource numbered in connection order; whenever a source is marked done, the block
/// updates its target from it.
/// </summary>
public abstract class SinkBlock
{
    private readonly List<InputSource> sources = new List<InputSource>();
    private bool closed;

    protected SinkBlock(DataObject target)
    {
        Target = target;
    }

    public DataObject Target { get; }

    protected void Connect(DataObject source)
    {
        var input = new InputSource(sources.Count, source);
        sources.Add(input);
        source.Done += () => ModificationCertifiedToRemote(input.Index);
    }

    /// <summary>
    /// Updates the target from all sources, as after the connections have changed.
    /// </summary>
    protected void ConnectionChanged()
    {
        if (!closed)
            UpdateSink(sources.AsReadOnly());
    }

    /// <summary>
    /// Updates the target from the source connected at the given position.
    /// </summary>
    protected void ModificationCertifiedToRemote(int index)
    {
        if (!closed)
            UpdateSink(new List<InputSource> { sources[index] }.AsReadOnly());
    }

    /// <summary>
    /// Stops the block: later changes of its sources no longer reach it.
    /// </summary>
    public void Close()
    {
        closed = true;
        Terminate();
    }

    protected virtual void Terminate()
    {
    }

    protected abstract void UpdateSink(IList<InputSource> modifiedSlots);
}

/// <summary>
/// One source of a SinkBlock and its position among them.
/// </summary>
public class InputSource
{
    public InputSource(int index, DataObject source)
    {
        Index = index;
        Source = source;
    }

    public int Index { get; }

    public DataObject Source { get; }
}
