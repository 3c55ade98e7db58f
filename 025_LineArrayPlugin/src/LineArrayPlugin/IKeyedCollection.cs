using System.Collections.Generic;

namespace LineArrayPlugin
{
    /// <summary>
    /// A sound source as the mapping calculation sees it: its acoustic inputs (Keys) and, for one
    /// of them, the sound it gives at a set of positions (Insert).
    /// </summary>
    internal interface IKeyedCollection : IPayloadHolder
    {
        IEnumerable<SurfaceMaterial> Keys { get; }

        PathCandidate Insert(SurfaceMaterial key, IEnumerable<IPosition> positions, Spectrum spectrum, IPathRef atmosphere);

        event System.Action Ready;
    }
}
