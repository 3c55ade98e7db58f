/*
 * Converts keys to and from the Base64 strings held in PrivateKey and PublicKey. RSA parameters
 * are written as eight '_'-separated fields in a fixed order that ImportKeyString reads back by
 * index.
 */
using System;
using System.Linq;
using System.Security.Cryptography;

/// <summary>
///     Helper methods for working with an <see cref="RSAParameters"/> object and converting base-64 strings.
/// </summary>
/// <remarks>Does not null-protect.</remarks>
internal static class KeyEncoding
{
    private static readonly char Separator = '_';

    /// <summary>
    /// Marks a null byte array: EncodeBlob writes it for null and DecodeBlob turns it back into
    /// null, so fields left null on export are null again after import.
    /// </summary>
    private static readonly string EmptyBase64String = ResourceStringTable.Lookup(21893);

    /// <summary>
    /// The trailing separator makes Split in ImportKeyString return nine parts, the last one empty
    /// and never indexed.
    /// </summary>
    public static string ExportKeyString(RSAParameters parameters) =>
        string.Join(
            Separator.ToString(),
            EncodeBlob(parameters.D),
            EncodeBlob(parameters.DP),
            EncodeBlob(parameters.DQ),
            EncodeBlob(parameters.Exponent),
            EncodeBlob(parameters.InverseQ),
            EncodeBlob(parameters.Modulus),
            EncodeBlob(parameters.P),
            EncodeBlob(parameters.Q)) + Separator;

    public static RSAParameters ImportKeyString(string parameterString)
    {
        var strings = new System.Collections.Generic.List<string>(parameterString.Split(Separator));
        // The empty trailing part decodes to an empty array, and a string with fewer than eight
        // parts makes the indexing below throw ArgumentOutOfRangeException.
        var byteses = strings.Select(p => DecodeBlob(p)).ToList();

        var paramters = new RSAParameters
        {
            D = byteses[0],
            DP = byteses[1],
            DQ = byteses[2],
            Exponent = byteses[3],
            InverseQ = byteses[4],
            Modulus = byteses[5],
            P = byteses[6],
            Q = byteses[7],
        };
        return paramters;
    }

    /// <summary>
    ///     Converts a byte array into a Base64 string.
    /// </summary>
    /// <param name="bytes">The byte array to convert.</param>
    public static string EncodeBlob(byte[] bytes) =>
        bytes == null ? EmptyBase64String : Convert.ToBase64String(bytes);

    /// <summary>
    ///     Convert a Base64 string into a byte array.
    /// </summary>
    /// <param name="base64">The Base64 string to convert.</param>
    public static byte[] DecodeBlob(string base64) =>
        base64 == EmptyBase64String ? null : Convert.FromBase64String(base64);
}
