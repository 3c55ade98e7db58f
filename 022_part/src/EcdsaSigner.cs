/*
 * Creates ECDSA P-384 keys through Windows CNG and uses them to sign and verify access tokens with
 * SHA-512, passing keys around as Base64 blobs wrapped in PrivateKey and PublicKey. On the
 * portable path, private keys travel as exported EccPrivateBlob bytes and are imported into a
 * fresh CngKey on every sign call. Public keys are exported in the generic public format and
 * imported as an EccPublicBlob for verification. The text methods only encode the string and hand
 * off to the byte methods, so all signing ends in SignAccessToken and all verifying in
 * VerifyAccessToken. A second path keeps the private key persisted in CNG under a name, so
 * LoadOrCreateKey must have run, or the key must exist, before SignWithKeyName can open it.
 */
using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
///     'ECD-SHA512' algorithm BRASATRA access token signer.
/// </summary>
/// <remarks>
///     This class uses NIST P-384 keys/curve.
/// </remarks>
public class EcdsaSigner : IKeySigner
{
    /// <summary>
    ///     Generates an ephemeral BRASATRA private key, suitable for signing access tokens. Throws exceptions on Linux as CNG
    ///     does not exist.
    /// </summary>
    /// <returns>The generated private key.</returns>
    public PrivateKey GenerateKey()
    {
        // A null name makes CNG create an ephemeral key rather than a persisted one, and the
        // AllowPlaintextExport policy is required because exporting an EccPrivateBlob below throws
        // for keys created without it.
        using (var privateKeyCngKey = CngKey.Create(
            CngAlgorithm.ECDsaP384,
            null,
            new CngKeyCreationParameters { ExportPolicy = CngExportPolicies.AllowPlaintextExport }))
        {
            // The private material is exported before the using block disposes the CNG key, so the
            // key carries on past this call only as the returned Base64 blob.
            return new PrivateKey(
                KeyEncoding.EncodeBlob(privateKeyCngKey.Export(CngKeyBlobFormat.EccPrivateBlob)));
        }
    }

    /// <summary>
    ///     Generates an BRASATRA public key from an BRASATRA private key. Throws exceptions on Linux as CNG does not exist.
    /// </summary>
    /// <param name="privateKey">The BRASATRA private key to use to generate the BRASATRA public key.</param>
    /// <returns>The generated public key.</returns>
    public PublicKey GetPublicKey(PrivateKey privateKey) =>
        KeyToPublicKey(StringToKey(privateKey));

