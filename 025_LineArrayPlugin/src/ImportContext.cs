/*
 * Holds the values an import needs from its environment: the local database service with its
 * address, and two strings from the project info. All are captured once in the constructor and are
 * read-only afterwards.
 */
using System.ComponentModel.Composition;

namespace LineArrayPlugin
{
    [Export]
    internal class ImportContext : ErrorReporterBase
    {
        public ImportContext(IProjectInfo appInfo, DatabaseService server)
        {
            Server = server;
            // Address is read once here, so a null server throws NullReferenceException, and later
            // changes to the address are not seen.
            ServerAddress = server.Address;

            ApplicationName = appInfo.Copyright;
            ApplicationVersion = appInfo.License;

        }
        /// <summary>The local database service the import talks to.</summary>
        internal DatabaseService Server { get; private set; }

        private string serverAddress;
        public string ServerAddress
        {
            get
            {
                return this.serverAddress;
            }
            private set
            {
                this.serverAddress = value;
            }
        }
        private string applicationName;
        public string ApplicationName
        {
            get
            {
                return this.applicationName;
            }
            private set
            {
                this.applicationName = value;
            }
        }
        private string applicationVersion;
        public string ApplicationVersion
        {
            get
            {
                return this.applicationVersion;
            }
            private set
            {
                this.applicationVersion = value;
            }
        }
    }
}
