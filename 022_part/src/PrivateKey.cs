/*
 * Holds a private key string and refuses any string whose '_'-separated parts are not all valid
 * Base64, which accepts both the single-blob ECDSA form and the nine-part RSA form.
 */
using System;

/// <summary>
///     An asymmetric private key.
/// </summary>
public class PrivateKey
{
    private readonly string key;

    /// <summary>
    ///     Initializes a new instance of the <see cref="PrivateKey"/> class.
    /// </summary>
    /// <param name="key">The base-64 encoded string containing the private key.</param>
    public PrivateKey(string key)
    {
        // The string is checked before it is stored, so an instance never holds an invalid one,
        // and a null key throws from Split.
        ValidateKey(key);
        this.key = key;
    }

    /// <summary>
    ///     The base-64 encoded string containing the private key.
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
                    ResourceStringTable.Lookup(22424) + part + ResourceStringTable.Lookup(21546));
            }
        }
    }
}
