/*
 * Integer counterpart of DoubleQuad, used for IDocumentModel.GridRect. Its four readonly fields
 * are set only by the constructor, so a value cannot change after construction and
 * default(IntQuad) is all zeros.
 */
namespace BRASATRA.Drawing.TwoD.GuiInterfaces
{
    public struct IntQuad
    {
        private readonly int first_;
        private readonly int second_;
        private readonly int third_;
        private readonly int fourth_;
        public IntQuad(int first, int second, int third, int fourth)
        {
            this.first_ = first;
            this.second_ = second;
            this.third_ = third;
            this.fourth_ = fourth;
        }
        public int First { get { return first_; } }
        public int Second { get { return second_; } }
        public int Third { get { return third_; } }
        public int Fourth { get { return fourth_; } }
    }
}
