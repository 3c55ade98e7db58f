/*
 * Turns the store's entries into a byte array and back. The layout is the four ASCII magic bytes,
 * one flag byte (1 for compressed, 0 for not), then a body that is deflated when the flag is set.
 * The body holds an Int32 entry count, then for each entry the key as a BinaryWriter string, a
 * kind byte indexing Kinds, and the value. Serialize and Deserialize must agree on this order and
 * on the Kinds table.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

/// <summary>
/// A property store that turns into bytes and back: each entry is its key, a type tag and the
/// value, optionally deflate-compressed. Holds the values a theme writes (numbers, flags, strings,
/// byte arrays and arrays of those).
/// </summary>
public class ArchiveStore : PropertyStore
{
    private static readonly byte[] Magic = Encoding.ASCII.GetBytes("PSA1");
    /// <summary>
    /// A value's kind is its index in this table, matched on its exact runtime type, and index 0
    /// marks null. The tags are stored, so reordering the table changes what archived bytes mean. A
    /// short or a List&lt;int&gt; has no index and is refused.
    /// </summary>
    private static readonly Type[] Kinds =
    {
        null, typeof(bool), typeof(byte), typeof(int), typeof(long), typeof(float), typeof(double), typeof(string),
        typeof(bool[]), typeof(byte[]), typeof(int[]), typeof(long[]), typeof(float[]), typeof(double[]), typeof(string[]),
    };

    public byte[] Serialize(bool compress)
    {
        MemoryStream body = new MemoryStream();
        // leaveOpen keeps body open after the writer's disposal has flushed it.
        using (BinaryWriter writer = new BinaryWriter(body, Encoding.UTF8, true))
        {
            writer.Write(Entries.Count);
            foreach (KeyValuePair<string, object> entry in Entries)
            {
                writer.Write(entry.Key);
                WriteValue(writer, entry.Key, entry.Value);
            }
        }
        byte[] data = body.ToArray();
        MemoryStream result = new MemoryStream();
        result.Write(Magic, 0, Magic.Length);
        result.WriteByte(compress ? (byte)1 : (byte)0);
        if (compress)
        {
            // ToArray below runs only after this using block, because disposing the DeflateStream
            // writes its final block. leaveOpen keeps result usable after that.
            using (DeflateStream deflate = new DeflateStream(result, CompressionMode.Compress, true))
            {
                deflate.Write(data, 0, data.Length);
            }
        }
        else
        {
            result.Write(data, 0, data.Length);
        }
        return result.ToArray();
    }

    /// <summary>
    /// Replaces the entries with those of an archive that Serialize wrote.
    /// </summary>
    public void Deserialize(byte[] data, bool compressed)
    {
        // The magic and the flag byte must both be present. An empty store written uncompressed is
        // 9 bytes: 4 magic, 1 flag and 4 count.
        if (data.Length < Magic.Length + 1 || Encoding.ASCII.GetString(data, 0, Magic.Length) != "PSA1")
        {
            throw new InvalidDataException("Not a property archive.");
        }
        // Any flag other than 1 counts as uncompressed, and the caller's flag must agree with it.
        if ((data[Magic.Length] == 1) != compressed)
        {
            throw new InvalidDataException(compressed ? "The archive is not compressed." : "The archive is compressed.");
        }
        Stream body = new MemoryStream(data, Magic.Length + 1, data.Length - Magic.Length - 1);
        if (compressed)
        {
            body = new DeflateStream(body, CompressionMode.Decompress);
        }
        // Entries are cleared first, so an exception while reading leaves only the entries read
        // before it.
        Entries.Clear();
        using (BinaryReader reader = new BinaryReader(body, Encoding.UTF8))
        {
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                string key = reader.ReadString();
                // A repeated key keeps its last value.
                Entries[key] = ReadValue(reader);
            }
        }
    }

    private static void WriteValue(BinaryWriter writer, string key, object value)
    {
        int kind = value == null ? 0 : Array.IndexOf(Kinds, value.GetType());
        if (kind < 0)
        {
            throw new NotSupportedException("The value of '" + key + "' (" + value.GetType() + ") cannot be archived.");
        }
        writer.Write((byte)kind);
        // An array is written as its length, then for each item a presence flag and, if the flag
        // is set, the item. A null value gets only its kind byte.
        Array array = value as Array;
        if (array == null)
        {
            if (value != null)
            {
                WriteItem(writer, value);
            }
            return;
        }
        writer.Write(array.Length);
        foreach (object item in array)
        {
            writer.Write(item != null);
            if (item != null)
            {
                WriteItem(writer, item);
            }
        }
    }

    private static void WriteItem(BinaryWriter writer, object item)
    {
        // Only types from Kinds reach this point, so anything that is not one of the six value
        // types is a string.
        if (item is bool) writer.Write((bool)item);
        else if (item is byte) writer.Write((byte)item);
        else if (item is int) writer.Write((int)item);
        else if (item is long) writer.Write((long)item);
        else if (item is float) writer.Write((float)item);
        else if (item is double) writer.Write((double)item);
        else writer.Write((string)item);
    }

    private static object ReadValue(BinaryReader reader)
    {
        int kind = reader.ReadByte();
        if (kind == 0)
        {
            return null;
        }
        if (kind >= Kinds.Length)
        {
            throw new InvalidDataException("Unknown value kind " + kind + ".");
        }
        Type type = Kinds[kind];
        if (!type.IsArray)
        {
            return ReadItem(reader, type);
        }
        // Items whose presence flag is false keep the element default, which is null for strings.
        Array array = Array.CreateInstance(type.GetElementType(), reader.ReadInt32());
        for (int i = 0; i < array.Length; i++)
        {
            if (reader.ReadBoolean())
            {
                array.SetValue(ReadItem(reader, type.GetElementType()), i);
            }
        }
        return array;
    }

    private static object ReadItem(BinaryReader reader, Type type)
    {
        if (type == typeof(bool)) return reader.ReadBoolean();
        if (type == typeof(byte)) return reader.ReadByte();
        if (type == typeof(int)) return reader.ReadInt32();
        if (type == typeof(long)) return reader.ReadInt64();
        if (type == typeof(float)) return reader.ReadSingle();
        if (type == typeof(double)) return reader.ReadDouble();
        return reader.ReadString();
    }
}
