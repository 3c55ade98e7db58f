/*
 * Computes a 64-bit CRC as a HashAlgorithm from a 256-entry lookup table built from the
 * polynomial, processing each byte least significant bit first. HashCore folds each block into the
 * running value held in hash. HashFinal returns that value as eight big-endian bytes, which also
 * become HashValue. The default seed is 0 and no final XOR is applied.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace LineArrayPlugin
{
    internal class Crc64Algorithm : HashAlgorithm
    {
        private const ulong DefaultSeed = 0UL;
        private readonly ulong[] table;
        /// <summary>
        /// Running CRC shared by HashCore and HashFinal; it starts at the seed.
        /// </summary>
        private ulong hash;

        public Crc64Algorithm() : this(14514072000185962306UL)
        {
        }

        public Crc64Algorithm(ulong polynomial) : this(polynomial, DefaultSeed)
        {
        }

        private Crc64Algorithm(ulong polynomial, ulong seed)
        {
            table = InitializeTable(polynomial);
            hash = seed;
        }

        public override void Initialize()
        {
        }

        protected override void HashCore(byte[] array, int ibStart, int cbSize)
        {
            hash = CalculateHash(hash, table, array, ibStart, cbSize);
        }

        protected override byte[] HashFinal()
        {
            byte[] result = ToBigEndianBytes(hash);
            HashValue = result;
            return result;
        }

        private static ulong CalculateHash(ulong seed, ulong[] table, IList<byte> buffer, int start, int size)
        {
            ulong crc = seed;
            for (int i = start; i < start + size; i++)
            {
                // Shift binds tighter than ^, so this is (crc >> 8) XOR the table entry picked by
                // the low byte of crc XOR the input byte.
                crc = crc >> 8 ^ table[(buffer[i] ^ crc) & 0xFFUL];
            }

            return crc;
        }

        private static byte[] ToBigEndianBytes(ulong value)
        {
            byte[] result = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian)
            {
                // Puts the most significant byte first on every platform, so 0x0102 ends as six
                // zero bytes followed by 0x01, 0x02.
                Array.Reverse(result);
            }

            return result;
        }

        private static ulong[] InitializeTable(ulong polynomial)
        {
            return CreateTable(polynomial);
        }

        private static ulong[] CreateTable(ulong polynomial)
        {
            ulong[] result = new ulong[256];
            for (int i = 0; i < 256; i++)
            {
                ulong entry = (ulong)i;
                for (int j = 0; j < 8; j++)
                {
                    // Reflected step: shift right, and XOR in the polynomial when the bit shifted
                    // out was 1; entry 0 stays 0 because no bit is ever set.
                    if ((entry & 1UL) == 1UL)
                    {
                        entry = entry >> 1 ^ polynomial;
                    }
                    else
                    {
                        entry >>= 1;
                    }
                }

                result[i] = entry;
            }

            return result;
        }
    }
}
