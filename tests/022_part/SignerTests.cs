/*
 * Checks RsaSigner: a signature over UTF-8 text verifies with the matching public key and fails
 * for altered text or another key, and signatures or keys that are not valid Base64 raise
 * ArgumentException.
 */
using System;
using System.Text;
using Xunit;

public class SignerRsaTests
{
    [Fact]
    public void SignedTokenVerifiesAndAChangedTokenDoesNot()
    {
        ISigner signer = new RsaSigner();
        var key = signer.GenerateKey();
        var signature = signer.SignText("token", Encoding.UTF8, key);
        // The key blob holds the public parameters too, so it verifies as well.
        var verifier = new PublicKey(key.Blob);
        Assert.True(signer.VerifyText("token", Encoding.UTF8, signature, verifier));
        Assert.False(signer.VerifyText("tokem", Encoding.UTF8, signature, verifier));
        // A signature made with a freshly generated key must not verify against the first key.
        Assert.False(signer.VerifyText("token", Encoding.UTF8, signer.SignText("token", Encoding.UTF8, signer.GenerateKey()), verifier));
    }

    [Fact]
    public void MalformedSignaturesAndKeysAreRejected()
    {
        var signer = new RsaSigner();
        var key = signer.GenerateKey();
        // The characters * and % are outside the Base64 alphabet, so each parse fails.
        Assert.Throws<ArgumentException>(() => signer.VerifyBytes(new byte[] { 1 }, "not*base64", new PublicKey(key.Blob)));
        Assert.Throws<ArgumentException>(() => new PrivateKey("AQID_not*base64"));
        Assert.Throws<ArgumentException>(() => new PublicKey("%"));
    }
}
