namespace LineArrayPlugin
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using App.Listing;

    /// <summary>
    /// Stands in for the local database service ("BELREREX Database Service", a separate process
    /// that DatabaseServiceLauncher starts from registry paths) and its client: an in-process
    /// store of the system-definition items the program imports, keyed by Id. Queries and
    /// commands are the objects IQueryObjectFactory and IOrderService build; each query runs
    /// over the stored items.
    /// </summary>
    public class DatabaseService : ILocalServer, IDisposable
    {
        private readonly object sync = new object();
        private readonly Dictionary<string, ProjectFile> items = new Dictionary<string, ProjectFile>();
        private bool running;

        public DatabaseService(string address, string dataPath)
        {
            Address = address;
            DataPath = dataPath;
        }

        public event Action StateChanged;

        /// <summary>
        /// Where the service is reached; ImportContext hands it to the import.
        /// </summary>
        public string Address { get; private set; }

        public string DataPath { get; private set; }

        public bool IsRunning
        {
            get { return running; }
        }

        /// <summary>
        /// The message of the last failure to start (empty when it started).
        /// </summary>
        public string edca { get; private set; } = string.Empty;

        /// <summary>
        /// The details of the last failure to start.
        /// </summary>
        public string edcb { get; private set; } = string.Empty;

        /// <summary>
        /// Starts the service; false (with edca/edcb set) when it could not start.
        /// </summary>
        public bool lgcl()
        {
            try
            {
                lock (sync)
                {
                    running = true;
                }
                edca = string.Empty;
                edcb = string.Empty;
            }
            catch (Exception exception)
            {
                edca = "The database service could not be started.";
                edcb = exception.Message;
                return false;
            }
            EventHelper.Raise(StateChanged);
            return true;
        }

        public TResult Execute<TResult>(IQuery<TResult> query)
        {
            Guard.NotNull(query, "query");
            var storeQuery = query as IStoreQuery<TResult>;
            if (storeQuery == null)
            {
                throw new ProjectLoadException("The database service does not know the query " + query.GetType().Name + ".");
            }
            return storeQuery.Run(Snapshot());
        }

        /// <summary>
        /// Same as Execute: sends the query and waits for its result.
        /// </summary>
        public TResult SendDataAndWaitResult<TResult>(IQuery<TResult> query)
        {
            return Execute(query);
        }

        /// <summary>
        /// Applies the command (insert, update, insert-or-update or remove) to the item.
        /// </summary>
        public void Execute(DatabaseCommand command, ProjectFile item)
        {
            Guard.NotNull(command, "command");
            Guard.NotNull(item, "item");
            if (string.IsNullOrEmpty(item.Id))
            {
                throw new ArgumentException("An item without Id can not be stored.", "item");
            }
            lock (sync)
            {
                EnsureRunning();
                bool exists = items.ContainsKey(item.Id);
                switch (command.Kind)
                {
                    case DatabaseCommandKind.Insert:
                        if (exists)
                        {
                            throw new ProjectLoadException("An item with Id " + item.Id + " is already stored.");
                        }
                        items.Add(item.Id, item);
                        break;
                    case DatabaseCommandKind.Update:
                        if (!exists)
                        {
                            throw new ProjectLoadException("No item with Id " + item.Id + " is stored.");
                        }
                        items[item.Id] = item;
                        break;
                    case DatabaseCommandKind.InsertOrUpdate:
                        items[item.Id] = item;
                        break;
                    case DatabaseCommandKind.Remove:
                        items.Remove(item.Id);
                        break;
                }
            }
        }

        public void Save(DatabaseCommand command, ProjectFile item)
        {
            Execute(command, item);
        }

        public void Add(DatabaseCommand command, ProjectFile item)
        {
            Execute(command, item);
        }

        public void lgcm(DatabaseCommand command, ProjectFile item)
        {
            Execute(command, item);
        }

        public void Dispose()
        {
            bool wasRunning;
            lock (sync)
            {
                wasRunning = running;
                running = false;
            }
            if (wasRunning)
            {
                EventHelper.Raise(StateChanged);
            }
        }

        private IList<ProjectFile> Snapshot()
        {
            lock (sync)
            {
                EnsureRunning();
                return items.Values.ToList();
            }
        }

        private void EnsureRunning()
        {
            if (!running)
            {
                throw new ProjectLoadException("The database service is not running.");
            }
        }
    }

    /// <summary>
    /// A query the in-process database service can answer: it runs over the stored items.
    /// </summary>
    public interface IStoreQuery<TResult> : IQuery<TResult>
    {
        TResult Run(IEnumerable<ProjectFile> items);
    }
}
