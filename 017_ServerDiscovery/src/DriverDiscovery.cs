using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BRASATRA.VirtualDSP.ServerDiscovery;

/// <summary>
/// Note that this discovery caches all Driver instances -> do not discover on demand (e.g. on click), but use this for real time driver table update
/// </summary>
public sealed class DriverDiscovery : DiscoveryBase
{
    /// <summary>
    /// Keyed by file name without directory, so each announcement file maps to at most one driver.
    /// </summary>
    private readonly IDictionary<string, DriverApplication> _appDict = new Dictionary<string, DriverApplication>();
    private readonly object _syncRoot = new object();
    private const string _driverDiscoveryExtension = "driver";
    private readonly string _directoryPath;
    private readonly Action<string> _logCallback;

    public DriverDiscovery(string discoveryPath, Action<string> logCallback = null)
    {
        // A no-op logger lets the rest of the class call _logCallback without null checks.
        _logCallback = logCallback ?? (_ => { });
        try
        {
            // Only the directory part of discoveryPath is watched. A path with no directory part,
            // such as a root, yields null and is reported as inaccessible.
            _directoryPath = Path.GetDirectoryName(discoveryPath);
            if (_directoryPath == null)
                throw new ArgumentException();
        }
        catch (ArgumentException)
        {
            throw new InvalidOperationException($"Can not access directory {_directoryPath}. Does it exist?");
        }

        string console;
        if (!CheckDiscoveryDirectoryAccess(_directoryPath, out console))
            throw new InvalidOperationException($"Could not access discovery directory '{_directoryPath}'.{Environment.NewLine}{console}");


        // The watcher starts before the initial scan so files created during the scan are not
        // missed. A file seen by both goes through OnCreate, which hands known names to OnChange.
        var fileSystemWatcher = new FileSystemWatcher(_directoryPath);
        fileSystemWatcher.Changed += (s, e) => { lock (_syncRoot) OnChange(s, e); };
        fileSystemWatcher.Deleted += (s, e) => { lock (_syncRoot) OnDelete(s, e); };
        fileSystemWatcher.Created += (s, e) => { lock (_syncRoot) OnCreate(s, e); };
        fileSystemWatcher.EnableRaisingEvents = true;

        // Perform a directory scan
        foreach (var file in Directory.GetFiles(_directoryPath))
            lock (_syncRoot) OnCreate(this, new FileSystemEventArgs(WatcherChangeTypes.Created, _directoryPath, Path.GetFileName(file)));
    }

    /// <summary>
    /// A copy of the cache, taken under the lock, so a watcher event cannot change it while it
    /// is read.
    /// </summary>
    public IEnumerable<DriverApplication> Drivers { get { lock (_syncRoot) return _appDict.Values.ToList(); } }

    /// <summary>
    /// The drivers under the name 025 reads them by (it calls this class crnc).
    /// </summary>
    public IEnumerable<DriverApplication> ljxx => Drivers;

    /// <summary>
    /// Names with other extensions are ignored. A name already cached is treated as an update. An
    /// unparsable file is skipped without touching the cache or raising DriversChanged.
    /// </summary>
    private void OnCreate(object sender, FileSystemEventArgs e)
    {
        if (!HasDriverExt(e.Name))
            return;
        if (_appDict.ContainsKey(e.Name))
        {
            OnChange(sender, e);
            return;
        }
        DriverApplication newApp;
        if (!TryGetDriverInstance(GetFile(e.FullPath).ToArray(), out newApp))
            return;
        _appDict.Add(e.Name, newApp);
        OnChanged();
    }

