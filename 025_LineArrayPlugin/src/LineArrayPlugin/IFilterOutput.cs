namespace LineArrayPlugin
{
    /// <summary>
    /// Where an optimization run's filters go (IContextState.Output, handed to the optimizer's
    /// view). Nothing in the program reads a member of it yet.
    /// </summary>
    internal interface IFilterOutput
    {
    }
}
