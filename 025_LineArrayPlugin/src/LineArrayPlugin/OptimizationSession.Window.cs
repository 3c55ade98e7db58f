namespace LineArrayPlugin
{
    /// <summary>The window side of an optimization session (the fields its other part uses).</summary>
    internal partial class OptimizationSession
    {
        /// <summary>Opens the optimizer windows (standard for FIR runs, vendor for late-stage items).</summary>
        private readonly IAuditLogger windowHost;

        /// <summary>What the window of this run is opened with.</summary>
        private readonly WindowSpec windowSpec;

        /// <summary>The window while it is open.</summary>
        private IOptimizerWindow window;
    }
}
