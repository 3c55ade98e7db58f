/*
 * Holds key tables and two license steps. LicenseBlock either transforms a received block with
 * yljb in two passes on the same key, or builds fixed profile blocks. SignatureVerifier checks a
 * DSA-style signature over the first 2048 bytes of an array, with r and s stored right after them.
 * Blocks start with an 8-byte header and keep a 64-bit flags value at bytes 40-47.
 */
using System;
using System.Numerics;
using System.Security.Cryptography;

namespace LineArrayPlugin {
    //This class contains also the public keys as static fields, which are necessary to the validation of files signature.
    static class CryptoTables {
        // Placeholder key material; replace with the product's values.
        public static readonly byte[] KeyBytes = new byte[32];
        /// <summary>
        /// PrimeTable's eight words form p, the value the signature scalars are reduced by.
        /// ModulusTable, GeneratorTable and ExponentTable form the modulus qq, base g and public
        /// value y. Each is read least significant word first by ToBigInteger.
        /// </summary>
        public static readonly uint[] PrimeTable = new uint[8];
        public static readonly uint[] ModulusTable = new uint[96];
        public static readonly uint[] GeneratorTable = new uint[96];
        public static readonly uint[] ExponentTable = new uint[96];

    }

    class LicenseBlock {
        
        private byte[] data;
        
        private LicenseBlock() { }

        public LicenseBlock(byte[] source) {

            // Input must hold an 8-byte header plus a 4096-byte body. Bytes past that are kept
            // unchanged in data.
            if (source.Length < (4096 + 8)) { throw new Exception(); }

            byte[] decrypted, buffer = new byte[4096];

            byte[] innerDecrypted;

            // Copies bytes 8 to 4103, the body after the header, for the first yljb pass.
            for (int i = 0; i < buffer.Length; i++)
                buffer[i] = source[i + 8];

            yljb cipher = new yljb(yljb.btok.bbkh, CryptoTables.KeyBytes);

            cipher.airx(buffer, out decrypted);

            // The clone keeps the header and any trailing bytes, and only the body is overwritten
            // by the first pass's output.
            data = (byte[])source.Clone();

            for (int i = 0; i < buffer.Length; i++)
                data[i + 8] = decrypted[i];

            // The second pass runs on the already transformed block. It takes the 1024 bytes at
            // offset 320 (264 + 56) and writes them back in place, so the two passes must run in
            // this order.
            buffer = new byte[1024];

            for (int i = 0; i < buffer.Length; i++)
                buffer[i] = data[i + 264 + 56];

            yljb innerCipher = new yljb(yljb.btok.bbkh, CryptoTables.KeyBytes);

            innerCipher.airx(buffer, out innerDecrypted);

            for (int i = 0; i < buffer.Length; i++)
                data[i + 264 + 56] = innerDecrypted[i];


        }

        /// <summary>
        /// Returns a copy, so callers cannot change the block's stored bytes.
        /// </summary>
        public byte[] Payload { get { return (byte[])data.Clone(); } }

        /// <summary>
        /// Each of the eleven profile factories passes two fixed 8-byte values to CreateProfile. No
        /// yljb pass is applied to such blocks.
        /// </summary>
        public static LicenseBlock CreateProfile1() { byte[] part2 = new byte[] { 107, 112, 120, 57, 249, 103, 225, 43 }; return CreateProfile(new byte[] { 5, 35, 69, 109, 213, 126, 118, 237 }, part2); }

        public static LicenseBlock CreateProfile2() { byte[] part2 = new byte[] { 9, 117, 139, 252, 70, 46, 246, 145 }; return CreateProfile(new byte[] { 141, 231, 236, 57, 104, 169, 115, 33 }, part2); }

        public static LicenseBlock CreateProfile3() { byte[] part2 = new byte[] { 52, 198, 59, 62, 161, 252, 72, 32 }; return CreateProfile(new byte[] { 9, 117, 139, 252, 70, 46, 246, 145 }, part2); }

        public static LicenseBlock CreateProfile4() { byte[] part2 = new byte[] { 22, 32, 133, 165, 24, 229, 185, 151 }; return CreateProfile(new byte[] { 247, 120, 240, 147, 162, 47, 109, 101 }, part2); }

        public static LicenseBlock CreateProfile5() { byte[] part2 = new byte[] { 130, 4, 254, 63, 238, 157, 75, 20 }; return CreateProfile(new byte[] { 66, 160, 11, 130, 251, 75, 127, 246 }, part2); }

        public static LicenseBlock CreateProfile6() { byte[] part2 = new byte[] { 39, 169, 161, 72, 62, 214, 182, 56 }; return CreateProfile(new byte[] { 29, 140, 172, 79, 157, 25, 208, 3 }, part2); }

        public static LicenseBlock CreateProfile7() { byte[] part2 = new byte[] { 48, 254, 149, 21, 45, 129, 240, 72 }; return CreateProfile(new byte[] { 240, 15, 235, 228, 35, 215, 34, 30 }, part2); }

        public static LicenseBlock CreateProfile8() { byte[] part2 = new byte[] { 14, 151, 235, 236, 69, 239, 217, 13 }; return CreateProfile(new byte[] { 167, 71, 32, 109, 223, 0, 23, 1 }, part2); }

