namespace LineArrayPlugin
{
    /// <summary>
    /// The key of one acoustic input of a sound source (a box of a group), named by its label;
    /// keys are compared by reference.
    /// </summary>
    internal class SurfaceMaterial
    {
        public SurfaceMaterial(string label)
        {
            Label = label;
        }

        public string Label { get; }

        public override string ToString()
        {
            return Label;
        }
    }
}
