namespace LineArrayPlugin
{
    /// <summary>
    /// A source as the project status names it (the input of the validation runners).
    /// </summary>
    internal interface ISourceEntry
    {
        string Title { get; }
    }
}
