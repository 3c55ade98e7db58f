/*
 * Links a placed item's receiver to a diagram element, or unlinks it, by writing that receiver's
 * hogo. Both receivers and elements are found by comparing gyap keys.
 */
using System.Collections.Generic;
using System.Linq;

namespace LineArrayPlugin
{
    internal class ItemAssigner : IDataReader
    {
        private readonly IDocumentContext context;

        public ItemAssigner(IDocumentContext context)
        {
            this.context = context;
        }

        public void ClearAssignment(IPlacedItem item)
        {
            ((IEnumerable<ReceiverModel>)context.StrokeSet.qlit).First(r => item.Key.gyap == r.Content.gyap).hogo = null;
        }

        public void AssignItem(IPlacedItem item, IEditableItem target)
        {
            // First throws when no receiver in qlit shares the item's key, so the item must
            // already have one.
            ReceiverModel receiver = ((IEnumerable<ReceiverModel>)context.StrokeSet.qlit).First(r => item.Key.gyap == r.Content.gyap);
            // Searches the layout elements of every zone in node order, and the first child whose
            // key matches the target is taken; First throws if there is none.
            IElement2 element = (from zone in (IEnumerable<AudienceZoneBase>)context.Diagram.Nodes
                                 from child in zone.Layout.Elements
                                 where child.Content.gyap == target.Key.gyap
                                 select child).First();
            receiver.hogo = element;
        }
    }
}
