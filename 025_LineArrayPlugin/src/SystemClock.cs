/*
 * Reports local time through DateTime.Now, read fresh on every Timestamp access.
 */
using System;

namespace LineArrayPlugin
{
    internal class SystemClock : ITimestamped
    {
        public DateTime Timestamp
        {
            get
            {
                return DateTime.Now;
            }
        }
    }
}
