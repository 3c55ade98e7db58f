namespace ReportFactoryBase
{
    /// <summary>
    /// The resolution pictures are drawn for: the screen's (CurrentDpi) against the one sizes are
    /// given for (DefaultDpi).
    /// </summary>
    internal abstract class ViewMetrics
    {
        public abstract float CurrentDpi { get; }

        public abstract float DefaultDpi { get; }
    }

    /// <summary>The screen's resolution (020's DpiHelper) against 96 dpi.</summary>
    internal class DefaultViewMetrics : ViewMetrics
    {
        public override float CurrentDpi => DpiHelper.DpiScale;

        public override float DefaultDpi => 96f;
    }
}
