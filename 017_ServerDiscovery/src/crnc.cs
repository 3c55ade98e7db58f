using System.Collections.Generic;
using BRASATRA.VirtualDSP.ServerDiscovery;

/// <summary>
/// The name 025 calls <see cref="DriverDiscovery"/> by: crnc(path, log).ljxx are the drivers.
/// </summary>
public class crnc : DriverDiscovery
{
    public crnc(string discoveryPath, System.Action<string> logCallback = null)
        : base(discoveryPath, logCallback)
    {
    }

    public IEnumerable<DriverApplication> ljxx => Drivers;
}
