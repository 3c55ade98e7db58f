/*
 * Exported factory that creates a new SamplePoint from the given point and amount on every call.
 */
using System.ComponentModel.Composition;
using S4.Utils.UnmanagedTypes;

namespace LineArrayPlugin
{
    [Export]
    internal class SamplePointFactory : IAmountFactory
    {
        public IAmountColor Create(Point2D color, double amount)
        {
            return new SamplePoint(color, amount);
        }
    }
}
