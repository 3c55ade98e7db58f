namespace LineArrayPlugin
{
    /// <summary>
    /// Told when an edit of the project begins and when it ends (SourceSelectionCommands).
    /// </summary>
    internal interface ITransaction
    {
        void Begin();

        void End();
    }

    /// <summary>
    /// Decides whether a source may leave its place when an edit begins and enter a place when it
    /// ends, and may adjust it (its height within the limits) while deciding (HeightLimiter).
    /// </summary>
    internal interface IMoveRule
    {
        bool CanLeave(ISectionItem source);

        bool CanEnter(ISectionItem source);
    }
}