    /// <summary>
    /// Returns a DriverApplication instance for the given file, null in case the file does not contain
    /// the correct format.
    /// </summary>
    private bool TryGetDriverInstance(IList<string> fileLines, out DriverApplication discoveryApp)
    {
        discoveryApp = null;
        if (fileLines.Count < 3)
        {
            _logCallback("Invalid driver id file: missing lines");
            return false;
        }
        var appName = fileLines[0];
        // Only the first two colon-separated parts are used, e.g. "dsp-host:5000" gives host
        // "dsp-host" and port 5000.
        var addressPort = fileLines[1].Split(':');
        if (addressPort.Length < 2)
        {
            _logCallback($"Invalid driver id file - invalid adress ('{fileLines[1]}')");
            return false;
        }
        var hostName = addressPort[0];
        int port;
        if (!int.TryParse(addressPort[1], out port))
        {
            _logCallback($"Invalid driver id file - invalid port ('{addressPort[1]}')");
            return false;
        }
        var vendor = fileLines.Count > 2 ? fileLines[2] : string.Empty;
        var description = fileLines.Count > 3 ? fileLines[3] : string.Empty;
        discoveryApp = new DriverApplication
        {
            DisplayName = appName,
            HostName = hostName,
            Port = port,
            Description = description,
            VendorName = vendor
        };
        return true;
    }

    /// <summary>
    /// Compares the text after the last dot, case-sensitively: "a.driver" matches, "a.Driver" does
    /// not.
    /// </summary>
    private static bool HasDriverExt(string ext) => ext.Split('.').Last() == _driverDiscoveryExtension;

    /// <summary>
    /// Deleting a file that never parsed raises no event.
    /// </summary>
    private void OnDelete(object sender, FileSystemEventArgs e)
    {
        if (!_appDict.ContainsKey(e.Name)) return;
        _appDict.Remove(e.Name);
        OnChanged();
    }

    /// <summary>
    /// A change to a file not yet cached, e.g. one that was unparsable before, is retried as a
    /// create. The two handlers only call each other when the cache state differs, so they cannot
    /// loop.
    /// </summary>
    private void OnChange(object sender, FileSystemEventArgs e)
    {
        if (!_appDict.ContainsKey(e.Name))
        {
            OnCreate(sender, e);
            return;
        }
        DriverApplication app;
        // If the new content is invalid, the previous entry stays in the cache.
        if (!TryGetDriverInstance(GetFile(e.FullPath).ToArray(), out app))
            return;
        _appDict[e.Name] = app;
        OnChanged();
    }

    /// <summary>
    /// Reading files may cause race conditions, thus this method queries x times, if the file can not be read
    /// </summary>
    private IEnumerable<string> GetFile(string fullPath, int trys = 10)
    {
        // Retries on IOException, which occurs while the writer still holds the file. After trys
        // attempts (10 by default) it logs and returns no lines, which TryGetDriverInstance
        // rejects. Other exceptions propagate.
        string[] file = null;
        while (file == null)
        {
            trys--;
            try
            {
                file = File.ReadAllLines(fullPath).ToArray();
            }
            catch (IOException e)
            {
                Console.WriteLine(e);
            }
            if (trys == 0)
            {
                _logCallback($"Can not access file '{fullPath}'");
                file = new string[0];
            }
        }
        return file;
    }

    private void OnChanged()
    {
        // Runs on the constructor's thread during the initial scan and on FileSystemWatcher
        // threads afterwards.
        DriversChanged?.Invoke(Drivers);
    }

    /// <summary>
    /// Signals if any driver has been added, updated or deleted.
    /// </summary>
    public event Action<IEnumerable<DriverApplication>> DriversChanged;

    /// <summary>
    /// Returns true if the directory exist and is accessible.
    /// </summary>
    private static bool CheckDiscoveryDirectoryAccess(string path, out string console)
    {
        console = string.Empty;

        try
        {
            // Used only as a probe: it throws if the directory is missing or cannot be read.
            // (Directory.GetAccessControl, the probe once used here, is not supported on Mono.)
            Directory.GetFileSystemEntries(path);
            return true;
        }
        catch (UnauthorizedAccessException e)
        {
            console = $"It looks like you do not have access to the discovery folder.{Environment.NewLine}The system message was: '{e.Message}'";
            return false;
        }
        catch (DirectoryNotFoundException e)
        {
            console = $"{e.Message} does not exist.";
            return false;
        }
        catch (Exception e)
        {
            console = e.Message;
            return false;
        }
    }
}
