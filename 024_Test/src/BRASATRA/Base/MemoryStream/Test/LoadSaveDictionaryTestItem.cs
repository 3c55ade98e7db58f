/*
 * Round-trips a test object through a typed key-value store, with one scalar and one array field
 * for each of 14 value types. RunRoundTrip fills an item with InitializeValues and writes each
 * field through WriteItem under a dotted key. It then serializes the store to bytes and loads
 * those bytes back into the same store. A second item reads the same keys through ReadItem, and
 * IsEqualTo compares it field by field against the original, throwing when any value differs.
 * Afterwards the method reads a prefix that was never written and writes an item that holds only
 * its initial values.
 */
using System;

namespace BRASATRA.Base.MemoryStream.Test
{
  /// <summary>
  /// Holds 28 fields, a scalar and an array for each type from bool to String. WriteItem, ReadItem
  /// and IsEqualTo each handle every one of them, so a new field has to be added to all three or
  /// the round trip will not cover it.
  /// </summary>
  [Serializable]
  class LoadSaveDictionaryTestItem : SerializableBase, ISerializableItem
  {
    /// <summary>
    /// Every array starts at zero length rather than null. This lets IsEqualTo read Length on a
    /// freshly constructed item, and lets WriteItem on such an item pass empty arrays, as happens
    /// under the "Empty" prefix.
    /// </summary>
    private bool BMyBool = false;
    private bool[] BaMyBoolArray = new bool[0];
    private byte LMyUByte = 0;
    private byte[] LaMyUByteArray = new byte[0];
    private sbyte LMySByte = 0;
    private sbyte[] LaMySByteArray = new sbyte[0];
    private Int16 LMySInt16 = 0;
    private Int16[] LaMySInt16Array = new Int16[0];
    private UInt16 LMyUInt16 = 0;
    private UInt16[] LaMyUInt16Array = new UInt16[0];
    private Int32 LMySInt32 = 0;
    private Int32[] LaMySInt32Array = new Int32[0];
    private UInt32 LMyUInt32 = 0;
    private UInt32[] LaMyUInt32Array = new UInt32[0];
    private Int64 LMySInt64 = 0;
    private Int64[] LaMySInt64Array = new Int64[0];
    private UInt64 LMyUInt64 = 0;
    private UInt64[] LaMyUInt64Array = new UInt64[0];
    private Single FMyFlt32 = 0.0F;
    private Single[] FaMyFlt32Array = new Single[0];
    /// <summary>
    /// The float literal 0.0F widens to exactly 0.0 as a Double.
    /// </summary>
    private Double DMyFlt64 = 0.0F;
    private Double[] DaMyFlt64Array = new Double[0];
    decimal DMyFix128 = 0;
    decimal[] DaMyFix128Array = new decimal[0];
    private Char SMyChar = '0';
    private Char[] SaMyCharArray = new Char[0];
    private String SMyString = "";
    private String[] SaMyStringArray = new String[0];

