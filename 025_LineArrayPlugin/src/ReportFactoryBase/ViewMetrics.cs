namespace ReportFactoryBase
{
    /// <summary>
    /// The resolution a view is drawn at: the screen's (CurrentDpi) and the one its sizes are
    /// given for (DefaultDpi), so a size in pixels scales by CurrentDpi / DefaultDpi.
    /// </summary>
    internal interface ViewMetrics
    {
        float CurrentDpi { get; }

        float DefaultDpi { get; }
    }

    /// <summary>The screen's resolution (020's DpiHelper) against the usual 96 dpi.</summary>
    internal class DefaultViewMetrics : ViewMetrics
    {
        public float CurrentDpi => DpiHelper.DpiScale;

        public float DefaultDpi => 96f;
    }
}
