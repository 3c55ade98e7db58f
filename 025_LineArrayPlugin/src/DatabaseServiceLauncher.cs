/*
 * Starts a database service from paths read out of the registry and disposes it again. Deactivate
 * asks GetLaunchInfo for the directory, executable name and data path, and turns them into a
 * config through vcoy. It creates the service through hwcb and stores it in Owner. When lgcl on
 * the new service returns false, it closes the splash, shows the error, disposes the service and
 * throws ServiceLoadException. Activate disposes whatever Deactivate stored, so Deactivate must
 * run first or Owner is null.
 */
namespace LineArrayPlugin
{
    using System;
    using System.IO;

    public class DatabaseServiceLauncher : IProjectNode
    {
        /// <summary>
        /// Registry key and value names read by GetLaunchInfo; all three values sit under this one
        /// key.
        /// </summary>
        internal const string RegistryKeyPath = "HKEY_LOCAL_MACHINE\\SOFTWARE\\BELREREX\\BELREREX Database Service";
        internal const string ExecutablePathValue = "ExecutablePath";
        internal const string ProgramPathValue = "Program Path";
        internal const string AppDataPathValue = "AppData Path";
        private readonly ServerFactory localServerFactory;
        private readonly RegistryReader getValueFromRegistry;
        private readonly ConfigFactory localServerConfigFactory;
        private DatabaseService owner;

        public DatabaseServiceLauncher(ServerFactory localServerFactory, RegistryReader getValueFromRegistry, ConfigFactory localServerConfigFactory)
        {
            Guard.NotNull(localServerFactory, "localServerFactory");
            Guard.NotNull(getValueFromRegistry, "getValueFromRegistry");
            Guard.NotNull(localServerConfigFactory, "localServerConfigFactory");
            this.localServerFactory = localServerFactory;
            this.getValueFromRegistry = getValueFromRegistry;
            this.localServerConfigFactory = localServerConfigFactory;
        }

        public DatabaseService Owner
        {
            get
            {
                return owner;
            }
            private set
            {
                owner = value;
            }
        }

        public void Deactivate()
        {
            LaunchInfo launchInfo = this.GetLaunchInfo();
            mfyn config = localServerConfigFactory.vcoy(launchInfo.Directory, launchInfo.ExecutableName, launchInfo.DataPath);
            Owner = localServerFactory.hwcb(config);
            // On failure the steps keep this order: ShowLoadError reads edca and edcb from Owner,
            // so it runs before Owner is disposed, and the exception is thrown only after the
            // service has been disposed.
            if (!Owner.lgcl())
            {
                MainWindow.Splash.Close();
                this.ShowLoadError();
                Owner.Dispose();
                throw new ServiceLoadException("The database service could not be loaded.");
            }
        }

        public void Activate()
        {
            Owner.Dispose();
        }

        /// <summary>
        /// There are two ways to find the executable. If mypj is set on the ExecutablePath result,
        /// its mypi is split into directory and file name, so C:\Svc\run.exe gives C:\Svc and
        /// run.exe. Otherwise the Program Path value becomes the directory and a fixed default file
        /// name is used.
        /// </summary>
        private LaunchInfo GetLaunchInfo()
        {
            Result<string> executablePath = getValueFromRegistry.ndoy(RegistryKeyPath, ExecutablePathValue);
            string directory;
            string executableName;
            if (executablePath.mypj)
            {
                directory = Path.GetDirectoryName(executablePath.mypi);
                executableName = Path.GetFileName(executablePath.mypi);
            }
            else
            {
                directory = getValueFromRegistry.ndoy(RegistryKeyPath, ProgramPathValue).mypi;
                executableName = "BELREREXDatabaseService.exe";
            }
            Result<string> dataPath = getValueFromRegistry.ndoy(RegistryKeyPath, AppDataPathValue);
            return new LaunchInfo
            {
                ExecutableName = executableName,
                Directory = directory,
                DataPath = dataPath.mypi
            };
        }

        /// <summary>
        /// The message text is edca, a blank line, then edcb, shown with the error icon and the
        /// application title followed by " - Startup".
        /// </summary>
        private void ShowLoadError()
        {
            MessageBox messageBox = global::ServiceLocator.zv().uaxr<MessageBox>();
            messageBox.cljx = Owner.edca + Environment.NewLine + Environment.NewLine + Owner.edcb;
            messageBox.cljw = MessageIcon.Error;
            messageBox.cljy = ServiceLocator.GetServices().Title + " - Startup";
            messageBox.ttes();
        }

        /// <summary>
        /// Holder for the three values that GetLaunchInfo hands to vcoy.
        /// </summary>
        private class LaunchInfo
        {
            string executableName;
            string directory;
            string dataPath;

            internal string ExecutableName
            {
                get
                {
                    return executableName;
                }
                set
                {
                    executableName = value;
                }
            }

            internal string Directory
            {
                get
                {
                    return directory;
                }
                set
                {
                    directory = value;
                }
            }

            internal string DataPath
            {
                get
                {
                    return dataPath;
                }
                set
                {
                    dataPath = value;
                }
            }
        }
    }
}
