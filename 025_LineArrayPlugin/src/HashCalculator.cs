/*
 * Computes a 32-bit FNV-1a hash over a string's UTF-16 characters. Each character is XORed into
 * the state, which is then multiplied by 16777619, keeping the low 32 bits; null text gives 0.
 */
namespace LineArrayPlugin
{
    internal sealed class HashCalculator
    {
        internal static uint ComputeFnvHash(string text)
        {
            uint result = default;
            if (text != null)
            {
                result = 2166136261u;
                for (int i = 0; i < text.Length; i++)
                {
                    result = (uint)((int)(text[i] ^ result) * 16777619);
                }
            }
            return result;
        }
    }
}
