using System.Collections.Generic;

namespace LineArrayPlugin
{
    /// <summary>
    /// A one-to-one map between two kinds of values, looked up from either side (the optimizer's
    /// filter modes against the source's). Lookup throws KeyNotFoundException for an unknown value.
    /// </summary>
    internal class TwoWayMap<TFirst, TSecond>
    {
        private readonly Dictionary<TFirst, TSecond> forward = new Dictionary<TFirst, TSecond>();
        private readonly Dictionary<TSecond, TFirst> backward = new Dictionary<TSecond, TFirst>();

        public void Add(TFirst first, TSecond second)
        {
            forward.Add(first, second);
            backward.Add(second, first);
        }

        public bool ContainsKey(TFirst first) => forward.ContainsKey(first);

        public TSecond Lookup(TFirst first) => forward[first];

        public TFirst Lookup(TSecond second) => backward[second];
    }
}
