namespace LineArrayPlugin
{
    /// <summary>
    /// How the project's output level of a source at a mapping point is weighted: Function gives
    /// it (the main window installs it); without one a point has no level (NaN).
    /// </summary>
    internal class OutputSettings
    {
        public WeightFunction Function { get; set; }

        public double Evaluate(IDeviceInfo device, IWorkspaceItem item)
        {
            return Function == null ? double.NaN : Function(device, item);
        }
    }
}