    /// <summary>
    /// Gives every field a value different from its declaration initializer, except LMyUByte, which
    /// stays 0. This gives the round trip non-default data to compare.
    /// </summary>
    internal void InitializeValues()
    {
      BMyBool = true;
      BaMyBoolArray = new bool[] { true, true, true };
      LMyUByte = 0;
      LaMyUByteArray = new byte[] { 0xFB, 0xFC, 0xFD };
      LMySByte = 1;
      LaMySByteArray = new sbyte[] { -1, -2, -3 };
      LMySInt16 = 2;
      // -32000..-32002 lie within Int16's range of -32768..32767, and 64000..64002 lie within
      // UInt16's range of 0..65535, so these literals need no casts. The wider integer arrays
      // reuse the same numbers.
      LaMySInt16Array = new Int16[] { -32000, -32001, -32002 };
      LMyUInt16 = 3;
      LaMyUInt16Array = new UInt16[] { 64000, 64001, 64002 };
      LMySInt32 = 4;
      LaMySInt32Array = new Int32[] { -32000, -32001, -32002 };
      LMyUInt32 = 5;
      LaMyUInt32Array = new UInt32[] { 64000, 64001, 64002 };
      LMySInt64 = 6;
      LaMySInt64Array = new Int64[] { -32000, -32001, -32002 };
      LMyUInt64 = 7;
      LaMyUInt64Array = new UInt64[] { 64000, 64001, 64002 };
      FMyFlt32 = 1.1f;
      FaMyFlt32Array = new Single[] { 1.0F, 2.0F, 3.0F };
      DMyFlt64 = 2.2;
      // The float literals 1.0F, 2.0F and 3.0F are exactly representable, so widening them to
      // Double gives exactly 1, 2 and 3.
      DaMyFlt64Array = new Double[] { 1.0F, 2.0F, 3.0F };
      DMyFix128 = 3.3M;
      // 1.234567890123456789M has 19 significant digits, within decimal's 28-29 digit precision,
      // so it is held exactly. The store has to keep all of those digits for IsEqualTo to pass.
      DaMyFix128Array = new decimal[] { 1.234567890123456789M, 2.0M, 3.0M };
      SMyChar = 'z';
      SaMyCharArray = new Char[] { 'a', 'z', 'A', 'Z' };
      SMyString = "zz";
      SaMyStringArray = new String[] { "a1", "b2", "c3", "d4" };
    }

    #region ISerializableItem を実装

    /// <summary>
    /// Writes each field under BasePath plus a dot plus the field name; for example, BasePath
    /// "TestItem" gives "TestItem.BMyBool". ReadItem has to build the same key strings to find
    /// these values again. The method always returns true with an empty Err.
    /// </summary>
    public bool WriteItem(string BasePath, IDataStore Destination, out string Err)
    {
      Destination.SetBool(BasePath + ".BMyBool", this.BMyBool);
      Destination.SetBoolArray(BasePath + ".BaMyBoolArray", this.BaMyBoolArray);
      Destination.SetByte(BasePath + ".LMyUByte", this.LMyUByte);
      Destination.SetByteArray(BasePath + ".LaMyUByteArray", this.LaMyUByteArray);
      Destination.SetSByte(BasePath + ".LMySByte", this.LMySByte);
      Destination.SetSByteArray(BasePath + ".LaMySByteArray", this.LaMySByteArray);
      Destination.SetUShort(BasePath + ".LMyUInt16", this.LMyUInt16);
      Destination.SetUShortArray(BasePath + ".LaMyUInt16Array", this.LaMyUInt16Array);
      Destination.SetShort(BasePath + ".LMySInt16", this.LMySInt16);
      Destination.SetShortArray(BasePath + ".LaMySInt16Array", this.LaMySInt16Array);
      Destination.SetUInt(BasePath + ".LMyUInt32", this.LMyUInt32);
      Destination.SetUIntArray(BasePath + ".LaMyUInt32Array", this.LaMyUInt32Array);
      Destination.SetInt(BasePath + ".LMySInt32", this.LMySInt32);
      Destination.SetIntArray(BasePath + ".LaMySInt32Array", this.LaMySInt32Array);
      Destination.SetULong(BasePath + ".LMyUInt64", this.LMyUInt64);
      Destination.SetULongArray(BasePath + ".LaMyUInt64Array", this.LaMyUInt64Array);
      Destination.SetLong(BasePath + ".LMySInt64", this.LMySInt64);
      Destination.SetLongArray(BasePath + ".LaMySInt64Array", this.LaMySInt64Array);
      Destination.SetFloat(BasePath + ".FMyFlt32", this.FMyFlt32);
      Destination.SetFloatArray(BasePath + ".FaMyFlt32Array", this.FaMyFlt32Array);
      Destination.SetDouble(BasePath + ".DMyFlt64", this.DMyFlt64);
      Destination.SetDoubleArray(BasePath + ".DaMyFlt64Array", this.DaMyFlt64Array);
      Destination.SetDecimal(BasePath + ".DMyFix128", this.DMyFix128);
      Destination.SetDecimalArray(BasePath + ".DaMyFix128Array", this.DaMyFix128Array);
      Destination.SetChar(BasePath + ".SMyChar",this.SMyChar);
      Destination.SetCharArray(BasePath + ".SaMyCharArray", this.SaMyCharArray);
      Destination.SetString(BasePath + ".SMyString",this.SMyString);
      Destination.SetStringArray(BasePath + ".SaMyStringArray", this.SaMyStringArray);

      Err = "";
      return true;
    }

