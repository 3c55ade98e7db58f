using System;
using System.Globalization;
using System.Linq;

/// <summary>
/// 024: stores KEY=VALUE pairs (024 KEY=VALUE ...) as an int, a double, a bool, an int array
/// (values split by commas) or a string, writes the store to bytes, reads it back into a new store
/// and prints each value as read.
/// </summary>
public static class StoreExample
{
    public static int Run(string[] args)
    {
        if (args.Length == 0 || args.Any(a => !a.Contains("=")))
        {
            Console.Error.WriteLine("usage: 024 KEY=VALUE ...");
            return 2;
        }
        var store = new TypedDictionaryStore();
        var pairs = args.Select(a => a.Split(new[] { '=' }, 2)).ToArray();
        foreach (var pair in pairs)
        {
            if (int.TryParse(pair[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out var i)) store.SetInt(pair[0], i);
            else if (double.TryParse(pair[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var d)) store.SetDouble(pair[0], d);
            else if (bool.TryParse(pair[1], out var b)) store.SetBool(pair[0], b);
            else if (pair[1].Contains(",") && pair[1].Split(',').All(p => int.TryParse(p, out _))) store.SetIntArray(pair[0], pair[1].Split(',').Select(int.Parse).ToArray());
            else store.SetString(pair[0], pair[1]);
        }
        // A repeated key holds only its last value.
        var keys = pairs.Select(p => p[0]).Distinct().ToArray();
        var bytes = store.SerializeToBytes(true);
        Console.WriteLine("{0} values in {1} bytes", keys.Length, bytes.Length);
        var read = new TypedDictionaryStore();
        read.DeserializeFromBytes(bytes, true);
        foreach (var key in keys)
            Console.WriteLine("{0} = {1}", key, Describe(read, key));
        return 0;
    }

    private static string Describe(TypedDictionaryStore store, string key)
    {
        // Each getter reads only the type the value was stored as.
        try { return "int " + store.GetInt(key, 0); } catch (InvalidCastException) { }
        try { return "double " + store.GetDouble(key, 0).ToString("R", CultureInfo.InvariantCulture); } catch (InvalidCastException) { }
        try { return "bool " + store.GetBool(key, false); } catch (InvalidCastException) { }
        try { return "int[] " + string.Join(",", store.GetIntArray(key, null)); } catch (InvalidCastException) { }
        return "string " + store.GetString(key, null);
    }
}
