/*
 * Fills a store with one value of each primitive type plus a bool array and a string, serializes
 * it to bytes, loads those bytes into a new store, and reads the bool array back along with a key
 * that was never set.
 */
using System;

internal class SerializationTest
{
	internal static void RoundTripPrimitives()
	{
		TypedDictionaryStore store = new TypedDictionaryStore();
		store.SetBool("Bool", true);
		store.SetBoolArray("BoolArray", new bool[] { true, false, true, false });
		// Most integer values are the type's MinValue or MaxValue, so the round trip covers full
		// ranges.
		store.SetByte("TestUByte", byte.MaxValue);
		store.SetSByte("TestSByte", sbyte.MinValue);
		store.SetUShort("TestUInt16", ushort.MaxValue);
		store.SetShort("TestSInt16", short.MinValue);
		store.SetUInt("TestUInt32", uint.MaxValue);
		store.SetInt("TestSInt32", 1);
		store.SetInt("TestSInt32", int.MinValue);
		store.SetULong("TestUInt64", ulong.MaxValue);
		store.SetLong("TestSInt64", long.MinValue);
		store.SetFloat("TestFloat", 0.34f);
		store.SetDouble("TestDouble", 0.123456789);
		store.SetDecimal("TestDecimal", 0.123456789012345m);
		store.SetChar("TestChar", 'z');
		store.SetString("String", "Test");

		byte[] data = store.SerializeToBytes(true);

		TypedDictionaryStore loaded = new TypedDictionaryStore();
		loaded.DeserializeFromBytes(data, true);

		bool[] boolArray = loaded.GetBoolArray("BoolArray", new bool[2]);
		// No value was ever stored under "BoolArray 2", so this call is given a two-element
		// fallback array.
		bool[] missingArray = loaded.GetBoolArray("BoolArray 2", new bool[2]);
	}
}
