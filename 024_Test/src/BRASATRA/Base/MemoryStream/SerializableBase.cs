using System;

namespace BRASATRA.Base.MemoryStream
{
    /// <summary>
    /// The base of the items that are kept in a typed store.
    /// </summary>
    [Serializable]
    public abstract class SerializableBase
    {
    }
}
