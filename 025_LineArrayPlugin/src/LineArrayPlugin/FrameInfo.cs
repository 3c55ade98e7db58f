using System.Threading;

namespace LineArrayPlugin
{
    /// <summary>
    /// An identity: every new FrameInfo (or Create()) has its own number, and two FrameInfos are
    /// equal when their numbers are. It names scene nodes, tool triggers and filter sets, and
    /// converts to its number where a ulong key is wanted.
    /// </summary>
    public class FrameInfo
    {
        private static long last;
        private readonly ulong id;

        public FrameInfo()
        {
            id = (ulong)Interlocked.Increment(ref last);
        }

        public static FrameInfo Create() => new FrameInfo();

        /// <summary>The number of this identity.</summary>
        public ulong Id => id;

        /// <summary>The number of this identity (the same as Id).</summary>
        public ulong Value => id;

        public static implicit operator ulong(FrameInfo info) => info.id;

        public static bool operator ==(FrameInfo a, FrameInfo b) => ReferenceEquals(a, b) || (!ReferenceEquals(a, null) && !ReferenceEquals(b, null) && a.id == b.id);

        public static bool operator !=(FrameInfo a, FrameInfo b) => !(a == b);

        public override bool Equals(object obj) => obj is FrameInfo other && other.id == id;

        public override int GetHashCode() => id.GetHashCode();

        public override string ToString() => "#" + id;
    }
}