        public static LicenseBlock CreateProfile9() { byte[] part2 = new byte[] { 116, 88, 49, 212, 0, 236, 119, 22 }; return CreateProfile(new byte[] { 48, 254, 162, 9, 254, 72, 216, 118 }, part2); }

        public static LicenseBlock CreateProfile10() { byte[] part2 = new byte[] { 25, 44, 91, 175, 208, 154, 215, 19 }; return CreateProfile(new byte[] { 246, 27, 185, 104, 253, 146, 36, 252 }, part2); }

        public static LicenseBlock CreateProfile11() { byte[] part2 = new byte[] { 230, 149, 77, 111, 235, 77, 167, 74 }; return CreateProfile(new byte[] { 199, 175, 26, 222, 211, 182, 90, 56 }, part2); }

        /// <summary>
        /// Builds a 4104-byte block in which bytes 40-47 hold the vldf flags, 48-55 part1 and 56-63
        /// part2. Every other byte stays zero.
        /// </summary>
        private static LicenseBlock CreateProfile(byte[] part1, byte[] part2) {

            LicenseBlock block = new LicenseBlock();

            byte[] buffer = new byte[4096 + 8];

            ExtendedFlags flags;

            for (int i = 0; i < 8; i++) {

                buffer[i + 48] = part1[i];
                buffer[i + 48 + 8] = part2[i];

            }

            flags = ExtendedFlags.vldf;

            // Writes the flags into bytes 40-47, the same offset ReadTimestamp reads back.
            for (int i = 0; i < 8; i++)
                buffer[40 + i] = BitConverter.GetBytes((ulong)flags)[i];

            block.data = buffer;

            return block;

        }

        /// <summary>
        /// Rebuilds bytes 40-47 as a little-endian ulong, with byte i shifted left by 8*i. For
        /// example, bytes 1,0,…,0 give 1 and bytes 0,1,0,…,0 give 256.
        /// </summary>
        public ExtendedFlags ReadTimestamp() {

            ulong value = 0;
            for (int i = 0; i < 8; i++)
                value += (ulong)data[40 + i] << i * 8;
            return (ExtendedFlags)value;

        }

        
    }

    static class SignatureVerifier {
        /// <summary>
        /// Follows the DSA verification equation: w = s^-1 mod p, u1 = H*w mod p and u2 = r*w mod
        /// p. The signature holds when (g^u1 * y^u2 mod qq) mod p equals r. The data must be at
        /// least 2112 bytes long.
        /// </summary>
        public static bool VerifySignature(byte[] data) {

            SHA256Managed sha = new SHA256Managed();

            // H is the SHA-256 of bytes 0-2047, with each 4-byte group reversed before being read
            // as a BigInteger.
            BigInteger m_sha256 = FromBigEndianWords(sha.ComputeHash(data, 0, 2048));

            BigInteger p = ToBigInteger(CryptoTables.PrimeTable);

            BigInteger qq = ToBigInteger(CryptoTables.ModulusTable);

            BigInteger g = ToBigInteger(CryptoTables.GeneratorTable);

            BigInteger y = ToBigInteger(CryptoTables.ExponentTable);

            byte[] rBytes = new byte[(32 + 1)];

            byte[] sBytes = new byte[(32 + 1)];

            // r and s are the 32 bytes at 2048-2079 and 2080-2111. Each array has a spare 33rd
            // zero byte, so BigInteger reads them as non-negative little-endian values.
            for (int i = 0; i < 32; i++) {

                rBytes[i] = data[i + 2048];
                sBytes[i] = data[i + 32 + 2048];

            }

            BigInteger ss = new BigInteger(rBytes);
            // By Fermat's little theorem, s^(p-2) mod p is the inverse of s when p is prime and s
            // is not a multiple of p.
            BigInteger w = BigInteger.ModPow(new BigInteger(sBytes), p - (BigInteger)2, p);
            BigInteger u1 = (m_sha256 * w) % p;
            BigInteger u2 = (ss * w) % p;

            return (BigInteger.ModPow(g, u1, qq)
                    * BigInteger.ModPow(y, u2, qq)
                    % qq) % p == ss;

        }

        /// <summary>
        /// Lays words out least significant first, and a trailing zero byte keeps the result
        /// non-negative. Eight words give a 256-bit value and 96 words give a 3072-bit value.
        /// </summary>
        private static BigInteger ToBigInteger(uint[] words) {

            byte[] bytes = new byte[(words.Length) * 4 + 1];

            for (int i = 0; i < words.Length; i++)
                BitConverter.GetBytes(words[i]).CopyTo(bytes, i * 4);

            return new BigInteger(bytes);

        }

        /// <summary>
        /// Reverses the bytes inside each 4-byte group, so the source length must be a multiple of
        /// four. An extra zero byte makes the result non-negative.
        /// </summary>
        private static BigInteger FromBigEndianWords(byte[] source) {

            byte[] bytes = new byte[source.Length + 1];

            for (int i = 0; i < source.Length; i += 4) {

                for (int j = 0; j < 4; j++)
                    bytes[i + 3 - j] = source[i + j];

            }

            return new BigInteger(bytes);

        }
    }
}
