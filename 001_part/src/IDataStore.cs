/*
 * Declares a keyed value store. Each Read overload takes a key and a default of the same type it
 * returns. Write and Append save values under a key. Exists, Remove and Clear each take a single
 * key.
 */
using System.Drawing;

using EASE.SB.Base;
using qhnh = SettingsStore;

public interface IDataStore
{
    voqy Project { get; }
    voqr Settings { get; }
    voqv Options { get; }

    void Reset();

    double Read(string key, double defaultValue);

    float Read(string key, float defaultValue);

    string Read(string key, string defaultValue);

    int Read(string key, int defaultValue);

    long Read(string key, long defaultValue);

    bool Read(string key, bool defaultValue);

    byte[] Read(string key, byte[] defaultValue);

    Bitmap Read(string key, Bitmap defaultValue);

    bool Exists(string key);

    /// <summary>
    /// Store takes a whole CompressedBytes value and Retrieve returns one; this is the type
    /// StateGetter returns and StateSetter accepts.
    /// </summary>
    void Store(CompressedBytes data);

    void Remove(string key);

    void Clear(string key);

    CompressedBytes Retrieve(bool flag);

    void Load(string key);

    void LoadWith(string key, qhnh.upqf option, bool flag);

    string Describe(bool flag = false);

    void Write(string key, double value);

    void Write(string key, string value);

    void Write(string key, float value);

    void Write(string key, int value);

    void Write(string key, long value);

    void Write(string key, bool value);

    void Write(string key, byte[] value);

    void Append(string key, byte[] value);

    void Append(string key, string value);

    /// <summary>
    /// Each Encode overload returns the same type it receives, either a byte array or a string.
    /// </summary>
    byte[] Encode(string key, byte[] value);

    string Encode(string key, string value);

    yevb Metadata { get; }
}
