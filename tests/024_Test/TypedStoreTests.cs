/*
 * Round-trips TypedDictionaryStore through its byte form: RoundTrip serialises with the chosen
 * encoding flag, loads the bytes into a new store and returns it as DataStoreBase, so reads go
 * through the base getters. The first test writes every supported scalar and array type at its
 * extreme values and reads each one back. The second shows that the non-UTF-8 form loses
 * characters outside ASCII, that a missing key returns the caller's default, and that an entry is
 * read only as the type it was written with.
 */
using System;
using BRASATRA.Base.MemoryStream;
using Xunit;

public class TypedStoreRoundTripTests
{
    /// <summary>
    /// The same utf8 flag must be passed to both serialisation and deserialisation.
    /// </summary>
    private static DataStoreBase RoundTrip(TypedDictionaryStore store, bool utf8)
    {
        var loaded = new TypedDictionaryStore();
        loaded.DeserializeFromBytes(store.SerializeToBytes(utf8), utf8);
        return loaded;
    }

    [Fact]
    public void EveryTypeSurvivesTheByteForm()
    {
        var store = new TypedDictionaryStore();
        // Writes go through the IDataStore interface, while reads go through DataStoreBase.
        BRASATRA.Base.MemoryStream.IDataStore writer = store;
        writer.SetBool("b", true);
        writer.SetBoolArray("ba", new[] { true, false, true });
        writer.SetByte("u8", byte.MaxValue);
        writer.SetByteArray("u8a", new byte[] { 0xFB, 0, 0xFD });
        writer.SetSByte("s8", sbyte.MinValue);
        writer.SetSByteArray("s8a", new sbyte[] { -1, 127 });
        writer.SetShort("s16", short.MinValue);
        writer.SetShortArray("s16a", new short[] { -32000, 5 });
        writer.SetUShort("u16", ushort.MaxValue);
        writer.SetUShortArray("u16a", new ushort[] { 64000, 1 });
        // Writing s32 twice keeps only the second value, int.MinValue.
        writer.SetInt("s32", 1);
        writer.SetInt("s32", int.MinValue);
        writer.SetIntArray("s32a", new[] { -1, int.MaxValue });
        writer.SetUInt("u32", uint.MaxValue);
        writer.SetUIntArray("u32a", new uint[] { 7, uint.MaxValue });
        writer.SetLong("s64", long.MinValue);
        writer.SetLongArray("s64a", new[] { long.MaxValue, -2L });
        writer.SetULong("u64", ulong.MaxValue);
        writer.SetULongArray("u64a", new ulong[] { 0, ulong.MaxValue });
        writer.SetFloat("f", 0.34f);
        // NaN survives and compares equal, because float.Equals treats NaN as equal to itself and
        // the array comparison uses it.
        writer.SetFloatArray("fa", new[] { 1.1f, float.NaN });
        writer.SetDouble("d", 0.123456789);
        writer.SetDoubleArray("da", new[] { Math.PI, double.NegativeInfinity });
        writer.SetDecimal("m", 0.123456789012345m);
        // Decimal equality ignores scale, so −2.00m would also match −2m; this checks the value,
        // not the trailing zeros.
        writer.SetDecimalArray("ma", new[] { 1.234567890123456789m, -2.00m });
        writer.SetChar("c", 'ü');
        writer.SetCharArray("ca", new[] { 'a', 'Z', 'é' });
        writer.SetString("s", "Grüße");
        // The empty string in the middle must stay an empty entry.
        writer.SetStringArray("sa", new[] { "a1", "", "ß" });

        var r = RoundTrip(store, true);
        Assert.True(r.GetBool("b", false));
        Assert.Equal(new[] { true, false, true }, r.GetBoolArray("ba", null));
        Assert.Equal(byte.MaxValue, r.GetByte("u8", 0));
        Assert.Equal(new byte[] { 0xFB, 0, 0xFD }, r.GetByteArray("u8a", null));
        Assert.Equal(sbyte.MinValue, r.GetSByte("s8", 0));
        Assert.Equal(new sbyte[] { -1, 127 }, r.GetSByteArray("s8a", null));
        Assert.Equal(short.MinValue, r.GetShort("s16", 0));
        Assert.Equal(new short[] { -32000, 5 }, r.GetShortArray("s16a", null));
        Assert.Equal(ushort.MaxValue, r.GetUShort("u16", 0));
        Assert.Equal(new ushort[] { 64000, 1 }, r.GetUShortArray("u16a", null));
        Assert.Equal(int.MinValue, r.GetInt("s32", 0));
        Assert.Equal(new[] { -1, int.MaxValue }, r.GetIntArray("s32a", null));
        Assert.Equal(uint.MaxValue, r.GetUInt("u32", 0));
        Assert.Equal(new uint[] { 7, uint.MaxValue }, r.GetUIntArray("u32a", null));
        Assert.Equal(long.MinValue, r.GetLong("s64", 0));
        Assert.Equal(new[] { long.MaxValue, -2L }, r.GetLongArray("s64a", null));
        Assert.Equal(ulong.MaxValue, r.GetULong("u64", 0));
        Assert.Equal(new ulong[] { 0, ulong.MaxValue }, r.GetULongArray("u64a", null));
        Assert.Equal(0.34f, r.GetFloat("f", 0));
        Assert.Equal(new[] { 1.1f, float.NaN }, r.GetFloatArray("fa", null));
        Assert.Equal(0.123456789, r.GetDouble("d", 0));
        Assert.Equal(new[] { Math.PI, double.NegativeInfinity }, r.GetDoubleArray("da", null));
        Assert.Equal(0.123456789012345m, r.GetDecimal("m", 0));
        Assert.Equal(new[] { 1.234567890123456789m, -2.00m }, r.GetDecimalArray("ma", null));
        Assert.Equal('ü', r.GetChar("c", ' '));
        Assert.Equal(new[] { 'a', 'Z', 'é' }, r.GetCharArray("ca", null));
        Assert.Equal("Grüße", r.GetString("s", null));
        Assert.Equal(new[] { "a1", "", "ß" }, r.GetStringArray("sa", null));
    }

    [Fact]
    public void AsciiReplacesWideCharactersAndMissingKeysGiveDefaults()
    {
        var store = new TypedDictionaryStore();
        store.SetString("s", "Grüße");
        store.SetInt("n", 3);
        var r = RoundTrip(store, false);
        // Each of ü and ß turns into a single ?, so the string keeps its five characters.
        Assert.Equal("Gr??e", r.GetString("s", null));
        var fallback = new[] { 1, 2 };
        // A missing key returns the very array passed as fallback, not a copy.
        Assert.Same(fallback, r.GetIntArray("missing", fallback));
        // n was written as an int, so reading it as a long throws instead of widening.
        Assert.Throws<InvalidCastException>(() => r.GetLong("n", 0));
    }
}
