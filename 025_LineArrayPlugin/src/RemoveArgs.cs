using System;

namespace LineArrayPlugin
{
    /// <summary>
    /// Tells that sources were removed because the layout holds at most xqvd of them.
    /// </summary>
    internal class RemoveArgs : EventArgs
    {
        public RemoveArgs(int maxSources)
        {
            xqvd = maxSources;
        }

        public int xqvd { get; }
    }
}
