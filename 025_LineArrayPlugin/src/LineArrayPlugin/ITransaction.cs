namespace LineArrayPlugin
{
    /// <summary>
    /// Told when an edit of the project begins and when it ends (SourceSelectionCommands): the
    /// selected source then snaps below its upper height limit (Begin, also xebh, the main
    /// window's snap to upper limit) or above its lower one (End, also xebi).
    /// </summary>
    internal interface ITransaction
    {
        void Begin();

        void End();

        void xebh();

        void xebi();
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
