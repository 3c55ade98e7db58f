namespace S4.Plugin.LineArrayMechanics
{
    /// <summary>
    /// A splay angle between two line-array elements as the plugin SDK hands it on: the label the
    /// rigging names it by and its value in degrees.
    /// </summary>
    public class Angle
    {
        public Angle(string label, double value)
        {
            Label = label;
            Value = value;
        }

        public string Label { get; }

        public double Value { get; }
    }
}
