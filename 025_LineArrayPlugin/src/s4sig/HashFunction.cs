using System.Security.Cryptography;

namespace s4sig
{
    /// <summary>
    /// The hash a plugin DLL is signed over (b).
    /// </summary>
    public abstract class HashFunction
    {
        public abstract byte[] b(byte[] data);
    }

    /// <summary>
    /// SHA-384, the hash of the P-384 signing key.
    /// </summary>
    public class DefaultHashFunction : HashFunction
    {
        public override byte[] b(byte[] data)
        {
            using (SHA384 sha = SHA384.Create())
            {
                return sha.ComputeHash(data);
            }
        }
    }
}
