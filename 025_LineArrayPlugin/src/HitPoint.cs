/*
 * Holds a hit item with the distance recorded for it; both properties are set only once, by the
 * constructor.
 */
namespace LineArrayPlugin
{
    internal class HitPoint
    {
        public HitPoint(IEditableItem item, double distance)
        {
            Item = item;
            Distance = distance;
        }

        public IEditableItem Item { get; private set; }

        public double Distance { get; private set; }
    }
}