    /// <summary>
    ///     Signs a string-encoded access token with an ephemeral private key, using CNG. Throws exceptions on Linux as CNG
    ///     does not exist.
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
        // The signature covers these bytes, not the string, so verifying must use the same
        // encoding: "ab" is 2 bytes in UTF-8 but 4 in UTF-16, and a signature over one will not
        // verify against the other.
        var accessTokenBytes = encoding.GetBytes(accessToken);
        return SignBytes(accessTokenBytes, accessTokenPrivateKey);
    }

    /// <summary>
    ///     Signs a byte-encoded access token with an ephemeral private key, using CNG. Throws exceptions on Linux as CNG does
    ///     not exist.
    /// </summary>
    /// <param name="accessToken">The byte-encoded access token to sign.</param>
    /// <param name="accessTokenPrivateKey">The private key to use to sign the access token.</param>
    /// <returns>The BRASATRA access token signature for the byte-encoded access token.</returns>
    public string SignBytes(byte[] accessToken, PrivateKey accessTokenPrivateKey)
    {
        // The stored private blob is imported into a new CngKey on each call, and both that key
        // and the ECDsaCng wrapper are disposed once the signature string is built.
        using (var privatekeyCngKey = StringToKey(accessTokenPrivateKey))
        using (var ecDsaCng = new ECDsaCng(privatekeyCngKey))
        {
            return SignAccessToken(accessToken, ecDsaCng);
        }
    }

    /// <summary>
    ///     Verifies the signature of a string-encoded access token with an ephemeral public key, using CNG. Throws exceptions
    ///     on Linux as CNG does not exist.
    /// </summary>
    /// <param name="accessToken">The string-encoded access token to verify.</param>
    /// <param name="encoding">The encoding to use on <paramref name="accessToken"/> before verifying.</param>
    /// <param name="accessTokenSignature">The BRASATRA access token signature to verify.</param>
    /// <param name="accessTokenPublicKey">The public key to use to verify <paramref name="accessTokenSignature"/>.</param>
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
        // The encoding must match the one SignText used, since the signature was computed over the
        // encoded bytes.
        var accessTokenBytes = encoding.GetBytes(accessToken);
        return VerifyBytes(accessTokenBytes, accessTokenSignature, accessTokenPublicKey);
    }

    /// <summary>
    ///     Verifies the signature of a byte-encoded access token with an ephemeral public key, using CNG. Throws exceptions on
    ///     Linux as CNG does not exist.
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
        // The public key is imported before the signature is checked, so a key string that is not
        // Base64, or does not decode to an EccPublicBlob, throws before the signature is looked
        // at.
        using (var publicKeyCngKey = CngKey.Import(
            KeyEncoding.DecodeBlob(accessTokenPublicKey.Blob),
            CngKeyBlobFormat.EccPublicBlob))
        {
            // A non-Base64 signature becomes an ArgumentException here, rather than a
            // FormatException from VerifyAccessToken, which decodes the same string again.
            ValidateSignature(accessTokenSignature);
            using (var ecDsaCng = new ECDsaCng(publicKeyCngKey))
            {
                return VerifyAccessToken(accessToken, accessTokenSignature, ecDsaCng);
            }
        }
    }

    /// <summary>
    ///     Opens the named key in Windows CNG, or creates it there if it does not exist, and returns its BRASATRA public key.
    ///     Throws exceptions on Linux as CNG does not exist.
    /// </summary>
    /// <param name="name">The name of the CNG key on the device.</param>
    /// <returns>The public key of the named key.</returns>
    public PublicKey LoadOrCreateKey(string name)
    {
        // Exists and Open look up a persisted key by name, so repeated calls with one name return
        // the same public key and only a call that finds no key creates one; the private part
        // stays inside CNG.
        var key = CngKey.Exists(name) 
            ? CngKey.Open(name) 
            : CngKey.Create(CngAlgorithm.ECDsaP384, name);
        return KeyToPublicKey(key);
    }

    /// <summary>
    ///     Signs a byte-encoded access token with a private key stored in Windows CNG. Throws exceptions on Linux as CNG does
    ///     not exist.
    /// </summary>
    /// <param name="accessToken">The byte-encoded access token to sign.</param>
    /// <param name="accessTokenPrivateKeyName">The name of the private key in CNG.</param>
    /// <returns>The BRASATRA access token signature for the byte-encoded access token.</returns>
    public string SignWithKeyName(byte[] accessToken, string accessTokenPrivateKeyName)
    {
        // The key is opened by name, so it must already be persisted, for example by
        // LoadOrCreateKey; on this path the private key never leaves CNG.
        var privateKey = CngKey.Open(accessTokenPrivateKeyName);
        using (var ecDsaCng = new ECDsaCng(privateKey))
        {
            return SignAccessToken(accessToken, ecDsaCng);
        }
    }

    /// <summary>
    /// Both signing paths share this step: SignData hashes the token with SHA-512 and signs the
    /// hash. For P-384 the result is r and s of 48 bytes each, 96 bytes in all, which Base64 turns
    /// into a 128-character string.
    /// </summary>
    private static string SignAccessToken(byte[] accessToken, ECDsaCng ecDsaCng) =>
        Convert.ToBase64String(
            ecDsaCng.SignData(accessToken, HashAlgorithmName.SHA512));

    private static bool VerifyAccessToken(
        byte[] accessToken,
        string accessTokenSignature,
        ECDsaCng ecDsaCng)
    {
        // When called from VerifyBytes this decode cannot raise a FormatException, because
        // ValidateSignature has already decoded the same string.
        var accessTokenSignatureBytes = Convert.FromBase64String(accessTokenSignature);
        // The hash must be SHA-512, as in SignAccessToken; a signature that does not match the
        // token returns false instead of throwing.
        return ecDsaCng.VerifyData(accessToken, accessTokenSignatureBytes, HashAlgorithmName.SHA512);
    }

    /// <summary>
    /// Only public material is exported, which works both for imported private blobs and for
    /// persisted keys created without the plaintext export policy.
    /// </summary>
    private static PublicKey KeyToPublicKey(CngKey cngKey) =>
        new PublicKey(KeyEncoding.EncodeBlob(cngKey.Export(CngKeyBlobFormat.GenericPublicBlob)));

    /// <summary>
    /// Reverses the export in GenerateKey by Base64-decoding Blob and importing it as an
    /// EccPrivateBlob; the caller owns the returned key, which SignBytes disposes with a using
    /// block.
    /// </summary>
    private static CngKey StringToKey(PrivateKey privateKey) =>
        CngKey.Import(
            KeyEncoding.DecodeBlob(privateKey.Blob),
            CngKeyBlobFormat.EccPrivateBlob);

    /// <summary>
    /// An empty string decodes to an empty array and passes this check, while a null signature
    /// makes FromBase64String throw ArgumentNullException, which is not caught.
    /// </summary>
    private void ValidateSignature(string accessTokenSignature)
    {
        try
        {
            Convert.FromBase64String(accessTokenSignature);
        }
        catch (FormatException)
        {
            // The message comes from the resource table, and the FormatException is not kept as
            // the inner exception.
            throw new ArgumentException(ResourceStringTable.Lookup(22363));
        }
    }
}
