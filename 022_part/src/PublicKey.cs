/*
 * Holds a public key string, accepted only when every '_'-separated part decodes as Base64, so
 * one-part ECDSA blobs and nine-part RSA strings both pass.
 */
using System;

/// <summary>
///     An asymmetric public key.
/// </summary>
public class PublicKey
{
    private readonly string key;

    /// <summary>
    ///     Initializes a new instance of the <see cref="PublicKey"/> class.
    /// </summary>
    /// <param name="key">The base-64 encoded string containing the public key.</param>
    public PublicKey(string key)
    {
        // A part that fails to decode raises an ArgumentException whose message puts that part
        // between two resource strings, and a null key throws from Split.
        ValidateKey(key);
        this.key = key;
    }

    /// <summary>
    ///     The base-64 encoded string containing the public key.
    /// </summary>
    public string Blob => key;

    private static void ValidateKey(string key)
    {
        foreach (var part in key.Split('_'))
        {
            try
            {
                Convert.FromBase64String(part);
            }
            catch (FormatException)
            {
                throw new ArgumentException(
                    ResourceStringTable.Lookup(21642) + part + ResourceStringTable.Lookup(21797));
            }
        }
    }
}
