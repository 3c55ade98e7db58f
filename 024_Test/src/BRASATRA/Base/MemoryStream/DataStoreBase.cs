/*
 * Declares the reading half of a typed key-value store, with one getter for each built-in number
 * type, bool, char and string, and one for a one-dimensional array of each. Every getter takes the
 * caller's default, so no separate presence check is needed. The interface holds no logic, and its
 * members pair by name and type with IDataStore's setters.
 */
namespace BRASATRA.Base.MemoryStream
{
    /// <summary>
    /// The reading side of a typed store: each getter gives the value stored under the key, or the
    /// default when the key is missing.
    /// </summary>
    public interface DataStoreBase
    {
        /// <summary>
        /// GetBool pairs with SetBool, GetBoolArray with SetBoolArray, and so on down the list.
        /// </summary>
        bool GetBool(string key, bool defaultValue);

        bool[] GetBoolArray(string key, bool[] defaultValue);

        byte GetByte(string key, byte defaultValue);

        byte[] GetByteArray(string key, byte[] defaultValue);

        sbyte GetSByte(string key, sbyte defaultValue);

        sbyte[] GetSByteArray(string key, sbyte[] defaultValue);

        short GetShort(string key, short defaultValue);

        short[] GetShortArray(string key, short[] defaultValue);

        ushort GetUShort(string key, ushort defaultValue);

        ushort[] GetUShortArray(string key, ushort[] defaultValue);

        int GetInt(string key, int defaultValue);

        int[] GetIntArray(string key, int[] defaultValue);

        uint GetUInt(string key, uint defaultValue);

        uint[] GetUIntArray(string key, uint[] defaultValue);

        long GetLong(string key, long defaultValue);

        long[] GetLongArray(string key, long[] defaultValue);

        ulong GetULong(string key, ulong defaultValue);

        ulong[] GetULongArray(string key, ulong[] defaultValue);

        float GetFloat(string key, float defaultValue);

        float[] GetFloatArray(string key, float[] defaultValue);

        double GetDouble(string key, double defaultValue);

        double[] GetDoubleArray(string key, double[] defaultValue);

        /// <summary>
        /// decimal is covered here, unlike in ArchiveStore's kind table.
        /// </summary>
        decimal GetDecimal(string key, decimal defaultValue);

        decimal[] GetDecimalArray(string key, decimal[] defaultValue);

        char GetChar(string key, char defaultValue);

        char[] GetCharArray(string key, char[] defaultValue);

        string GetString(string key, string defaultValue);

        string[] GetStringArray(string key, string[] defaultValue);
    }
}
