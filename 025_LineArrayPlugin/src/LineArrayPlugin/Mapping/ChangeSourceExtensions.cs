namespace LineArrayPlugin
{
    /// <summary>
    /// The name the main window stops the level statistics calculation by when it closes: tlay
    /// is Clear (a running calculation is cancelled and none waits).
    /// </summary>
    internal static class ChangeSourceExtensions
    {
        public static void tlay(this IChangeSource calculator)
        {
            calculator.Clear();
        }
    }
}
