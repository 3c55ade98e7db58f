using System.Collections.Generic;

/// <summary>
/// One save pass: remembers where each object was written, so that an object reached a second
/// time is saved as a reference to the first copy.
/// </summary>
public class SaveContext
{
    private readonly Dictionary<ObjectIdentity, StoreKey> _saved = new Dictionary<ObjectIdentity, StoreKey>();

    /// <summary>
    /// Records that the object with this id is written under <paramref name="key"/>. Returns false
    /// and the first key when it was written before.
    /// </summary>
    public bool TryAdd(ObjectIdentity id, StoreKey key, out StoreKey firstKey)
    {
        if (id != null && _saved.TryGetValue(id, out firstKey))
        {
            return false;
        }
        if (id != null)
        {
            _saved.Add(id, key);
        }
        firstKey = key;
        return true;
    }
}
