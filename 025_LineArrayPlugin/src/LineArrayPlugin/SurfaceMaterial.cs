namespace LineArrayPlugin
{
    /// <summary>
    /// The key of one acoustic input of a sound source (a box of a group), named by its label;
    /// keys are compared by reference. Id is the frame that a channel's results carry.
    /// </summary>
    public class SurfaceMaterial
    {
        public SurfaceMaterial(string label)
        {
            Label = label;
            Id = FrameInfo.Create();
        }

        public string Label { get; }

        public FrameInfo Id { get; }

        public override string ToString()
        {
            return Label;
        }
    }
}
