namespace LineArrayPlugin
{
    using System;
    using System.IO;
    using System.Security;
    using Microsoft.Win32;

    /// <summary>
    /// Where the local database service is: the directory and file name of its program and the
    /// folder of its data.
    /// </summary>
    public class mfyn
    {
        public mfyn(string directory, string executableName, string dataPath)
        {
            Directory = directory;
            ExecutableName = executableName;
            DataPath = dataPath;
        }

        public string Directory { get; private set; }

        public string ExecutableName { get; private set; }

        public string DataPath { get; private set; }

        /// <summary>
        /// The service program's path (its name alone when no directory is known).
        /// </summary>
        public string ExecutablePath => string.IsNullOrEmpty(Directory) ? ExecutableName : Path.Combine(Directory, ExecutableName ?? string.Empty);
    }

    /// <summary>
    /// Makes the database service for a configuration.
    /// </summary>
    public abstract class ServerFactory
    {
        public abstract DatabaseService hwcb(mfyn config);
    }

    /// <summary>
    /// Reads a value of the registry; an empty result when the key or value is missing or can't
    /// be read.
    /// </summary>
    public abstract class RegistryReader
    {
        public abstract Result<string> ndoy(string keyPath, string valueName);
    }

    /// <summary>
    /// Makes the database service's configuration.
    /// </summary>
    public abstract class ConfigFactory
    {
        public abstract mfyn vcoy(string directory, string executableName, string dataPath);
    }

    /// <summary>
    /// Makes the in-process database service; its address is where the service program would be.
    /// </summary>
    public class UserSettingsStore : ServerFactory
    {
        public override DatabaseService hwcb(mfyn config)
        {
            Guard.NotNull(config, "config");
            return new DatabaseService(config.ExecutablePath, config.DataPath);
        }
    }

    public class RegistryValueReader : RegistryReader
    {
        public override Result<string> ndoy(string keyPath, string valueName)
        {
            try
            {
                return new Result<string>(Registry.GetValue(keyPath, valueName, null) as string);
            }
            catch (SecurityException)
            {
                return new Result<string>(null);
            }
            catch (IOException)
            {
                return new Result<string>(null);
            }
            catch (UnauthorizedAccessException)
            {
                return new Result<string>(null);
            }
            catch (ArgumentException)
            {
                return new Result<string>(null);
            }
        }
    }

    public class LogWriter : ConfigFactory
    {
        public override mfyn vcoy(string directory, string executableName, string dataPath)
        {
            return new mfyn(directory, executableName, dataPath);
        }
    }
}
