using System;
using System.Text;

/// <summary>
/// 022: signs a text with a new key and verifies it, and a changed copy of it, with the public key
/// (022 rsa|ecdsa TEXT). The ECDSA signer needs Windows CNG: elsewhere it says what the platform
/// answered.
/// </summary>
public static class SignerExample
{
    public static int Run(string[] args)
    {
        if (args.Length != 2 || (args[0] != "rsa" && args[0] != "ecdsa"))
        {
            Console.Error.WriteLine("usage: 022 rsa|ecdsa TEXT");
            return 2;
        }
        string text = args[1];
        try
        {
            PrivateKey key;
            PublicKey publicKey;
            ISigner signer;
            if (args[0] == "rsa")
            {
                var rsa = new RsaSigner();
                key = rsa.GenerateKey();
                // The RSA key blob holds the public parameters too.
                publicKey = new PublicKey(key.Blob);
                signer = rsa;
            }
            else
            {
                var ecdsa = new EcdsaSigner();
                key = ecdsa.GenerateKey();
                publicKey = ecdsa.GetPublicKey(key);
                signer = ecdsa;
            }
            string signature = signer.SignText(text, Encoding.UTF8, key);
            Console.WriteLine("signature: " + signature);
            Console.WriteLine("\"{0}\" verifies: {1}", text, signer.VerifyText(text, Encoding.UTF8, signature, publicKey));
            string changed = text + ".";
            Console.WriteLine("\"{0}\" verifies: {1}", changed, signer.VerifyText(changed, Encoding.UTF8, signature, publicKey));
            return 0;
        }
        catch (SystemException e)
        {
            Console.WriteLine(args[0] + " is not available here: " + e.Message);
            return 1;
        }
    }
}
