/// <summary>
/// Hashes a string with 32-bit FNV-1a over its UTF-16 code units; a null string hashes to 0.
/// </summary>
internal sealed class Fnv1aHasher
{
    internal static uint ComputeHash(string text)
    {
        uint hash = 0u;
        if (text != null)
        {
            hash = 2166136261u;
            for (int i = 0; i < text.Length; i++)
            {
                hash = (((uint)text[i]) ^ hash) * 16777619u;
            }
        }
        return hash;
    }
}
