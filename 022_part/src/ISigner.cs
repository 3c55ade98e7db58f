using System.Text;

/// <summary>
///     A BRASATRA access token signer: makes keys, signs access tokens and verifies their signatures.
/// </summary>
public interface ISigner
{
    PrivateKey GenerateKey();

    PublicKey GetPublicKey(PrivateKey privateKey);

    string SignText(string accessToken, Encoding encoding, PrivateKey accessTokenPrivateKey);

    string SignBytes(byte[] accessToken, PrivateKey accessTokenPrivateKey);

    bool VerifyText(string accessToken, Encoding encoding, string accessTokenSignature, PublicKey accessTokenPublicKey);

    bool VerifyBytes(byte[] accessToken, string accessTokenSignature, PublicKey accessTokenPublicKey);
}

/// <summary>
///     A signer that can also sign with a named key kept on the machine.
/// </summary>
public interface IKeySigner : ISigner
{
    PublicKey LoadOrCreateKey(string name);

    string SignWithKeyName(byte[] accessToken, string accessTokenPrivateKeyName);
}