    /// <summary>
    /// Reads every field back using WriteItem's key scheme and assigns each result straight to its
    /// field. Most second arguments differ from what InitializeValues sets: 255 against 0 for
    /// LMyUByte, and two-element arrays against three- or four-element ones. BMyBool's true and
    /// FMyFlt32's 1.1f are the two that match. If one of the differing arguments ended up in a
    /// field, the IsEqualTo check in RunRoundTrip would fail. The method always returns true with
    /// an empty Err.
    /// </summary>
    public bool ReadItem(string BasePath, DataStoreBase Source, out string Err)
    {
      this.BMyBool                   = Source.GetBool(BasePath + ".BMyBool", true);
      this.BaMyBoolArray             = Source.GetBoolArray(BasePath + ".BaMyBoolArray", new bool[2] {true,true});
      this.LMyUByte                  = Source.GetByte(BasePath + ".LMyUByte", (byte)255);
      this.LaMyUByteArray            = Source.GetByteArray(BasePath + ".LaMyUByteArray", new byte[2]{255,255});
      this.LMySByte                  = Source.GetSByte(BasePath + ".LMySByte", (sbyte)-127);
      this.LaMySByteArray            = Source.GetSByteArray(BasePath + ".LaMySByteArray", new sbyte[2]{-127,-127});
      this.LMyUInt16                 = Source.GetUShort(BasePath + ".LMyUInt16", (UInt16)255);
      this.LaMyUInt16Array           = Source.GetUShortArray(BasePath + ".LaMyUInt16Array", new UInt16[2]{255,255});
      this.LMySInt16                 = Source.GetShort(BasePath + ".LMySInt16", (Int16)(-127));
      this.LaMySInt16Array           = Source.GetShortArray(BasePath + ".LaMySInt16Array", new Int16[2]{-127,-127});
      this.LMyUInt32                 = Source.GetUInt(BasePath + ".LMyUInt32", (UInt32)255);
      this.LaMyUInt32Array           = Source.GetUIntArray(BasePath + ".LaMyUInt32Array", new UInt32[2]{255,255});
      this.LMySInt32                 = Source.GetInt(BasePath + ".LMySInt32", (Int32)(-127));
      this.LaMySInt32Array           = Source.GetIntArray(BasePath + ".LaMySInt32Array", new Int32[2]{-127,-127});
      this.LMyUInt64                 = Source.GetULong(BasePath + ".LMyUInt64", (UInt64)255);
      this.LaMyUInt64Array           = Source.GetULongArray(BasePath + ".LaMyUInt64Array", new UInt64[2]{255,255});
      this.LMySInt64                 = Source.GetLong(BasePath + ".LMySInt64", (Int64)(-127));
      this.LaMySInt64Array           = Source.GetLongArray(BasePath + ".LaMySInt64Array", new Int64[2]{-127,-127});
      this.FMyFlt32                  = Source.GetFloat(BasePath + ".FMyFlt32", 1.1f);
      this.FaMyFlt32Array            = Source.GetFloatArray(BasePath + ".FaMyFlt32Array", new Single[2] { 1.1f, 2.2f });
      this.DMyFlt64                  = Source.GetDouble(BasePath + ".DMyFlt64", 1.23d);
      this.DaMyFlt64Array            = Source.GetDoubleArray(BasePath + ".DaMyFlt64Array", new Double[2]{1.234567d,2.345678d});
      this.DMyFix128                 = Source.GetDecimal(BasePath + ".DMyFix128", 1.23456789012345M);
      this.DaMyFix128Array           = Source.GetDecimalArray(BasePath + ".DaMyFix128Array", new decimal[2]{1.23456789012345M,11.23456789012345M});
      this.SMyChar                   = Source.GetChar(BasePath + ".SMyChar", 'w');
      this.SaMyCharArray             = Source.GetCharArray(BasePath + ".SaMyCharArray", new Char[2]{'x','y'});
      this.SMyString                 = Source.GetString(BasePath + ".SMyString", "uvw");
      this.SaMyStringArray           = Source.GetStringArray(BasePath + ".SaMyStringArray", new String[2] { "xyz", "abc" });

      Err = "";
      return true;
    }

