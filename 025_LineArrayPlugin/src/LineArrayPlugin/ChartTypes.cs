namespace LineArrayPlugin
{
    /// <summary>Handles a mouse event on a chart (a click on a bar, a move over the plot).</summary>
    public delegate void ChartPaintHandler(object sender, ChartMouseArgs e);

    /// <summary>
    /// One category point of a chart axis: its position, its label, and flags telling how its
    /// label and tick are drawn (ChartColor: Default, Tick, Label, Major).
    /// </summary>
    public class ChartPoint
    {
        public ChartPoint(double value, string label, ChartColor flags)
        {
            Value = value;
            Label = label;
            LabelFlags = flags;
            TickFlags = flags;
        }

        public double Value { get; }

        public string Label { get; }

        public ChartColor LabelFlags { get; set; }

        public ChartColor TickFlags { get; set; }
    }
}
