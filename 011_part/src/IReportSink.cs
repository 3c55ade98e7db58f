/// <summary>
/// Receiver that accepts IReport objects through a single Report call.
/// </summary>
public interface IReportSink
{
    void Report(IReport report);
}
