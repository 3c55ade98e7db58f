namespace LineArrayPlugin
{
    /// <summary>
    /// A source as the project status names it (the input of the validation runners): a section
    /// item whose payload is the source.
    /// </summary>
    internal interface ISourceEntry : ISectionItem
    {
        string Title { get; }
    }
}
