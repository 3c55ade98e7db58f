/*
 * Holds four double values as an immutable value type; IDocumentModel.Rect and IGeometry.Bounds
 * use it.
 */
namespace BRASATRA.Drawing.TwoD.GuiInterfaces
{
    public struct DoubleQuad
    {
        private readonly double first_;
        private readonly double second_;
        private readonly double third_;
        private readonly double fourth_;
        /// <summary>
        /// The fields are readonly and set only here, so a value never changes after construction,
        /// and default(DoubleQuad) has all four values zero.
        /// </summary>
        public DoubleQuad(double first, double second, double third, double fourth)
        {
            this.first_ = first;
            this.second_ = second;
            this.third_ = third;
            this.fourth_ = fourth;
        }
        public double First { get { return first_; } }
        public double Second { get { return second_; } }
        public double Third { get { return third_; } }
        public double Fourth { get { return fourth_; } }
    }
}
