/// <summary>
/// The (major, minor) layout version a 009 type registers and reports.
/// </summary>
public class VersionInfo : SchemaVersion
{
    public VersionInfo(int major, int minor) : base(major, minor)
    {
    }
}
