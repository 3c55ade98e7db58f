namespace LineArrayPlugin
{
    /// <summary>
    /// Makes the progress of a mapping calculation that the top view's progress bar follows and
    /// the calculation chain moves (a new tracker each call).
    /// </summary>
    internal class HandleFactory3 : IHandleFactory3
    {
        public ITouchTarget CreateHandle()
        {
            return new ProgressTracker();
        }
    }
}
