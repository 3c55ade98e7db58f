namespace LineArrayPlugin
{
    /// <summary>
    /// State of the mapping levels derived from one set of mapping levels data.
    /// </summary>
    internal class MappingLevelsState : ILayoutInfo
    {
        public MappingLevelsState(MappingLevelsData data)
        {
            Layout = data;
            // Start and End are two separate histograms built from the same points; only End can
            // be replaced later.
            Start = new EnergyHistogram(data.Points);
            End = new EnergyHistogram(data.Points);
        }

        public EnergyHistogram Start { get; private set; }

        public EnergyHistogram End { get; set; }

        public Alignment4 Anchor { get; set; }

        public MappingLevelsData Layout { get; private set; }
    }
}
