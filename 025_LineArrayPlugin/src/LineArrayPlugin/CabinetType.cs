using System.Collections.Generic;

namespace LineArrayPlugin
{
    /// <summary>
    /// The frame type loaded into an array's geometry slot (ArrayGeometry.LoadedCabinet): its
    /// name (osoi), whether its elements can be splayed (IsDynamic), whether the frame
    /// hangs above its first element (osoj, so reports list the elements from the first down),
    /// the point the first element hangs from (osol) and the named element positions on it
    /// (ElementNames), both in the engine's frame, and its outline (Contour).
    /// </summary>
    internal class CabinetType
    {
        public CabinetType(string osoi, bool isDynamic, bool osoj, Location2 osol, IList<ElementName> elementNames, Mesh contour)
        {
            this.osoi = osoi;
            IsDynamic = isDynamic;
            this.osoj = osoj;
            this.osol = osol;
            ElementNames = elementNames;
            Contour = contour;
        }

        public string osoi { get; }

        public bool IsDynamic { get; }

        public bool osoj { get; }

        public Location2 osol { get; }

        public IList<ElementName> ElementNames { get; }

        public Mesh Contour { get; }
    }
}
