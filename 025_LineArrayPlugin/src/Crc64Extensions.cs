using System;
using System.Collections.Generic;
using System.Linq;

namespace LineArrayPlugin
{
    internal static class Crc64Extensions
    {
        /// <summary>
        /// A new instance per call keeps hash state from carrying over between calls. Hash holds
        /// big-endian bytes, which are read back most significant first.
        /// </summary>
        public static ulong ComputeCrc64(this IEnumerable<byte> data)
        {
            Crc64Algorithm algorithm = new Crc64Algorithm();
            algorithm.ComputeHash(data.ToArray());
            return algorithm.Hash.Aggregate(0UL, (value, next) => value << 8 | next);
        }
    }
}
