/*
 * Hashes a string to 32 bits by XOR-ing each UTF-16 char into the running value and then
 * multiplying, with overflow wrapping. Null gives 0.
 */
using System;

internal sealed class Fnv1aHash
{
    internal static UInt32 ComputeHash(String s)
    {
        if (s == null)
        {
            return 0;
        }

        unchecked
        {
            UInt32 hash = (UInt32)2166136261;
            for (int i = 0; i < s.Length; i++)
            {
                hash = (UInt32)((s[i] ^ hash) * (UInt32)16777619);
            }

            return hash;
        }
    }
}
