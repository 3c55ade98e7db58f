using System.Collections.Generic;

namespace LineArrayPlugin
{
    /// <summary>
    /// Asks the subscribers to add what they find about a source to the context (the height-limit
    /// segments, SourceBase.Segments).
    /// </summary>
    internal delegate void ProgressHandler2(object sender, SourceCheckContext context);

    /// <summary>
    /// A check of one source (Item) by the project: the findings (Items) the checks add
    /// (SourceBase.Segments hands them on).
    /// </summary>
    internal class SourceCheckContext
    {
        public SourceCheckContext(IWorkspaceItem item)
        {
            Item = item;
            Items = new List<IProjectElement>();
        }

        public IWorkspaceItem Item { get; }

        public List<IProjectElement> Items { get; }
    }

    /// <summary>
    /// Hands the subscribers a source's segments after they were set (SourceBase.SetSegments).
    /// </summary>
    internal delegate void UpdateHandler(object sender, SourcePartitioner segments);

    /// <summary>
    /// A source whose segments can be pushed to subscribers (Updated).
    /// </summary>
    internal interface IUpdatable
    {
        event UpdateHandler Updated;
    }

    /// <summary>
    /// A row of a plugin's report table: a label and its value.
    /// </summary>
    internal class TableRow
    {
        public TableRow(string label, string value)
        {
            Label = label;
            Value = value;
        }

        public string Label { get; }

        public string Value { get; }
    }
}

namespace LineArrayPlugin
{
    /// <summary>A source was added to or removed from the project's selection or layout.</summary>
    internal delegate void NodeChangedHandler(object sender, ModelChangedArgs args);

    /// <summary>Sources were taken out of the project's layout (RemoveArgs says how many it keeps).</summary>
    internal delegate void NodeRemovedHandler(object sender, RemoveArgs args);

    /// <summary>The display units changed (DisplayUnits.Changed).</summary>
    internal delegate void SelectionChangedHandler(bool changed);
}
