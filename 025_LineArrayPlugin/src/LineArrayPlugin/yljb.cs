using System;
using System.Security.Cryptography;

namespace LineArrayPlugin
{
    /// <summary>
    /// The block cipher of the licence data (AES with the given key, no padding): airx decrypts
    /// whole blocks. With CryptoTables' placeholder key nothing decrypts to a valid licence.
    /// </summary>
    internal sealed class yljb
    {
        private readonly btok mode;
        private readonly byte[] key;

        public yljb(btok mode, byte[] key)
        {
            this.mode = mode;
            this.key = (byte[])key.Clone();
        }

        /// <summary>The chaining of the blocks.</summary>
        public enum btok
        {
            /// <summary>Each block on its own (ECB).</summary>
            bbkh,
        }

        /// <summary>Decrypts <paramref name="input"/>, whose length is a multiple of 16 bytes.</summary>
        public void airx(byte[] input, out byte[] output)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = key;
                aes.Mode = mode == btok.bbkh ? CipherMode.ECB : CipherMode.CBC;
                aes.Padding = PaddingMode.None;
                using (ICryptoTransform decryptor = aes.CreateDecryptor())
                {
                    output = decryptor.TransformFinalBlock(input, 0, input.Length);
                }
            }
        }
    }
}
