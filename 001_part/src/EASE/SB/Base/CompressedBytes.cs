using System;
using System.IO;
using System.IO.Compression;

namespace EASE.SB.Base
{
    /// <summary>
    /// A snapshot of serialized data, kept deflate-compressed (the undo history holds these).
    /// </summary>
    public class CompressedBytes
    {
        private readonly byte[] compressed;

        /// <summary>
        /// Compresses the given data into a new snapshot.
        /// </summary>
        public CompressedBytes(byte[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            using (var buffer = new MemoryStream())
            {
                using (var deflate = new DeflateStream(buffer, CompressionMode.Compress))
                {
                    deflate.Write(data, 0, data.Length);
                }

                compressed = buffer.ToArray();
            }
        }

        /// <summary>
        /// The data the snapshot was made from.
        /// </summary>
        public byte[] Decompress()
        {
            using (var deflate = new DeflateStream(new MemoryStream(compressed), CompressionMode.Decompress))
            using (var result = new MemoryStream())
            {
                deflate.CopyTo(result);
                return result.ToArray();
            }
        }

        /// <summary>
        /// Whether the other snapshot holds the same content as this one (the same as i).
        /// </summary>
        public bool ContentEquals(CompressedBytes other)
        {
            return i(other);
        }

        /// <summary>
        /// Whether the other snapshot holds the same content as this one.
        /// </summary>
        public bool i(CompressedBytes other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            if (compressed.Length != other.compressed.Length)
            {
                return false;
            }

            for (int index = 0; index < compressed.Length; index++)
            {
                if (compressed[index] != other.compressed[index])
                {
                    return false;
                }
            }

            return true;
        }
    }
}
