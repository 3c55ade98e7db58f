namespace LineArrayPlugin
{
    /// <summary>
    /// Hash bytes as text: two lowercase hex digits a byte (the speaker bundles' HashEncoder).
    /// </summary>
    internal class HashFormatter : SpeakerBundles.HashEncoder
    {
        public string ToHexString(byte[] hash)
        {
            return yiaf(hash);
        }
    }
}
