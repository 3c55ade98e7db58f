using System;
using System.Collections.Generic;
using System.Linq;

namespace LineArrayPlugin
{
    internal static class Crc64Extensions
    {
        /// <summary>
        /// A new instance per call keeps hash state from carrying over between calls. Hash holds
        /// big-endian bytes, and BitConverter reads them back in machine order.
        /// </summary>
        public static ulong ComputeCrc64(this IEnumerable<byte> data)
        {
            Crc64Algorithm algorithm = new Crc64Algorithm();
            algorithm.ComputeHash(data.ToArray());
            return BitConverter.ToUInt64(algorithm.Hash, 0);
        }
    }
}
