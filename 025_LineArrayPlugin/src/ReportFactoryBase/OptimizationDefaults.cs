using LineArrayPlugin;

namespace ReportFactoryBase
{
    /// <summary>The settings a new optimization run starts from.</summary>
    internal static class OptimizationDefaults
    {
        /// <summary>A new default set each time, so a run's changes stay its own.</summary>
        public static OptimizerSettings Settings => new OptimizerSettings();
    }

    /// <summary>The limits an optimization starts with.</summary>
    internal static class OptimizationLimits
    {
        /// <summary>The height range (LimitRange's defaults, neither limit enabled), new each time.</summary>
        public static LimitRange Range => new LimitRange();
    }
}
