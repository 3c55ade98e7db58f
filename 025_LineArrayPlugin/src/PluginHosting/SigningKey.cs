using System;
using System.Security.Cryptography;

namespace LineArrayPlugin
{
    /// <summary>
    /// The public key plugin signatures are checked with, from its base64 CNG blob ("ECS3": an
    /// ECDSA P-384 key, then its 48-byte X and Y).
    /// </summary>
    internal class AuditLogger
    {
        private const int P384MagicPublic = 0x33534345; // "ECS3"
        private const int P384KeyLength = 48;

        private readonly byte[] x;
        private readonly byte[] y;

        public AuditLogger(string encodedKey)
        {
            byte[] blob = Convert.FromBase64String(encodedKey);
            if (blob.Length != 8 + 2 * P384KeyLength || BitConverter.ToInt32(blob, 0) != P384MagicPublic || BitConverter.ToInt32(blob, 4) != P384KeyLength)
            {
                throw new ArgumentException("Not an ECDSA P-384 public key blob.", nameof(encodedKey));
            }
            x = new byte[P384KeyLength];
            y = new byte[P384KeyLength];
            Buffer.BlockCopy(blob, 8, x, 0, P384KeyLength);
            Buffer.BlockCopy(blob, 8 + P384KeyLength, y, 0, P384KeyLength);
        }

        /// <summary>
        /// Whether the signature (r and s, 48 bytes each) signs the data (SHA-384). Where the
        /// platform cannot check ECDSA signatures, none counts as valid.
        /// </summary>
        public bool Verify(byte[] data, byte[] signature)
        {
            try
            {
                ECParameters parameters = new ECParameters
                {
                    Curve = ECCurve.NamedCurves.nistP384,
                    Q = new ECPoint { X = (byte[])x.Clone(), Y = (byte[])y.Clone() },
                };
                using (ECDsa ecdsa = ECDsa.Create(parameters))
                {
                    return ecdsa.VerifyData(data, signature, HashAlgorithmName.SHA384);
                }
            }
            catch (SystemException)
            {
                // A bad key or signature throws CryptographicException; a platform without ECDSA
                // (Mono's ECDsa.Create throws on this) throws another SystemException. Either way
                // the signature does not count as valid.
                return false;
            }
        }
    }

    /// <summary>
    /// Checks a plugin's signature element (base64) against the signed data with the key.
    /// </summary>
    [System.ComponentModel.Composition.Export]
    internal class __nbc07fdc0d074166add6118ab
    {
        /// <summary>
        /// Text that is no base64 throws ArgumentException (SignedPluginLoader then counts the
        /// plugin as unsigned).
        /// </summary>
        public bool __n3750e03a0135a49769112a84(byte[] data, string signature, AuditLogger key)
        {
            byte[] signatureBytes;
            try
            {
                signatureBytes = Convert.FromBase64String(signature.Trim());
            }
            catch (FormatException exception)
            {
                throw new ArgumentException("The plugin signature is not base64.", nameof(signature), exception);
            }
            return key.Verify(data, signatureBytes);
        }
    }
}
