using System.Collections.Generic;

/// <summary>
/// One load pass: the objects created so far by the id they were saved with, so that references
/// to one saved object all come back as the same instance.
/// </summary>
public class LoadContext
{
    private readonly Dictionary<long, IPersistableObject> _loaded = new Dictionary<long, IPersistableObject>();

    public void Add(long savedId, IPersistableObject value)
    {
        _loaded[savedId] = value;
    }

    public bool TryGet(long savedId, out IPersistableObject value)
    {
        return _loaded.TryGetValue(savedId, out value);
    }
}
