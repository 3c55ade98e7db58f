/*
 * Creates a new FilterInfoReport section for the given source level and visibility state on each
 * call.
 */
namespace LineArrayPlugin
{
    public class ReportBuilderFactory : ITableProvider
    {
        public ReportSection CreateReport(SourceLevel sourceLevel, IVisibilityState visibility)
        {
            return new FilterInfoReport(sourceLevel, visibility);
        }
    }
}