    #endregion ISerializableItem を実装


    /// <summary>
    /// Returns false at the first mismatch and true only if all 28 fields agree. For each array
    /// pair it checks Length first, so the element loop, which runs to this item's length, never
    /// indexes past the end of Source's array. Numbers are compared with exact equality and no
    /// tolerance, so float and double values have to come back from the store unchanged.
    /// </summary>
    internal bool IsEqualTo(LoadSaveDictionaryTestItem Source)
    {
      if (this.BMyBool != Source.BMyBool) return false;
      if (this.BaMyBoolArray.Length != Source.BaMyBoolArray.Length) return false;
      for (int i = 0; i < BaMyBoolArray.Length; i++)
      {
        if (this.BaMyBoolArray[i] != Source.BaMyBoolArray[i]) return false;
      }
      if (this.LMyUByte != Source.LMyUByte) return false;
      if (this.LaMyUByteArray.Length != Source.LaMyUByteArray.Length) return false;
      for (int i = 0; i < LaMyUByteArray.Length; i++)
      {
        if (this.LaMyUByteArray[i] != Source.LaMyUByteArray[i]) return false;
      }
      if (this.LMySByte != Source.LMySByte) return false;
      if (this.LaMySByteArray.Length != Source.LaMySByteArray.Length) return false;
      for (int i = 0; i < LaMySByteArray.Length; i++)
      {
        if (this.LaMySByteArray[i] != Source.LaMySByteArray[i]) return false;
      }
      if (this.LMyUInt16 != Source.LMyUInt16) return false;
      if (this.LaMyUInt16Array.Length != Source.LaMyUInt16Array.Length) return false;
      for (int i = 0; i < LaMyUInt16Array.Length; i++)
      {
        if (this.LaMyUInt16Array[i] != Source.LaMyUInt16Array[i]) return false;
      }
      if (this.LMySInt16 != Source.LMySInt16) return false;
      if (this.LaMySInt16Array.Length != Source.LaMySInt16Array.Length) return false;
      for (int i = 0; i < LaMySInt16Array.Length; i++)
      {
        if (this.LaMySInt16Array[i] != Source.LaMySInt16Array[i]) return false;
      }
      if (this.LMyUInt32 != Source.LMyUInt32) return false;
      if (this.LaMyUInt32Array.Length != Source.LaMyUInt32Array.Length) return false;
      for (int i = 0; i < LaMyUInt32Array.Length; i++)
      {
        if (this.LaMyUInt32Array[i] != Source.LaMyUInt32Array[i]) return false;
      }
      if (this.LMySInt32 != Source.LMySInt32) return false;
      if (this.LaMySInt32Array.Length != Source.LaMySInt32Array.Length) return false;
      for (int i = 0; i < LaMySInt32Array.Length; i++)
      {
        if (this.LaMySInt32Array[i] != Source.LaMySInt32Array[i]) return false;
      }
      if (this.LMyUInt64 != Source.LMyUInt64) return false;
      if (this.LaMyUInt64Array.Length != Source.LaMyUInt64Array.Length) return false;
      for (int i = 0; i < LaMyUInt64Array.Length; i++)
      {
        if (this.LaMyUInt64Array[i] != Source.LaMyUInt64Array[i]) return false;
      }
      if (this.LMySInt64 != Source.LMySInt64) return false;
      if (this.LaMySInt64Array.Length != Source.LaMySInt64Array.Length) return false;
      for (int i = 0; i < LaMySInt64Array.Length; i++)
      {
        if (this.LaMySInt64Array[i] != Source.LaMySInt64Array[i]) return false;
      }
      // A Single such as 1.1f only passes here if the store returns the same float it was given.
      if (this.FMyFlt32 != Source.FMyFlt32) return false;
      if (this.FaMyFlt32Array.Length != Source.FaMyFlt32Array.Length) return false;
      for (int i = 0; i < FaMyFlt32Array.Length; i++)
      {
        if (this.FaMyFlt32Array[i] != Source.FaMyFlt32Array[i]) return false;
      }
      if (this.DMyFlt64 != Source.DMyFlt64) return false;
      if (this.DaMyFlt64Array.Length != Source.DaMyFlt64Array.Length) return false;
      for (int i = 0; i < DaMyFlt64Array.Length; i++)
      {
        if (this.DaMyFlt64Array[i] != Source.DaMyFlt64Array[i]) return false;
      }
      if (this.DMyFix128 != Source.DMyFix128) return false;
      if (this.DaMyFix128Array.Length != Source.DaMyFix128Array.Length) return false;
      for (int i = 0; i < DaMyFix128Array.Length; i++)
      {
        if (this.DaMyFix128Array[i] != Source.DaMyFix128Array[i]) return false;
      }
      if (this.SMyChar != Source.SMyChar) return false;
      if (this.SaMyCharArray.Length != Source.SaMyCharArray.Length) return false;
      for (int i = 0; i < SaMyCharArray.Length; i++)
      {
        if (this.SaMyCharArray[i] != Source.SaMyCharArray[i]) return false;
      }
      // String's != compares contents rather than references, so strings rebuilt by the store
      // still compare equal to the originals.
      if (this.SMyString != Source.SMyString) return false;
      if (this.SaMyStringArray.Length != Source.SaMyStringArray.Length) return false;
      for (int i = 0; i < SaMyStringArray.Length; i++)
      {
        if (this.SaMyStringArray[i] != Source.SaMyStringArray[i]) return false;
      }
      return true;
    }


