/*
 * Declares the writing half of the typed store, the counterpart of DataStoreBase: each setter
 * stores one value or one whole array under a string key. Like its reader, it covers every
 * built-in number type, bool, char and string and nothing else, so other types must be converted
 * first.
 */
namespace BRASATRA.Base.MemoryStream
{
    /// <summary>
    /// The writing side of a typed store: one setter for each built-in number, char and string type and
    /// for its one-dimensional array.
    /// </summary>
    public interface IDataStore
    {
        void SetBool(string key, bool value);

        /// <summary>
        /// An array goes under a single key as a whole, not one key per element.
        /// </summary>
        void SetBoolArray(string key, bool[] value);

        void SetByte(string key, byte value);

        void SetByteArray(string key, byte[] value);

        void SetSByte(string key, sbyte value);

        void SetSByteArray(string key, sbyte[] value);

        void SetShort(string key, short value);

        void SetShortArray(string key, short[] value);

        void SetUShort(string key, ushort value);

        void SetUShortArray(string key, ushort[] value);

        void SetInt(string key, int value);

        void SetIntArray(string key, int[] value);

        void SetUInt(string key, uint value);

        void SetUIntArray(string key, uint[] value);

        void SetLong(string key, long value);

        void SetLongArray(string key, long[] value);

        void SetULong(string key, ulong value);

        void SetULongArray(string key, ulong[] value);

        void SetFloat(string key, float value);

        void SetFloatArray(string key, float[] value);

        void SetDouble(string key, double value);

        void SetDoubleArray(string key, double[] value);

        /// <summary>
        /// decimal has its own setter, which matches GetDecimal.
        /// </summary>
        void SetDecimal(string key, decimal value);

        void SetDecimalArray(string key, decimal[] value);

        void SetChar(string key, char value);

        void SetCharArray(string key, char[] value);

        void SetString(string key, string value);

        void SetStringArray(string key, string[] value);
    }
}
