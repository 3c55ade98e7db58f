/*
 * Derives a string id for a file bundle from its bytes alone; file names play no part. The primary
 * file's bytes come first, then every additional file's bytes sorted by content, so the order of
 * the additional files does not change the id. The joined bytes are hashed with SHA-256 and the
 * hash is passed to HashEncoder.yiaf.
 */
namespace SpeakerBundles
{
    using System.Security.Cryptography;
    using System.Linq;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;

    [Export]
    public class BundleHasher : IBundleHasher
    {
        public string ComputeId(IFileBundle fileBundle)
        {
			byte[] data = CollectBytes(fileBundle);

			byte[] hash;

			using (var sha256 = SHA256.Create())
			{
				hash = sha256.ComputeHash(data);
			}

			return new HashEncoder().yiaf(hash);
        }
        private static byte[] CollectBytes(IFileBundle fileBundle)
		{
			return fileBundle.PrimaryFile.Content
                .Concat(fileBundle.AdditionalFiles.Select(source => source.Content).OrderBy(bytes => bytes, new ByteArrayComparer()).SelectMany(bytes => bytes))
                .ToArray();
		}
		
        private class ByteArrayComparer : IComparer<byte[]>
        {
            public int Compare(byte[] x, byte[] y)
            {
                // Compares byte by byte, and the first difference decides, so {1,2} sorts before
                // {1,3}. When one array is a prefix of the other, the shorter sorts first: {1}
                // before {1,0}.
                for (int i = 0; i < Math.Min(x.Length, y.Length); i++)
                {
                    var result = x[i].CompareTo(y[i]);
                    if (result != 0) return result;
                }
                return x.Length.CompareTo(y.Length);
            }
        }
    }
}
