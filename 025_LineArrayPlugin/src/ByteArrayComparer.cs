/*
 * Orders byte arrays lexicographically: the first differing byte decides, and when one array is a
 * prefix of the other the shorter sorts first, so {1,2} precedes {1,2,0}.
 */
using System;
using System.Collections.Generic;

namespace LineArrayPlugin
{
    public class ByteArrayComparer : IComparer<byte[]>
    {
        public int Compare(byte[] x, byte[] y)
        {
            for (int i = 0; i < Math.Min(x.Length, y.Length); i++)
            {
                int result = x[i].CompareTo(y[i]);
                if (result != 0)
                {
                    return result;
                }
            }

            return x.Length.CompareTo(y.Length);
        }
    }
}
