/*
 * Checks that DriverDiscovery builds one driver entry from each file ending in .driver in a
 * folder, whose lines give the display name, host:port, vendor and description in that order. Each
 * test gets a fresh temporary folder that Dispose deletes with its contents. Malformed files are
 * reported through the log callback, and a missing folder makes the constructor throw.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

public class ServerDiscoveryDriverTests : IDisposable
{
    /// <summary>
    /// A new GUID per instance, and xUnit creates one instance per test, so tests never share
    /// files.
    /// </summary>
    private readonly string folder = Path.Combine(Path.GetTempPath(), "drivers-" + Guid.NewGuid().ToString("N"));

    public ServerDiscoveryDriverTests()
    {
        Directory.CreateDirectory(folder);
    }

    public void Dispose()
    {
        Directory.Delete(folder, true);
    }

    [Fact]
    public void DriversAreDiscoveredFromTheFolder()
    {
        File.WriteAllLines(Path.Combine(folder, "fir.driver"), new[] { "FIR driver", "dsp-host:5000", "Acme", "Writes FIRs" });
        // The .txt file is not a driver file and must be ignored even though its lines look valid.
        File.WriteAllLines(Path.Combine(folder, "notes.txt"), new[] { "Other", "host:1", "Acme" });

        // 025 passes the drivers folder as a path ending in a separator.
        var drivers = new DriverDiscovery(folder + Path.DirectorySeparatorChar, null).ljxx.ToList();

        var driver = Assert.Single(drivers);
        Assert.Equal("FIR driver", driver.DisplayName);
        Assert.Equal("dsp-host", driver.HostName);
        Assert.Equal(5000, driver.Port);
        Assert.Equal("Acme", driver.VendorName);
        Assert.Equal("Writes FIRs", driver.Description);
    }

    [Fact]
    public void UnreadableFilesAreSkippedAndLogged()
    {
        // Two lines are too few, and a host without a port and a non-numeric port are each logged
        // once; upper.Driver has valid content yet yields neither a driver nor a log entry, so
        // only the lower-case extension is picked up.
        File.WriteAllLines(Path.Combine(folder, "short.driver"), new[] { "Name", "host:1" });
        File.WriteAllLines(Path.Combine(folder, "noport.driver"), new[] { "Name", "host", "Acme" });
        File.WriteAllLines(Path.Combine(folder, "badport.driver"), new[] { "Name", "host:x", "Acme" });
        File.WriteAllLines(Path.Combine(folder, "upper.Driver"), new[] { "Name", "host:1", "Acme" });
        var log = new List<string>();

        // The path names a file that does not exist inside the folder; the folder around it is
        // still scanned.
        var discovery = new DriverDiscovery(Path.Combine(folder, "any"), log.Add);

        Assert.Empty(discovery.Drivers);
        Assert.Equal(3, log.Count);
    }

    [Fact]
    public void AMissingFolderIsRefused()
    {
        // The parent folder of the given path does not exist, so the one-argument constructor
        // throws.
        Assert.Throws<InvalidOperationException>(() => new DriverDiscovery(Path.Combine(folder, "missing", "x")));
    }
}
