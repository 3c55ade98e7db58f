namespace SpeakerBundles
{
    using System.Text;

    /// <summary>
    /// Writes hash bytes as the id string: two lowercase hex digits a byte.
    /// </summary>
    public class HashEncoder
    {
        public string yiaf(byte[] hash)
        {
            var text = new StringBuilder(hash.Length * 2);
            foreach (byte b in hash)
                text.Append(b.ToString("x2"));
            return text.ToString();
        }
    }
}
