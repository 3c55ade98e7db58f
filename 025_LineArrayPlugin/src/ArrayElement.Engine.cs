namespace LineArrayPlugin {
    /// <summary>
    /// The element as the data engine describes it: its reference point (where its shape's anchor
    /// stands, Start) and the boxes stacked on it.
    /// </summary>
    internal partial class ArrayElement {
        private readonly ElementStack stack = new ElementStack();

        /// <summary>The element's reference point (Start), as an engine-frame point.</summary>
        public Location2 ReferencePoint => Start.qkau();

        /// <summary>The boxes stacked on the element (none unless the definition stacks some).</summary>
        public ElementStack Stack => stack;
    }
}
