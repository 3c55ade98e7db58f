using System.Collections.Generic;

namespace LineArrayPlugin
{
    /// <summary>
    /// The frame type loaded into an array's geometry slot (ArrayGeometry.LoadedCabinet, also
    /// vvoi): whether its elements can be splayed (IsDynamic), whether the frame hangs above its
    /// first element (osoj, so reports list the elements from the first down), the named element
    /// positions on it (ElementNames, also osok; engine frame) and its outline (Contour).
    /// </summary>
    internal class CabinetType
    {
        public CabinetType(bool isDynamic, bool osoj, IList<ElementName> elementNames, Mesh contour)
        {
            IsDynamic = isDynamic;
            this.osoj = osoj;
            ElementNames = elementNames;
            Contour = contour;
        }

        public bool IsDynamic { get; }

        public bool osoj { get; }

        public IList<ElementName> ElementNames { get; }

        public IList<ElementName> osok => ElementNames;

        public Mesh Contour { get; }
    }
}
