using System.Collections.Generic;

namespace LineArrayPlugin
{
    internal partial class PatchFactory
    {
        /// <summary>The source's boxes (cabinets): its elements, in order.</summary>
        public CabinetList Cabinets => new CabinetList(Elements);

        /// <summary>The aiming from the three turning angles the engine is handed (radians).</summary>
        public FilterPatch wolx(lasu angles)
        {
            return CreateOrientationPatch(new OrientationAngles(angles[0], angles[1], angles[2]));
        }
    }

    /// <summary>The cabinets of a source's definition: their count and the cabinets in order.</summary>
    internal class CabinetList
    {
        public CabinetList(IList<ArrayElement> items)
        {
            Items = items;
        }

        public int Count => Items.Count;

        public IList<ArrayElement> Items { get; }
    }
}
