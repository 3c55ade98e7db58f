/*
 * Wraps each given item in a SideViewSourceOverlay drawn with a black brush and exposes those
 * overlays as its children. The list is filled once in the constructor, and no member of this
 * class changes it afterwards.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace LineArrayPlugin
{
    internal sealed class WrappedItemLayer : OverlayBase
    {
        private readonly IList<ChildItem> items = new List<ChildItem>();

        public WrappedItemLayer(
            IEnumerable<AudienceEditor> ppnk)
        {
            // The item sequence is enumerated only once, here.
            foreach (var overlay in
                ppnk.Select(item => new SideViewSourceOverlay(item,
                    new ColorBrush(Color.Black))))
            {
                items.Add(overlay);
            }
        }

        public override ICollection<ChildItem> Items
        {
            get
            {
                return items;
            }
        }
    }
}
