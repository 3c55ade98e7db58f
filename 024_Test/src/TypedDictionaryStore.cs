/*
 * Keeps a string-keyed map of boxed values, which its typed setters limit to fourteen scalar types
 * and their one-dimensional arrays, and converts the whole map to and from a compact binary form.
 * Setters replace any earlier value under a key. Getters unbox the stored value to the requested
 * type, or return the caller's default when the key is absent. SerializeToBytes writes an entry
 * count and then, for each entry, the key as a length-prefixed string followed by WriteObject's
 * type-ID byte and payload; DeserializeFromSegment reads the same layout back through ReadObject,
 * which switches on that ID. The boolean given to both picks ASCII or UTF-8 for keys, strings and
 * chars, and it must be the same for writing and reading.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

public class TypedDictionaryStore : BRASATRA.Base.MemoryStream.DataStoreBase, BRASATRA.Base.MemoryStream.IDataStore {
    // storage bytes for data types
    private const byte _boolID = 0x00;
    /// <summary>
    /// Each ID is the single byte WriteObject puts before a value's payload and the byte ReadObject
    /// switches on to choose a reader. The byte is stored in serialized data, so changing any of
    /// these values makes bytes written earlier decode with the wrong reader.
    /// </summary>
    private const byte _sbyteID = 0x01;
    private const byte _byteID = 0x02;
    private const byte _shortID = 0x03;
    private const byte _ushortID = 0x04;
    private const byte _intID = 0x05;
    private const byte _uintID = 0x06;
    private const byte _longID = 0x07;
    private const byte _ulongID = 0x08;
    private const byte _floatID = 0x09;
    private const byte _doubleID = 0x0A;
    private const byte _decimalID = 0x0B;
    private const byte _charID = 0x0C;
    private const byte _stringID = 0x0D;
    /// <summary>
    /// Array IDs are the matching scalar ID plus 0x20, so _intID 0x05 pairs with _intArrayID 0x25
    /// and _stringID 0x0D pairs with _stringArrayID 0x2D.
    /// </summary>
    private const byte _boolArrayID = 0x20;
    private const byte _sbyteArrayID = 0x21;
    private const byte _byteArrayID = 0x22;
    private const byte _shortArrayID = 0x23;
    private const byte _ushortArrayID = 0x24;
    private const byte _intArrayID = 0x25;
    private const byte _uintArrayID = 0x26;
    private const byte _longArrayID = 0x27;
    private const byte _ulongArrayID = 0x28;
    private const byte _floatArrayID = 0x29;
    private const byte _doubleArrayID = 0x2A;
    private const byte _decimalArrayID = 0x2B;
    private const byte _charArrayID = 0x2C;
    private const byte _stringArrayID = 0x2D;

    /// <summary>
    /// Holds every entry as a boxed object keyed by name; the typed setters and getters, KeyExists,
    /// SerializeToBytes and DeserializeFromSegment all read or rebuild this one dictionary. It is
    /// protected, so subclasses can put values of any type here, but WriteObject only accepts the
    /// types that have an ID above.
    /// </summary>
    protected Dictionary<string, object> _data = new Dictionary<string, object>();

    #region setter

    /// <summary>
    /// Removing before adding makes this an overwrite: a key that already holds a value of any
    /// type, say an int, ends up holding only the new bool. A null key makes the dictionary throw
    /// ArgumentNullException.
    /// </summary>
    public void SetBool(string key, bool value) {
        if (this._data.ContainsKey(key)) {
            this._data.Remove(key);
        }
        this._data.Add(key, value);
    }
    /// <summary>
    /// The array reference itself is stored, so later changes the caller makes to the array's
    /// elements show up in the store and in any later serialization.
    /// </summary>
    public void SetBoolArray(string key, bool[] value) {
        if (this._data.ContainsKey(key)) {
            this._data.Remove(key);
        }
        this._data.Add(key, value);
    }

    /// <summary>
    /// Same replace-then-add pattern as SetBool; the byte is boxed, so it can only be read back
    /// through GetByte.
    /// </summary>
    public void SetByte(string key, byte value) {
        if (this._data.ContainsKey(key)) {
            this._data.Remove(key);
        }
        this._data.Add(key, value);
    }
    public void SetByteArray(string key, byte[] value) {
        if (this._data.ContainsKey(key)) {
            this._data.Remove(key);
        }
        this._data.Add(key, value);
    }

    /// <summary>
    /// The sbyte is boxed as sbyte, so reading it later through GetByte, or any getter other than
    /// GetSByte, throws InvalidCastException.
    /// </summary>
    public void SetSByte(string key, sbyte value) {
        if (this._data.ContainsKey(key)) {
            this._data.Remove(key);
        }
        this._data.Add(key, value);
    }
    public void SetSByteArray(string key, sbyte[] value) {
        if (this._data.ContainsKey(key)) {
            this._data.Remove(key);
        }
        this._data.Add(key, value);
    }

    /// <summary>
    /// Stores a boxed short; GetInt on this key throws instead of widening, because unboxing needs
    /// the exact type.
    /// </summary>
    public void SetShort(string key, short value) {
        if (this._data.ContainsKey(key)) {
            this._data.Remove(key);
        }
        this._data.Add(key, value);
    }
    public void SetShortArray(string key, short[] value) {
        if (this._data.ContainsKey(key)) {
            this._data.Remove(key);
        }
        this._data.Add(key, value);
    }

    public void SetUShort(string key, ushort value) {
        if (this._data.ContainsKey(key)) {
            this._data.Remove(key);
        }
        this._data.Add(key, value);
    }
    public void SetUShortArray(string key, ushort[] value) {
        if (this._data.ContainsKey(key)) {
            this._data.Remove(key);
        }
        this._data.Add(key, value);
    }

    /// <summary>
    /// Replaces whatever the key held, for example calling SetString("n", "x") and then SetInt("n",
    /// 5) leaves a boxed int 5 that GetString would fail to cast.
    /// </summary>
    public void SetInt(string key, int value) {
        if (this._data.ContainsKey(key)) {
            this._data.Remove(key);
        }
        this._data.Add(key, value);
    }
    public void SetIntArray(string key, int[] value) {
        if (this._data.ContainsKey(key)) {
            this._data.Remove(key);
        }
        this._data.Add(key, value);
    }

    public void SetUInt(string key, uint value) {
        if (this._data.ContainsKey(key)) {
            this._data.Remove(key);
        }
        this._data.Add(key, value);
    }
    public void SetUIntArray(string key, uint[] value) {
        if (this._data.ContainsKey(key)) {
            this._data.Remove(key);
        }
        this._data.Add(key, value);
    }

    public void SetLong(string key, long value) {
        if (this._data.ContainsKey(key)) {
            this._data.Remove(key);
        }
        this._data.Add(key, value);
    }
    public void SetLongArray(string key, long[] value) {
        if (this._data.ContainsKey(key)) {
            this._data.Remove(key);
        }
        this._data.Add(key, value);
    }

    /// <summary>
    /// Stores a boxed ulong; it is serialized as eight bytes under ID 0x08.
    /// </summary>
    public void SetULong(string key, ulong value) {
        if (this._data.ContainsKey(key)) {
            this._data.Remove(key);
        }
        this._data.Add(key, value);
    }
    public void SetULongArray(string key, ulong[] value) {
        if (this._data.ContainsKey(key)) {
            this._data.Remove(key);
        }
        this._data.Add(key, value);
    }

    /// <summary>
    /// Stores a boxed float; it is serialized as four bytes, so it round-trips without losing
    /// precision.
    /// </summary>
    public void SetFloat(string key, float value) {
        if (this._data.ContainsKey(key)) {
            this._data.Remove(key);
        }
        this._data.Add(key, value);
    }
    public void SetFloatArray(string key, float[] value) {
        if (this._data.ContainsKey(key)) {
            this._data.Remove(key);
        }
        this._data.Add(key, value);
    }

    public void SetDouble(string key, double value) {
        if (this._data.ContainsKey(key)) {
            this._data.Remove(key);
        }
        this._data.Add(key, value);
    }
    public void SetDoubleArray(string key, double[] value) {
        if (this._data.ContainsKey(key)) {
            this._data.Remove(key);
        }
        this._data.Add(key, value);
    }

    /// <summary>
    /// Stores a boxed decimal; its scale travels with it through convertDecimalToBytes, so 1.50m
    /// comes back as 1.50m and not as 1.5m.
    /// </summary>
    public void SetDecimal(string key, decimal value) {
        if (this._data.ContainsKey(key)) {
            this._data.Remove(key);
        }
        this._data.Add(key, value);
    }
    public void SetDecimalArray(string key, decimal[] value) {
        if (this._data.ContainsKey(key)) {
            this._data.Remove(key);
        }
        this._data.Add(key, value);
    }

    /// <summary>
    /// Stores one char; on serialization it is encoded as a one-character string, so under ASCII a
    /// non-ASCII char turns into the encoder's replacement character.
    /// </summary>
    public void SetChar(string key, char value) {
        if (this._data.ContainsKey(key)) {
            this._data.Remove(key);
        }
        this._data.Add(key, value);
    }
    public void SetCharArray(string key, char[] value) {
        if (this._data.ContainsKey(key)) {
            this._data.Remove(key);
        }
        this._data.Add(key, value);
    }

    /// <summary>
    /// A null string is stored as given, but SerializeToBytes needs every value to be non-null,
    /// because WriteObject calls GetType on it.
    /// </summary>
    public void SetString(string key, string value) {
        if (this._data.ContainsKey(key)) {
            this._data.Remove(key);
        }
        this._data.Add(key, value);
    }
    /// <summary>
    /// Stores the array reference; on serialization each element becomes its own length-prefixed
    /// string.
    /// </summary>
    public void SetStringArray(string key, string[] value) {
        if (this._data.ContainsKey(key)) {
            this._data.Remove(key);
        }
        this._data.Add(key, value);
    }

    #endregion

    /// <summary>
    /// Reports only whether the key is present, whatever the type of its value, so it does not tell
    /// a caller which getter will succeed.
    /// </summary>
    public bool KeyExists(string key) {
        return this._data.ContainsKey(key);
    }

    #region getter

    /// <summary>
    /// TryGetValue does the lookup once. The cast unboxes and needs the stored object to be a bool,
    /// so a key set through SetInt makes this throw InvalidCastException instead of returning the
    /// default.
    /// </summary>
    public bool GetBool(string key, bool defaultValue) {
        object ret;
        if (this._data.TryGetValue(key, out ret)) {
            return (bool)ret;
        } else {
            return defaultValue;
        }
    }
    /// <summary>
    /// Returns the stored array itself and not a copy, so changing the returned array changes the
    /// stored value.
    /// </summary>
    public bool[] GetBoolArray(string key, bool[] defaultValue) {
        object ret;
        if (this._data.TryGetValue(key, out ret)) {
            return (bool[])ret;
        } else {
            return defaultValue;
        }
    }

    /// <summary>
    /// Returns the boxed byte when present; a stored sbyte or int under the same key throws rather
    /// than converting.
    /// </summary>
    public byte GetByte(string key, byte defaultValue) {
        object ret;
        if (this._data.TryGetValue(key, out ret)) {
            return (byte)ret;
        } else {
            return defaultValue;
        }
    }
    public byte[] GetByteArray(string key, byte[] defaultValue) {
        object ret;
        if (this._data.TryGetValue(key, out ret)) {
            return (byte[])ret;
        } else {
            return defaultValue;
        }
    }

    /// <summary>
    /// Unboxes to sbyte; a value that went through SerializeToBytes and DeserializeFromBytes comes
    /// back boxed as sbyte too, so this still works after a round trip.
    /// </summary>
    public sbyte GetSByte(string key, sbyte defaultValue) {
        object ret;
        if (this._data.TryGetValue(key, out ret)) {
            return (sbyte)ret;
        } else {
            return defaultValue;
        }
    }
    public sbyte[] GetSByteArray(string key, sbyte[] defaultValue) {
        object ret;
        if (this._data.TryGetValue(key, out ret)) {
            return (sbyte[])ret;
        } else {
            return defaultValue;
        }
    }

    /// <summary>
    /// Unboxes to short; the default is returned only when the key is missing, never when the
    /// stored type differs.
    /// </summary>
    public short GetShort(string key, short defaultValue) {
        object ret;
        if (this._data.TryGetValue(key, out ret)) {
            return (short)ret;
        } else {
            return defaultValue;
        }
    }
    public short[] GetShortArray(string key, short[] defaultValue) {
        object ret;
        if (this._data.TryGetValue(key, out ret)) {
            return (short[])ret;
        } else {
            return defaultValue;
        }
    }

    public ushort GetUShort(string key, ushort defaultValue) {
        object ret;
        if (this._data.TryGetValue(key, out ret)) {
            return (ushort)ret;
        } else {
            return defaultValue;
        }
    }
    public ushort[] GetUShortArray(string key, ushort[] defaultValue) {
        object ret;
        if (this._data.TryGetValue(key, out ret)) {
            return (ushort[])ret;
        } else {
            return defaultValue;
        }
    }

    /// <summary>
    /// Unboxing needs the exact boxed type: after SetShort("k", 3), GetInt("k", 0) throws
    /// InvalidCastException and does not return 3.
    /// </summary>
    public int GetInt(string key, int defaultValue) {
        object ret;
        if (this._data.TryGetValue(key, out ret)) {
            return (int)ret;
        } else {
            return defaultValue;
        }
    }
    public int[] GetIntArray(string key, int[] defaultValue) {
        object ret;
        if (this._data.TryGetValue(key, out ret)) {
            return (int[])ret;
        } else {
            return defaultValue;
        }
    }

    public uint GetUInt(string key, uint defaultValue) {
        object ret;
        if (this._data.TryGetValue(key, out ret)) {
            return (uint)ret;
        } else {
            return defaultValue;
        }
    }
    public uint[] GetUIntArray(string key, uint[] defaultValue) {
        object ret;
        if (this._data.TryGetValue(key, out ret)) {
            return (uint[])ret;
        } else {
            return defaultValue;
        }
    }

    /// <summary>
    /// Unboxes to long; a value stored with SetInt is not widened, and this cast throws.
    /// </summary>
    public long GetLong(string key, long defaultValue) {
        object ret;
        if (this._data.TryGetValue(key, out ret)) {
            return (long)ret;
        } else {
            return defaultValue;
        }
    }
    public long[] GetLongArray(string key, long[] defaultValue) {
        object ret;
        if (this._data.TryGetValue(key, out ret)) {
            return (long[])ret;
        } else {
            return defaultValue;
        }
    }

    public ulong GetULong(string key, ulong defaultValue) {
        object ret;
        if (this._data.TryGetValue(key, out ret)) {
            return (ulong)ret;
        } else {
            return defaultValue;
        }
    }
    public ulong[] GetULongArray(string key, ulong[] defaultValue) {
        object ret;
        if (this._data.TryGetValue(key, out ret)) {
            return (ulong[])ret;
        } else {
            return defaultValue;
        }
    }

    /// <summary>
    /// After SetDouble("x", 1.0), GetFloat("x", 0f) throws, because a boxed double cannot be
    /// unboxed as float.
    /// </summary>
    public float GetFloat(string key, float defaultValue) {
        object ret;
        if (this._data.TryGetValue(key, out ret)) {
            return (float)ret;
        } else {
            return defaultValue;
        }
    }
    public float[] GetFloatArray(string key, float[] defaultValue) {
        object ret;
        if (this._data.TryGetValue(key, out ret)) {
            return (float[])ret;
        } else {
            return defaultValue;
        }
    }

    /// <summary>
    /// Unboxes to double; the stored bits are returned exactly as set or deserialized.
    /// </summary>
    public double GetDouble(string key, double defaultValue) {
        object ret;
        if (this._data.TryGetValue(key, out ret)) {
            return (double)ret;
        } else {
            return defaultValue;
        }
    }
    public double[] GetDoubleArray(string key, double[] defaultValue) {
        object ret;
        if (this._data.TryGetValue(key, out ret)) {
            return (double[])ret;
        } else {
            return defaultValue;
        }
    }

    /// <summary>
    /// Unboxes to decimal, keeping the scale it was stored with.
    /// </summary>
    public decimal GetDecimal(string key, decimal defaultValue) {
        object ret;
        if (this._data.TryGetValue(key, out ret)) {
            return (decimal)ret;
        } else {
            return defaultValue;
        }
    }
    public decimal[] GetDecimalArray(string key, decimal[] defaultValue) {
        object ret;
        if (this._data.TryGetValue(key, out ret)) {
            return (decimal[])ret;
        } else {
            return defaultValue;
        }
    }

    /// <summary>
    /// Unboxes to char; a single-character string stored with SetString does not satisfy this cast.
    /// </summary>
    public char GetChar(string key, char defaultValue) {
        object ret;
        if (this._data.TryGetValue(key, out ret)) {
            return (char)ret;
        } else {
            return defaultValue;
        }
    }
    public char[] GetCharArray(string key, char[] defaultValue) {
        object ret;
        if (this._data.TryGetValue(key, out ret)) {
            return (char[])ret;
        } else {
            return defaultValue;
        }
    }

    /// <summary>
    /// If the key holds a null stored through SetString, the cast gives null, and the default is
    /// not used, because the key is present.
    /// </summary>
    public string GetString(string key, string defaultValue) {
        object ret;
        if (this._data.TryGetValue(key, out ret)) {
            return (string)ret;
        } else {
            return defaultValue;
        }
    }
    /// <summary>
    /// Returns the stored string array reference; a null stored under the key is returned as null.
    /// </summary>
    public string[] GetStringArray(string key, string[] defaultValue) {
        object ret;
        if (this._data.TryGetValue(key, out ret)) {
            return (string[])ret;
        } else {
            return defaultValue;
        }
    }

    #endregion

    /// <summary>
    /// Rebuilds a decimal from the 16-byte layout of convertDecimalToBytes: four little-endian ints
    /// in the order low, middle and high mantissa words, then the flags word that holds scale and
    /// sign.
    /// </summary>
    private static decimal convertBytesToDecimal(byte[] bytes) {
        int[] temp = new int[4];
        // Each byte is promoted to int before shifting, so bytes[3] << 24 can set the sign bit,
        // and the ORed result gives back the exact 32-bit pattern, negative ones included.
        temp[0] = bytes[0] | bytes[1] << 8 | bytes[2] << 16 | bytes[3] << 24;
        temp[1] = bytes[4] | bytes[5] << 8 | bytes[6] << 16 | bytes[7] << 24;
        temp[2] = bytes[8] | bytes[9] << 8 | bytes[10] << 16 | bytes[11] << 24;
        temp[3] = bytes[12] | bytes[13] << 8 | bytes[14] << 16 | bytes[15] << 24;
        // The decimal(int[]) constructor checks the flags word and throws ArgumentException if its
        // scale or reserved bits are invalid, so corrupt input fails here instead of giving a
        // wrong value.
        return new decimal(temp);
    }
    /// <summary>
    /// Splits a decimal into 16 bytes in a fixed little-endian order, whatever the machine's byte
    /// order. For 1.5m, GetBits gives {15, 0, 0, 0x00010000}, so bytes 0 to 3 are 0F 00 00 00,
    /// bytes 4 to 11 are zero, and bytes 12 to 15 are 00 00 01 00.
    /// </summary>
    private static byte[] convertDecimalToBytes(decimal dec) {
        byte[] bytes = new byte[16];
        // GetBits returns the mantissa's low, middle and high words followed by the word that
        // carries the scale in bits 16 to 23 and the sign in bit 31.
        int[] parts = decimal.GetBits(dec);
        int mLo = parts[0];
        int mMid = parts[1];
        int mHi = parts[2];
        int misc = parts[3];
        // Each shift moves the next 8 bits into the low byte, and the byte cast keeps only those,
        // so every int is written lowest byte first.
        bytes[0] = (byte)mLo; bytes[1] = (byte)(mLo >> 8);
        bytes[2] = (byte)(mLo >> 16); bytes[3] = (byte)(mLo >> 24);
        bytes[4] = (byte)mMid; bytes[5] = (byte)(mMid >> 8);
        bytes[6] = (byte)(mMid >> 16); bytes[7] = (byte)(mMid >> 24);
        bytes[8] = (byte)mHi; bytes[9] = (byte)(mHi >> 8);
        bytes[10] = (byte)(mHi >> 16); bytes[11] = (byte)(mHi >> 24);
        bytes[12] = (byte)misc; bytes[13] = (byte)(misc >> 8);
        bytes[14] = (byte)(misc >> 16); bytes[15] = (byte)(misc >> 24);
        return bytes;
    }

    #region binary writers

    /// <summary>
    /// BitConverter gives a single byte, 1 for true and 0 for false.
    /// </summary>
    private static void writeBoolean(Stream stream, bool value) {
        byte[] bytes = BitConverter.GetBytes(value);
        stream.Write(bytes, 0, bytes.Length);
    }
    /// <summary>
    /// The cast keeps the bit pattern, so -1 is written as 0xFF and readSbyte maps it back to -1.
    /// </summary>
    private static void writeSbyte(Stream stream, sbyte value) {
        byte[] bytes;
        bytes = new byte[] { (byte)value };
        stream.Write(bytes, 0, bytes.Length);
    }
    private static void writeByte(Stream stream, byte value) {
        byte[] bytes;
        bytes = new byte[] { value };
        stream.Write(bytes, 0, bytes.Length);
    }
    /// <summary>
    /// BitConverter writes in the running machine's byte order (BitConverter.IsLittleEndian). The
    /// matching reader uses BitConverter too, so the round trip holds on machines with the same
    /// byte order. All the fixed-size writers below work the same way.
    /// </summary>
    private static void writeShort(Stream stream, short value) {
        byte[] bytes = BitConverter.GetBytes(value);
        stream.Write(bytes, 0, bytes.Length);
    }
    private static void writeUshort(Stream stream, ushort value) {
        byte[] bytes = BitConverter.GetBytes(value);
        stream.Write(bytes, 0, bytes.Length);
    }
    private static void writeInt(Stream stream, int value) {
        byte[] bytes = BitConverter.GetBytes(value);
        stream.Write(bytes, 0, bytes.Length);
    }
    private static void writeUint(Stream stream, uint value) {
        byte[] bytes = BitConverter.GetBytes(value);
        stream.Write(bytes, 0, bytes.Length);
    }
    private static void writeLong(Stream stream, long value) {
        byte[] bytes = BitConverter.GetBytes(value);
        stream.Write(bytes, 0, bytes.Length);
    }
    private static void writeUlong(Stream stream, ulong value) {
        byte[] bytes = BitConverter.GetBytes(value);
        stream.Write(bytes, 0, bytes.Length);
    }
    private static void writeFloat(Stream stream, float value) {
        byte[] bytes = BitConverter.GetBytes(value);
        stream.Write(bytes, 0, bytes.Length);
    }
    private static void writeDouble(Stream stream, double value) {
        byte[] bytes = BitConverter.GetBytes(value);
        stream.Write(bytes, 0, bytes.Length);
    }
    /// <summary>
    /// Uses the explicit 16-byte layout of convertDecimalToBytes, because BitConverter has no
    /// decimal overload.
    /// </summary>
    private static void writeDecimal(Stream stream, decimal value) {
        byte[] bytes = TypedDictionaryStore.convertDecimalToBytes(value);
        stream.Write(bytes, 0, bytes.Length);
    }
    /// <summary>
    /// Writes the char's encoded bytes with a two-byte length prefix. With UTF-8, 'é' becomes C3
    /// A9, so the output is the prefix 02 00 followed by C3 A9, four bytes in all.
    /// </summary>
    private static void writeChar(Stream stream, Encoding encoding, char value) {
        // Concatenating with an empty string turns the char into a one-character string, which
        // Encoding.GetBytes can take.
        byte[] bytes = encoding.GetBytes(value + "");
        // The prefix counts bytes and not characters, which is what readChar needs in order to
        // size its buffer.
        byte[] l = BitConverter.GetBytes((short)bytes.Length);
        stream.Write(l, 0, l.Length);
        stream.Write(bytes, 0, bytes.Length);
    }
    /// <summary>
    /// Writes a four-byte byte count and then the encoded bytes. "héllo" in UTF-8 is 6 bytes, so it
    /// takes 10 bytes in all; a null string makes Encoding.GetBytes throw ArgumentNullException.
    /// </summary>
    private static void writeString(Stream stream, Encoding encoding, string value) {
        byte[] bytes = encoding.GetBytes(value);
        // The int prefix is the encoded byte count, which can be more than value.Length under
        // UTF-8; readString reads exactly this many bytes.
        byte[] l = BitConverter.GetBytes(bytes.Length);
        stream.Write(l, 0, l.Length);
        stream.Write(bytes, 0, bytes.Length);
    }

    /// <summary>
    /// Every array writer uses the same layout: element count as int, lower bound as int, then each
    /// element through the matching scalar writer, with no per-element type ID.
    /// </summary>
    private static void writeBooleanArray(Stream stream, bool[] value) {
        int l = value.Length;
        TypedDictionaryStore.writeInt(stream, l);
        // C# single-dimensional arrays have a lower bound of 0, so this field is normally four
        // zero bytes.
        int lB = value.GetLowerBound(0);
        TypedDictionaryStore.writeInt(stream, lB);
        // Walking from lB to lB + l visits every element whatever the lower bound is, so indexing
        // stays in range.
        for (int i = lB; i < lB + l; i++) {
            TypedDictionaryStore.writeBoolean(stream, value[i]);
        }
    }
    private static void writeSbyteArray(Stream stream, sbyte[] value) {
        int l = value.Length;
        TypedDictionaryStore.writeInt(stream, l);
        int lB = value.GetLowerBound(0);
        TypedDictionaryStore.writeInt(stream, lB);
        for (int i = lB; i < lB + l; i++) {
            TypedDictionaryStore.writeSbyte(stream, value[i]);
        }
    }
    /// <summary>
    /// byte[] goes element by element through writeByte, one byte each, after the same eight-byte
    /// header.
    /// </summary>
    private static void writeByteArray(Stream stream, byte[] value) {
        int l = value.Length;
        TypedDictionaryStore.writeInt(stream, l);
        int lB = value.GetLowerBound(0);
        TypedDictionaryStore.writeInt(stream, lB);
        for (int i = lB; i < lB + l; i++) {
            TypedDictionaryStore.writeByte(stream, value[i]);
        }
    }
    private static void writeShortArray(Stream stream, short[] value) {
        int l = value.Length;
        TypedDictionaryStore.writeInt(stream, l);
        int lB = value.GetLowerBound(0);
        TypedDictionaryStore.writeInt(stream, lB);
        for (int i = lB; i < lB + l; i++) {
            TypedDictionaryStore.writeShort(stream, value[i]);
        }
    }
    private static void writeUshortArray(Stream stream, ushort[] value) {
        int l = value.Length;
        TypedDictionaryStore.writeInt(stream, l);
        int lB = value.GetLowerBound(0);
        TypedDictionaryStore.writeInt(stream, lB);
        for (int i = lB; i < lB + l; i++) {
            TypedDictionaryStore.writeUshort(stream, value[i]);
        }
    }
    /// <summary>
    /// int[]{1, 2} on a little-endian machine becomes 02 00 00 00, 00 00 00 00, 01 00 00 00, 02 00
    /// 00 00: 16 bytes, or 17 with the 0x25 ID that WriteObject writes first.
    /// </summary>
    private static void writeIntArray(Stream stream, int[] value) {
        int l = value.Length;
        TypedDictionaryStore.writeInt(stream, l);
        int lB = value.GetLowerBound(0);
        TypedDictionaryStore.writeInt(stream, lB);
        for (int i = lB; i < lB + l; i++) {
            TypedDictionaryStore.writeInt(stream, value[i]);
        }
    }
    private static void writeUintArray(Stream stream, uint[] value) {
        int l = value.Length;
        TypedDictionaryStore.writeInt(stream, l);
        int lB = value.GetLowerBound(0);
        TypedDictionaryStore.writeInt(stream, lB);
        for (int i = lB; i < lB + l; i++) {
            TypedDictionaryStore.writeUint(stream, value[i]);
        }
    }
    private static void writeLongArray(Stream stream, long[] value) {
        int l = value.Length;
        TypedDictionaryStore.writeInt(stream, l);
        int lB = value.GetLowerBound(0);
        TypedDictionaryStore.writeInt(stream, lB);
        for (int i = lB; i < lB + l; i++) {
            TypedDictionaryStore.writeLong(stream, value[i]);
        }
    }
    private static void writeUlongArray(Stream stream, ulong[] value) {
        int l = value.Length;
        TypedDictionaryStore.writeInt(stream, l);
        int lB = value.GetLowerBound(0);
        TypedDictionaryStore.writeInt(stream, lB);
        for (int i = lB; i < lB + l; i++) {
            TypedDictionaryStore.writeUlong(stream, value[i]);
        }
    }
    /// <summary>
    /// Each float takes four bytes, so a float array needs 8 + 4n bytes after its ID.
    /// </summary>
    private static void writeFloatArray(Stream stream, float[] value) {
        int l = value.Length;
        TypedDictionaryStore.writeInt(stream, l);
        int lB = value.GetLowerBound(0);
        TypedDictionaryStore.writeInt(stream, lB);
        for (int i = lB; i < lB + l; i++) {
            TypedDictionaryStore.writeFloat(stream, value[i]);
        }
    }
    private static void writeDoubleArray(Stream stream, double[] value) {
        int l = value.Length;
        TypedDictionaryStore.writeInt(stream, l);
        int lB = value.GetLowerBound(0);
        TypedDictionaryStore.writeInt(stream, lB);
        for (int i = lB; i < lB + l; i++) {
            TypedDictionaryStore.writeDouble(stream, value[i]);
        }
    }
    /// <summary>
    /// Each decimal takes 16 bytes, so an array of n decimals needs 8 + 16n bytes after its ID.
    /// </summary>
    private static void writeDecimalArray(Stream stream, decimal[] value) {
        int l = value.Length;
        TypedDictionaryStore.writeInt(stream, l);
        int lB = value.GetLowerBound(0);
        TypedDictionaryStore.writeInt(stream, lB);
        for (int i = lB; i < lB + l; i++) {
            TypedDictionaryStore.writeDecimal(stream, value[i]);
        }
    }
    /// <summary>
    /// Unlike the fixed-size arrays, each char here has its own two-byte prefix, because its
    /// encoded length can vary under UTF-8.
    /// </summary>
    private static void writeCharArray(Stream stream, Encoding encoding, char[] value) {
        int l = value.Length;
        TypedDictionaryStore.writeInt(stream, l);
        int lB = value.GetLowerBound(0);
        TypedDictionaryStore.writeInt(stream, lB);
        for (int i = lB; i < lB + l; i++) {
            TypedDictionaryStore.writeChar(stream, encoding, value[i]);
        }
    }
    /// <summary>
    /// Each element is a full length-prefixed string, so the reader has to decode them in order to
    /// find where the next one starts.
    /// </summary>
    private static void writeStringArray(Stream stream, Encoding encoding, string[] value) {
        int l = value.Length;
        TypedDictionaryStore.writeInt(stream, l);
        int lB = value.GetLowerBound(0);
        TypedDictionaryStore.writeInt(stream, lB);
        for (int i = lB; i < lB + l; i++) {
            TypedDictionaryStore.writeString(stream, encoding, value[i]);
        }
    }

    /// <summary>
    /// Writes one type-ID byte and then the payload for that exact runtime type, forming the
    /// self-describing value that ReadObject reverses. The value must not be null, because GetType
    /// is called on it.
    /// </summary>
    protected static void WriteObject(Stream stream, Encoding encoding, object value) {
        // Exact Type equality is enough here because every supported element type is a sealed
        // primitive, string, or array of these.
        Type t = value.GetType();
        if (t == typeof(bool)) {
            stream.WriteByte(TypedDictionaryStore._boolID);
            TypedDictionaryStore.writeBoolean(stream, (bool)value);
        } else if (t == typeof(bool[])) {
            stream.WriteByte(TypedDictionaryStore._boolArrayID);
            TypedDictionaryStore.writeBooleanArray(stream, (bool[])value);
        } else if (t == typeof(sbyte)) {
            stream.WriteByte(TypedDictionaryStore._sbyteID);
            TypedDictionaryStore.writeSbyte(stream, (sbyte)value);
        } else if (t == typeof(sbyte[])) {
            stream.WriteByte(TypedDictionaryStore._sbyteArrayID);
            TypedDictionaryStore.writeSbyteArray(stream, (sbyte[])value);
        } else if (t == typeof(byte)) {
            stream.WriteByte(TypedDictionaryStore._byteID);
            TypedDictionaryStore.writeByte(stream, (byte)value);
        } else if (t == typeof(byte[])) {
            stream.WriteByte(TypedDictionaryStore._byteArrayID);
            TypedDictionaryStore.writeByteArray(stream, (byte[])value);
        } else if (t == typeof(short)) {
            stream.WriteByte(TypedDictionaryStore._shortID);
            TypedDictionaryStore.writeShort(stream, (short)value);
        } else if (t == typeof(short[])) {
            stream.WriteByte(TypedDictionaryStore._shortArrayID);
            TypedDictionaryStore.writeShortArray(stream, (short[])value);
        } else if (t == typeof(ushort)) {
            stream.WriteByte(TypedDictionaryStore._ushortID);
            TypedDictionaryStore.writeUshort(stream, (ushort)value);
        } else if (t == typeof(ushort[])) {
            stream.WriteByte(TypedDictionaryStore._ushortArrayID);
            TypedDictionaryStore.writeUshortArray(stream, (ushort[])value);
        } else if (t == typeof(int)) {
            stream.WriteByte(TypedDictionaryStore._intID);
            TypedDictionaryStore.writeInt(stream, (int)value);
        } else if (t == typeof(int[])) {
            stream.WriteByte(TypedDictionaryStore._intArrayID);
            TypedDictionaryStore.writeIntArray(stream, (int[])value);
        } else if (t == typeof(uint)) {
            stream.WriteByte(TypedDictionaryStore._uintID);
            TypedDictionaryStore.writeUint(stream, (uint)value);
        } else if (t == typeof(uint[])) {
            stream.WriteByte(TypedDictionaryStore._uintArrayID);
            TypedDictionaryStore.writeUintArray(stream, (uint[])value);
        } else if (t == typeof(long)) {
            stream.WriteByte(TypedDictionaryStore._longID);
            TypedDictionaryStore.writeLong(stream, (long)value);
        } else if (t == typeof(long[])) {
            stream.WriteByte(TypedDictionaryStore._longArrayID);
            TypedDictionaryStore.writeLongArray(stream, (long[])value);
        } else if (t == typeof(ulong)) {
            stream.WriteByte(TypedDictionaryStore._ulongID);
            TypedDictionaryStore.writeUlong(stream, (ulong)value);
        } else if (t == typeof(ulong[])) {
            stream.WriteByte(TypedDictionaryStore._ulongArrayID);
            TypedDictionaryStore.writeUlongArray(stream, (ulong[])value);
        } else if (t == typeof(float)) {
            stream.WriteByte(TypedDictionaryStore._floatID);
            TypedDictionaryStore.writeFloat(stream, (float)value);
        } else if (t == typeof(float[])) {
            stream.WriteByte(TypedDictionaryStore._floatArrayID);
            TypedDictionaryStore.writeFloatArray(stream, (float[])value);
        } else if (t == typeof(double)) {
            stream.WriteByte(TypedDictionaryStore._doubleID);
            TypedDictionaryStore.writeDouble(stream, (double)value);
        } else if (t == typeof(double[])) {
            stream.WriteByte(TypedDictionaryStore._doubleArrayID);
            TypedDictionaryStore.writeDoubleArray(stream, (double[])value);
        } else if (t == typeof(decimal)) {
            stream.WriteByte(TypedDictionaryStore._decimalID);
            TypedDictionaryStore.writeDecimal(stream, (decimal)value);
        } else if (t == typeof(decimal[])) {
            stream.WriteByte(TypedDictionaryStore._decimalArrayID);
            TypedDictionaryStore.writeDecimalArray(stream, (decimal[])value);
        } else if (t == typeof(char)) {
            stream.WriteByte(TypedDictionaryStore._charID);
            TypedDictionaryStore.writeChar(stream, encoding, (char)value);
        } else if (t == typeof(char[])) {
            stream.WriteByte(TypedDictionaryStore._charArrayID);
            TypedDictionaryStore.writeCharArray(stream, encoding, (char[])value);
        } else if (t == typeof(string)) {
            stream.WriteByte(TypedDictionaryStore._stringID);
            TypedDictionaryStore.writeString(stream, encoding, (string)value);
        } else if (t == typeof(string[])) {
            stream.WriteByte(TypedDictionaryStore._stringArrayID);
            TypedDictionaryStore.writeStringArray(stream, encoding, (string[])value);
        } else {
            // Any type outside the supported set, for example a DateTime a subclass put in _data,
            // stops serialization with this exception. SerializeToBytes has then already written
            // part of the stream, but it returns nothing.
            throw new InvalidOperationException("Type cannot be written to stream!");
        }
    }
    #endregion

    #region binary readers

    /// <summary>
    /// BitConverter.ToBoolean gives true for any non-zero byte, so 0x01 and 0x7F both read as true.
    /// </summary>
    private static bool readBoolean(Stream stream) {
        byte[] bytes = new byte[1];
        stream.Read(bytes, 0, 1);
        return BitConverter.ToBoolean(bytes, 0);
    }
    /// <summary>
    /// ReadByte returns 0 to 255, and the unchecked cast maps 128 to 255 onto -128 to -1, reversing
    /// writeSbyte.
    /// </summary>
    private static sbyte readSbyte(Stream stream) {
        return (sbyte)stream.ReadByte();
    }
    /// <summary>
    /// Reads the single payload byte; ReadObject also uses this to read each value's type ID.
    /// </summary>
    private static byte readByte(Stream stream) {
        return (byte)stream.ReadByte();
    }
    /// <summary>
    /// Reads two bytes in the same machine byte order that writeShort used; the other fixed-size
    /// readers below follow the same pattern with their own sizes.
    /// </summary>
    private static short readShort(Stream stream) {
        byte[] bytes = new byte[2];
        stream.Read(bytes, 0, 2);
        return BitConverter.ToInt16(bytes, 0);
    }
    private static ushort readUshort(Stream stream) {
        byte[] bytes = new byte[2];
        stream.Read(bytes, 0, 2);
        return BitConverter.ToUInt16(bytes, 0);
    }
    private static int readInt(Stream stream) {
        byte[] bytes = new byte[4];
        stream.Read(bytes, 0, 4);
        return BitConverter.ToInt32(bytes, 0);
    }
    private static uint readUint(Stream stream) {
        byte[] bytes = new byte[4];
        stream.Read(bytes, 0, 4);
        return BitConverter.ToUInt32(bytes, 0);
    }
    private static long readLong(Stream stream) {
        byte[] bytes = new byte[8];
        stream.Read(bytes, 0, 8);
        return BitConverter.ToInt64(bytes, 0);
    }
    private static ulong readUlong(Stream stream) {
        byte[] bytes = new byte[8];
        stream.Read(bytes, 0, 8);
        return BitConverter.ToUInt64(bytes, 0);
    }
    private static float readFloat(Stream stream) {
        byte[] bytes = new byte[4];
        stream.Read(bytes, 0, 4);
        return BitConverter.ToSingle(bytes, 0);
    }
    private static double readDouble(Stream stream) {
        byte[] bytes = new byte[8];
        stream.Read(bytes, 0, 8);
        return BitConverter.ToDouble(bytes, 0);
    }
    /// <summary>
    /// Reads the 16 bytes written by writeDecimal and rebuilds the value through
    /// convertBytesToDecimal.
    /// </summary>
    private static decimal readDecimal(Stream stream) {
        byte[] bytes = new byte[16];
        stream.Read(bytes, 0, 16);
        return TypedDictionaryStore.convertBytesToDecimal(bytes);
    }
    /// <summary>
    /// Checks a length prefix before anything is allocated. With 10 bytes left in the stream, a
    /// prefix of 20 or of -1 throws InvalidDataException, so a damaged prefix such as 0x7FFFFFFF
    /// cannot cause a huge allocation.
    /// </summary>
    private static void checkLength(Stream stream, int length) {
        // stream.Length - stream.Position is the number of bytes left to read. For array counts
        // this is a bound on elements, which holds because every element takes at least one byte.
        if (length < 0 || length > stream.Length - stream.Position) {
            throw new InvalidDataException("Length prefix exceeds the available data.");
        }
    }
    /// <summary>
    /// Reads the two-byte prefix from writeChar, checks it against the remaining data, decodes
    /// those bytes and keeps the first char.
    /// </summary>
    private static char readChar(Stream stream, Encoding encoding) {
        short l = TypedDictionaryStore.readShort(stream);
        TypedDictionaryStore.checkLength(stream, l);
        byte[] bytes = new byte[l];
        stream.Read(bytes, 0, l);
        // ToCharArray(0, 1) takes the first decoded character, so the decoded bytes must give at
        // least one char.
        return encoding.GetString(bytes).ToCharArray(0,1)[0];
    }
    /// <summary>
    /// Reads the int byte count from writeString, checks it, then decodes exactly that many bytes
    /// with the encoding that the caller's utf8 flag selected.
    /// </summary>
    private static string readString(Stream stream, Encoding encoding) {
        int l = TypedDictionaryStore.readInt(stream);
        TypedDictionaryStore.checkLength(stream, l);
        byte[] bytes = new byte[l];
        stream.Read(bytes, 0, l);
        string c = encoding.GetString(bytes);
        return c;
    }

    /// <summary>
    /// Reads the count and lower-bound header from the array writers, checks the count against the
    /// remaining data, and then reads that many elements. The other array readers below follow the
    /// same steps.
    /// </summary>
    private static bool[] readBooleanArray(Stream stream) {
        int l = TypedDictionaryStore.readInt(stream);
        // Reading this field moves the stream past its four bytes, so the next read starts at the
        // first element.
        int lB = TypedDictionaryStore.readInt(stream);
        TypedDictionaryStore.checkLength(stream, l);
        bool[] value = new bool[l];
        // The result is always a zero-based array of l elements; an l of 0 gives an empty array.
        for (int i = 0; i < l; i++) {
            value[i] = TypedDictionaryStore.readBoolean(stream);
        }
        return value;
    }
    private static sbyte[] readSbyteArray(Stream stream) {
        int l = TypedDictionaryStore.readInt(stream);
        int lB = TypedDictionaryStore.readInt(stream);
        TypedDictionaryStore.checkLength(stream, l);
        sbyte[] value = new sbyte[l];
        for (int i = 0; i < l; i++) {
            value[i] = TypedDictionaryStore.readSbyte(stream);
        }
        return value;
    }
    /// <summary>
    /// Each element is one byte, so here checkLength bounds the count by exactly the bytes the loop
    /// will read.
    /// </summary>
    private static byte[] readByteArray(Stream stream) {
        int l = TypedDictionaryStore.readInt(stream);
        int lB = TypedDictionaryStore.readInt(stream);
        TypedDictionaryStore.checkLength(stream, l);
        byte[] value = new byte[l];
        for (int i = 0; i < l; i++) {
            value[i] = TypedDictionaryStore.readByte(stream);
        }
        return value;
    }
    private static short[] readShortArray(Stream stream) {
        int l = TypedDictionaryStore.readInt(stream);
        int lB = TypedDictionaryStore.readInt(stream);
        TypedDictionaryStore.checkLength(stream, l);
        short[] value = new short[l];
        for (int i = 0; i < l; i++) {
            value[i] = TypedDictionaryStore.readShort(stream);
        }
        return value;
    }
    private static ushort[] readUshortArray(Stream stream) {
        int l = TypedDictionaryStore.readInt(stream);
        int lB = TypedDictionaryStore.readInt(stream);
        TypedDictionaryStore.checkLength(stream, l);
        ushort[] value = new ushort[l];
        for (int i = 0; i < l; i++) {
            value[i] = TypedDictionaryStore.readUshort(stream);
        }
        return value;
    }
    private static int[] readIntArray(Stream stream) {
        int l = TypedDictionaryStore.readInt(stream);
        int lB = TypedDictionaryStore.readInt(stream);
        TypedDictionaryStore.checkLength(stream, l);
        int[] value = new int[l];
        for (int i = 0; i < l; i++) {
            value[i] = TypedDictionaryStore.readInt(stream);
        }
        return value;
    }
    private static uint[] readUintArray(Stream stream) {
        int l = TypedDictionaryStore.readInt(stream);
        int lB = TypedDictionaryStore.readInt(stream);
        TypedDictionaryStore.checkLength(stream, l);
        uint[] value = new uint[l];
        for (int i = 0; i < l; i++) {
            value[i] = TypedDictionaryStore.readUint(stream);
        }
        return value;
    }
    private static long[] readLongArray(Stream stream) {
        int l = TypedDictionaryStore.readInt(stream);
        int lB = TypedDictionaryStore.readInt(stream);
        TypedDictionaryStore.checkLength(stream, l);
        long[] value = new long[l];
        for (int i = 0; i < l; i++) {
            value[i] = TypedDictionaryStore.readLong(stream);
        }
        return value;
    }
    private static ulong[] readUlongArray(Stream stream) {
        int l = TypedDictionaryStore.readInt(stream);
        int lB = TypedDictionaryStore.readInt(stream);
        TypedDictionaryStore.checkLength(stream, l);
        ulong[] value = new ulong[l];
        for (int i = 0; i < l; i++) {
            value[i] = TypedDictionaryStore.readUlong(stream);
        }
        return value;
    }
    private static float[] readFloatArray(Stream stream) {
        int l = TypedDictionaryStore.readInt(stream);
        int lB = TypedDictionaryStore.readInt(stream);
        TypedDictionaryStore.checkLength(stream, l);
        float[] value = new float[l];
        for (int i = 0; i < l; i++) {
            value[i] = TypedDictionaryStore.readFloat(stream);
        }
        return value;
    }
    private static double[] readDoubleArray(Stream stream) {
        int l = TypedDictionaryStore.readInt(stream);
        int lB = TypedDictionaryStore.readInt(stream);
        TypedDictionaryStore.checkLength(stream, l);
        double[] value = new double[l];
        for (int i = 0; i < l; i++) {
            value[i] = TypedDictionaryStore.readDouble(stream);
        }
        return value;
    }
    /// <summary>
    /// Reads l decimals of 16 bytes each through readDecimal; checkLength only makes sure that l is
    /// not more than the number of bytes left.
    /// </summary>
    private static decimal[] readDecimalArray(Stream stream) {
        int l = TypedDictionaryStore.readInt(stream);
        int lB = TypedDictionaryStore.readInt(stream);
        TypedDictionaryStore.checkLength(stream, l);
        decimal[] value = new decimal[l];
        for (int i = 0; i < l; i++) {
            value[i] = TypedDictionaryStore.readDecimal(stream);
        }
        return value;
    }
    /// <summary>
    /// Each element carries its own two-byte prefix, so readChar is called once per element, in
    /// order.
    /// </summary>
    private static char[] readCharArray(Stream stream, Encoding encoding) {
        int l = TypedDictionaryStore.readInt(stream);
        int lB = TypedDictionaryStore.readInt(stream);
        TypedDictionaryStore.checkLength(stream, l);
        char[] value = new char[l];
        for (int i = 0; i < l; i++) {
            value[i] = TypedDictionaryStore.readChar(stream, encoding);
        }
        return value;
    }
    /// <summary>
    /// Each element is a length-prefixed string, and each one is checked by readString as it is
    /// read.
    /// </summary>
    private static string[] readStringArray(Stream stream, Encoding encoding) {
        int l = TypedDictionaryStore.readInt(stream);
        int lB = TypedDictionaryStore.readInt(stream);
        TypedDictionaryStore.checkLength(stream, l);
        string[] value = new string[l];
        for (int i = 0; i < l; i++) {
            value[i] = TypedDictionaryStore.readString(stream, encoding);
        }
        return value;
    }

    /// <summary>
    /// Reverses WriteObject: reads the type-ID byte and calls the reader for that ID. The result is
    /// boxed as the same type the setter stored, so the typed getters' unboxing casts still work
    /// after a round trip.
    /// </summary>
    protected static object ReadObject(Stream stream, Encoding encoding) {
        object obj = null;
        // The ID is the first byte of every value and is read before any payload; under a given
        // ID, the stream has to hold the layout that the writer for that ID produced.
        byte id = TypedDictionaryStore.readByte(stream);
        switch (id) {
            case TypedDictionaryStore._boolID:
                obj = TypedDictionaryStore.readBoolean(stream);
                break;
            case TypedDictionaryStore._boolArrayID:
                obj = TypedDictionaryStore.readBooleanArray(stream);
                break;

            case TypedDictionaryStore._sbyteID:
                obj = TypedDictionaryStore.readSbyte(stream);
                break;
            case TypedDictionaryStore._sbyteArrayID:
                obj = TypedDictionaryStore.readSbyteArray(stream);
                break;

            case TypedDictionaryStore._byteID:
                obj = TypedDictionaryStore.readByte(stream);
                break;
            case TypedDictionaryStore._byteArrayID:
                obj = TypedDictionaryStore.readByteArray(stream);
                break;

            case TypedDictionaryStore._shortID:
                obj = TypedDictionaryStore.readShort(stream);
                break;
            case TypedDictionaryStore._shortArrayID:
                obj = TypedDictionaryStore.readShortArray(stream);
                break;

            case TypedDictionaryStore._ushortID:
                obj = TypedDictionaryStore.readUshort(stream);
                break;
            case TypedDictionaryStore._ushortArrayID:
                obj = TypedDictionaryStore.readUshortArray(stream);
                break;

            case TypedDictionaryStore._intID:
                obj = TypedDictionaryStore.readInt(stream);
                break;
            case TypedDictionaryStore._intArrayID:
                obj = TypedDictionaryStore.readIntArray(stream);
                break;

            case TypedDictionaryStore._uintID:
                obj = TypedDictionaryStore.readUint(stream);
                break;
            case TypedDictionaryStore._uintArrayID:
                obj = TypedDictionaryStore.readUintArray(stream);
                break;

            case TypedDictionaryStore._longID:
                obj = TypedDictionaryStore.readLong(stream);
                break;
            case TypedDictionaryStore._longArrayID:
                obj = TypedDictionaryStore.readLongArray(stream);
                break;

            case TypedDictionaryStore._ulongID:
                obj = TypedDictionaryStore.readUlong(stream);
                break;
            case TypedDictionaryStore._ulongArrayID:
                obj = TypedDictionaryStore.readUlongArray(stream);
                break;

            case TypedDictionaryStore._floatID:
                obj = TypedDictionaryStore.readFloat(stream);
                break;
            case TypedDictionaryStore._floatArrayID:
                obj = TypedDictionaryStore.readFloatArray(stream);
                break;

            case TypedDictionaryStore._doubleID:
                obj = TypedDictionaryStore.readDouble(stream);
                break;
            case TypedDictionaryStore._doubleArrayID:
                obj = TypedDictionaryStore.readDoubleArray(stream);
                break;

            case TypedDictionaryStore._decimalID:
                obj = TypedDictionaryStore.readDecimal(stream);
                break;
            case TypedDictionaryStore._decimalArrayID:
                obj = TypedDictionaryStore.readDecimalArray(stream);
                break;

            case TypedDictionaryStore._charID:
                obj = TypedDictionaryStore.readChar(stream, encoding);
                break;
            case TypedDictionaryStore._charArrayID:
                obj = TypedDictionaryStore.readCharArray(stream, encoding);
                break;

            case TypedDictionaryStore._stringID:
                obj = TypedDictionaryStore.readString(stream, encoding);
                break;
            case TypedDictionaryStore._stringArrayID:
                obj = TypedDictionaryStore.readStringArray(stream, encoding);
                break;
        }
        // Returns the boxed scalar or the array reference just read, ready to go into _data.
        return obj;
    }
    #endregion

    /// <summary>
    /// Produces: entry count as int, then for each entry the key as a length-prefixed string and
    /// the value as ID plus payload. {"a": true} gives 01 00 00 00, 01 00 00 00, 61, 00, 01, which
    /// is 11 bytes on a little-endian machine.
    /// </summary>
    public byte[] SerializeToBytes(bool utf8) {
        // ASCII unless utf8 is true. The choice is not written into the output, so the reader must
        // be given the same flag; under ASCII, a non-ASCII character in a key or string does not
        // round-trip.
        Encoding encoding = new System.Text.ASCIIEncoding();
        if (utf8) {
            encoding = new System.Text.UTF8Encoding();
        }
        System.IO.MemoryStream stream = new System.IO.MemoryStream();
        // The count comes first, so the reader knows how many key/value pairs follow without any
        // end marker.
        writeInt(stream, this._data.Count);
        // Entries are written in the dictionary's enumeration order; each key is followed straight
        // away by its value, and the reader depends on that pairing.
        foreach (KeyValuePair<string, object> entry in this._data) {
            TypedDictionaryStore.writeString(stream, encoding, entry.Key);
            TypedDictionaryStore.WriteObject(stream, encoding, entry.Value);
        }
        // ToArray copies only the bytes written, from the start of the stream.
        return stream.ToArray();
    }
    /// <summary>
    /// Deserializes the whole array by treating it as a single segment that starts at 0.
    /// </summary>
    public void DeserializeFromBytes(byte[] bytes, bool utf8) {
        this.DeserializeFromSegment(bytes, 0, bytes.Length, utf8);
    }
    /// <summary>
    /// Replaces the store's contents with the entries encoded in bytes[startIndex, startIndex +
    /// length), using the layout from SerializeToBytes and the same utf8 choice.
    /// </summary>
    public void DeserializeFromSegment(byte[] bytes, int startIndex, int length, bool utf8) {
        Encoding encoding = new System.Text.ASCIIEncoding();
        if (utf8) {
            encoding = new System.Text.UTF8Encoding();
        }
        // A MemoryStream over the segment counts Position from startIndex and reports Length as
        // length, so checkLength's remaining-byte bound stays inside the segment.
        MemoryStream stream = new MemoryStream(bytes, startIndex, length);
        // The entry count is read before the store is cleared; a negative count makes the loop run
        // zero times and leaves the store empty.
        int l = readInt(stream);
        // Existing entries are cleared and decoded entries are added one at a time, so an
        // exception partway leaves the store holding only the entries decoded before it.
        this._data.Clear();
        for (int i = 0; i < l; i++) {
            string o = TypedDictionaryStore.readString(stream, encoding);
            object d = TypedDictionaryStore.ReadObject(stream, encoding);
            // Add throws ArgumentException if the same key appears twice in the data, where the
            // setters would overwrite.
            this._data.Add(o, d);
        }
    }
}
