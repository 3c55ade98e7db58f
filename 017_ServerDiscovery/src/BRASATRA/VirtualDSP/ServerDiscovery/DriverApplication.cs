/*
 * Holds one discovered driver's display name, host name, port, description and vendor name, and is
 * marked serializable.
 */
using System;

namespace BRASATRA.VirtualDSP.ServerDiscovery
{
    [Serializable]
    public class DriverApplication
    {
        public string DisplayName { get; set; }
        public int Port { get; set; }
        public string HostName { get; set; }
        public string Description { get; set; }
        public string VendorName { get; set; }
    }
}