    /// <summary>
    /// Runs the whole sequence: fill, write, serialize, deserialize, read, compare, then the
    /// missing-prefix read and the empty write. A failed comparison throws; otherwise the method
    /// returns without a result.
    /// </summary>
    internal static void RunRoundTrip()
    {
      LoadSaveDictionaryTestItem TestItem = new LoadSaveDictionaryTestItem();
      TestItem.InitializeValues();


      // The same TypedDictionaryStore instance is passed to WriteItem as an IDataStore and to
      // ReadItem as a DataStoreBase, so it has to fit both parameter types.
      TypedDictionaryStore TestDictionary = new TypedDictionaryStore();
      string Err = "";
      // The Err text and the bool result are discarded here and in the later WriteItem and
      // ReadItem calls.
      TestItem.WriteItem("TestItem", TestDictionary, out Err);
      // Serializes the store and loads the bytes back into the same instance with the same flag,
      // so ReadItem below reads whatever DeserializeFromBytes leaves in the store.
      byte[] TestDictionaryByte = TestDictionary.SerializeToBytes(true);
      TestDictionary.DeserializeFromBytes(TestDictionaryByte, true);

      LoadSaveDictionaryTestItem LoadTestItem = new LoadSaveDictionaryTestItem();
      // Uses the same "TestItem" prefix as the write above, so the keys match one for one.
      LoadTestItem.ReadItem("TestItem", TestDictionary, out Err);
      // The loaded item is the receiver and the original is passed as Source. Because the check
      // stops at the first mismatch, the exception does not say which field differed.
      if (!LoadTestItem.IsEqualTo(TestItem))
      {
        throw new InvalidOperationException("Values read back differ from the values written.");
      }

      // Reads under "TestItem2", a prefix this method never writes. The resulting item is not
      // compared or checked.
      LoadSaveDictionaryTestItem NoTestItem = new LoadSaveDictionaryTestItem();
      NoTestItem.ReadItem("TestItem2", TestDictionary, out Err);


      // This item keeps its declaration initializers: zeros, '0', an empty string and zero-length
      // arrays. It is written under "Empty" after the comparison, and nothing in this method reads
      // those keys back.
      LoadSaveDictionaryTestItem EmptyItem = new LoadSaveDictionaryTestItem();
      EmptyItem.WriteItem("Empty", TestDictionary, out Err);


    }


    /// <summary>
    /// Its body is empty, so a call has no effect.
    /// </summary>
    internal static void DoNothing()
    {
    }
  }
}
