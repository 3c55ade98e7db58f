/*
 * A mutable pair of a 2D point, named Color, and an amount. The setters store values unchanged,
 * with no validation or change notification.
 */
using S4.Utils.UnmanagedTypes;

namespace LineArrayPlugin
{
    internal class SamplePoint : IAmountColor
    {
        private double amount;

        private Point2D color;

        public SamplePoint(Point2D color, double amount)
        {
            Color = color;
            Amount = amount;
        }

        public double Amount
        {
            get
            {
                return amount;
            }
            set
            {
                amount = value;
            }
        }

        /// <summary>
        /// SoundSourceViewModel reads this point's X and Y as ground-plane coordinates.
        /// </summary>
        public Point2D Color
        {
            get
            {
                return color;
            }
            set
            {
                color = value;
            }
        }
    }
}
