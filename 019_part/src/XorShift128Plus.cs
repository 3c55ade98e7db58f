/*
 * Xorshift128+ pseudo-random generator that keeps two 64-bit state words. The default constructor
 * fills both words from cryptographic random bytes. The seeded constructor starts from zero state
 * and mixes the seed in with five rounds of XOR and stepping, so equal seeds give equal sequences.
 */
using System;
using System.Security.Cryptography;

public class XorShift128Plus {
    private ulong state0;
    private ulong state1;

    public XorShift128Plus() {
        RNGCryptoServiceProvider rNGCryptoServiceProvider = new RNGCryptoServiceProvider();
        byte[] array = new byte[8];
        rNGCryptoServiceProvider.GetBytes(array);
        state0 = BitConverter.ToUInt64(array, 0);
        rNGCryptoServiceProvider.GetBytes(array);
        state1 = BitConverter.ToUInt64(array, 0);
    }

    public XorShift128Plus(int seed) {
        // A negative seed sign-extends when cast, so its high bits are all ones.
        ulong firstMix = 44999555ul ^ (ulong)seed;
        ulong secondMix = 58889393ul ^ (ulong)seed;
        for (int i = 0; i < 5; i++) {
            state0 ^= firstMix;
            NextUInt64();
            state1 ^= secondMix;
            NextUInt64();
        }
    }

    /// <summary>
    /// Shifts the state pair, scrambles the old first word with shifts 23, 17 and 26, and returns
    /// the sum of the new words, wrapping modulo 2^64.
    /// </summary>
    public ulong NextUInt64() {
        ulong num = state0;
        state0 = state1;
        num ^= num << 23;
        num ^= num >> 17;
        num ^= state0 ^ (state0 >> 26);
        state1 = num;
        return state1 + state0;
    }
}
