/*
 * Signs and verifies access tokens with RSA and SHA-1 through RSACryptoServiceProvider, storing
 * keys as the eight-field strings built by KeyEncoding. A private key string carries every RSA
 * parameter, and GetPublicKey derives a public one by nulling the six private fields, leaving
 * Modulus and Exponent. The text methods encode the string and hand off to the byte methods, which
 * rebuild a provider from the key string on every call.
 */
using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
///     'RS-SHA1' algorithm BRASATRA access token signer.
/// </summary>
public class RsaSigner : ISigner
{
    /// <summary>
    ///     Generates an BRASATRA private key, suitable for signing access tokens.
    /// </summary>
    /// <returns>An BRASATRA private key, suitable for signing access tokens.</returns>
    public PrivateKey GenerateKey() =>
        new PrivateKey(
            KeyEncoding.ExportKeyString(
                new RSACryptoServiceProvider(2048).ExportParameters(true)));

    /// <summary>
    ///     Generates an BRASATRA public key from an BRASATRA private key, suitable for signing access tokens.
    /// </summary>
    /// <param name="privateKey">The BRASATRA private key to use to generate the BRASATRA public key.</param>
    /// <returns>An BRASATRA public key, suitable for signing access tokens.</returns>
    public PublicKey GetPublicKey(PrivateKey privateKey)
    {
        // All eight fields are parsed back into an RSAParameters struct, which
        // ClearPrivateParameters takes by ref, since changes made to a copy of the struct would be
        // lost.
        var privateKeyParameters = KeyEncoding.ImportKeyString(privateKey.Blob);
        ClearPrivateParameters(ref privateKeyParameters);
        // The six cleared fields are written as the null marker, so the public string keeps the
        // same eight-field layout and ImportKeyString reads it unchanged.
        return new PublicKey(KeyEncoding.ExportKeyString(privateKeyParameters));
    }

    /// <summary>
    ///     Signs a string-encoded access token.
    /// </summary>
    /// <param name="accessToken">The string-encoded access token to sign.</param>
    /// <param name="encoding">The encoding to use on <paramref name="accessToken"/> before signing.</param>
    /// <param name="accessTokenPrivateKey">The BRASATRA private key to use to sign the access token.</param>
    /// <returns>The BRASATRA access token signature for the string-encoded access token.</returns>
    public string SignText(
        string accessToken,
        Encoding encoding,
        PrivateKey accessTokenPrivateKey)
    {
        // The signature is over these bytes, so VerifyText must be given the same encoding.
        var accessTokenBytes = encoding.GetBytes(accessToken);
        return SignBytes(accessTokenBytes, accessTokenPrivateKey);
    }

    /// <summary>
    ///     Signs a byte-encoded access token.
    /// </summary>
    /// <param name="accessToken">The byte-encoded access token to sign.</param>
    /// <param name="accessTokenPrivateKey">The private key to use to sign the access token.</param>
    /// <returns>The BRASATRA access token signature for the byte-encoded access token.</returns>
    public string SignBytes(byte[] accessToken, PrivateKey accessTokenPrivateKey)
    {
        var privateKeyRsa = new RSACryptoServiceProvider();
        // The imported parameters replace the provider's own key, so signing uses the key from the
        // string.
        privateKeyRsa.ImportParameters(KeyEncoding.ImportKeyString(accessTokenPrivateKey.Blob));

        // Hashes the token with SHA-1 and signs with PKCS#1 v1.5 padding; a 2048-bit key from
        // GenerateKey gives 256 signature bytes, which Base64 turns into a 344-character string.
        var signedBytes = privateKeyRsa.SignData(accessToken, new SHA1CryptoServiceProvider());
        var signature = Convert.ToBase64String(signedBytes);

        return signature;
    }

    /// <summary>
    ///     Verifies the signature of a string-encoded access token.
    /// </summary>
    /// <param name="accessToken">The string-encoded access token to verify.</param>
    /// <param name="encoding">The encoding to use on <paramref name="accessToken"/> before verifying.</param>
    /// <param name="accessTokenSignature">The BRASATRA access token signature to verify.</param>
    /// <param name="accessTokenPublicKey">The BRASATRA public key to use to verify <paramref name="accessTokenSignature"/>.</param>
    /// <returns>
    ///     If <c>true</c>, <paramref name="accessTokenSignature"/> matches <paramref name="accessToken"/>;
    ///     if <c>false</c>, <paramref name="accessTokenSignature"/> doesn't match <paramref name="accessToken"/>.
    /// </returns>
    public bool VerifyText(
        string accessToken,
        Encoding encoding,
        string accessTokenSignature,
        PublicKey accessTokenPublicKey)
    {
        var accessTokenBytes = encoding.GetBytes(accessToken);
        return VerifyBytes(accessTokenBytes, accessTokenSignature, accessTokenPublicKey);
    }

    /// <summary>
    ///     Verifies the signature of a byte-encoded access token.
    /// </summary>
    /// <param name="accessToken">The byte-encoded access token to verify.</param>
    /// <param name="accessTokenSignature">The BRASATRA access token signature to verify.</param>
    /// <param name="accessTokenPublicKey">The BRASATRA public key to use to verify <paramref name="accessTokenSignature"/>.</param>
    /// <returns>
    ///     If <c>true</c>, <paramref name="accessTokenSignature"/> matches <paramref name="accessToken"/>;
    ///     if <c>false</c>, <paramref name="accessTokenSignature"/> doesn't match <paramref name="accessToken"/>.
    /// </returns>
    public bool VerifyBytes(
        byte[] accessToken,
        string accessTokenSignature,
        PublicKey accessTokenPublicKey)
    {
        // The signature is checked before the key is imported, so a malformed signature fails with
        // ArgumentException even when the key string is also bad.
        ValidateSignature(accessTokenSignature);

        var publicKeyRsa = new RSACryptoServiceProvider();
        // A public key string sets only Modulus and Exponent, giving a verify-only provider, and a
        // private key string works too, since it carries the same two fields.
        publicKeyRsa.ImportParameters(KeyEncoding.ImportKeyString(accessTokenPublicKey.Blob));

        // This decode cannot raise a FormatException, because ValidateSignature already decoded
        // the same string.
        var accessTokenSignatureBytes = Convert.FromBase64String(accessTokenSignature);
        // The hash must be SHA-1, as in SignBytes; a signature that does not match returns false
        // instead of throwing.
        return publicKeyRsa.VerifyData(accessToken, new SHA1CryptoServiceProvider(), accessTokenSignatureBytes);
    }

    private void ValidateSignature(string accessTokenSignature)
    {
        try
        {
            Convert.FromBase64String(accessTokenSignature);
        }
        catch (FormatException)
        {
            // Only FormatException is converted, so a null signature still throws
            // ArgumentNullException from FromBase64String.
            throw new ArgumentException(ResourceStringTable.Lookup(22054));
        }
    }

    /// <summary>
    /// Modulus and Exponent are left in place because together they form the public key.
    /// </summary>
    private void ClearPrivateParameters(ref RSAParameters privateKeyParameters)
    {
        privateKeyParameters.D = null; // private value
        privateKeyParameters.DP = null; // private value
        privateKeyParameters.DQ = null; // private value
        privateKeyParameters.InverseQ = null; // private value
        privateKeyParameters.P = null; // private value
        privateKeyParameters.Q = null; // private value
    }
}
