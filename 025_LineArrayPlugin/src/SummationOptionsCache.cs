/*
 * Plain holder for a fixed flag and an offset, with no logic.
 */
namespace LineArrayPlugin
{
    internal class SummationOptionsCache : IMovable
    {
        public bool IsFixed { get; set; }

        public double Offset { get; set; }
    }
}
