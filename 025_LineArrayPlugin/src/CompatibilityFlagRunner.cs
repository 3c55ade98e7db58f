namespace LineArrayPlugin
{
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Linq;

    /// <summary>
    /// Computes the compatibility flags of all database entries that lack them.
    /// </summary>
    [Export]
    internal class CompatibilityFlagRunner : IFinishable
    {
        private readonly DatabaseService localServer;
        private readonly IQueryObjectFactory queryObjectFactory;
        private readonly IOrderService commandObjectFactory;
        private readonly IUpdateOperationSequence updateOperations;

        /// <summary>
        /// Initializes a new instance of the <see cref="CompatibilityFlagRunner"/> class.
        /// </summary>
        /// <param name="localServer">Focus LocalServer.</param>
        /// <param name="queryObjectFactory">Query object factory.</param>
        /// <param name="commandObjectFactory">Command object factory.</param>
        /// <param name="updateOperations">Ordered flag update operations.</param>
        public CompatibilityFlagRunner(DatabaseService localServer, IQueryObjectFactory queryObjectFactory, IOrderService commandObjectFactory, IUpdateOperationSequence updateOperations)
        {
            this.localServer = localServer;
            this.queryObjectFactory = queryObjectFactory;
            this.commandObjectFactory = commandObjectFactory;
            this.updateOperations = updateOperations;
        }

        /// <summary>
        /// Updates the flags of all entries without compatibility information.
        /// </summary>
        public void RunAll()
        {
            // The query runs afresh for each entry instead of iterating one result. The loop ends
            // only when no entry matches, so each update must take its entry out of the match, or
            // the same entry is found again.
            for (CacheLookup<ProjectFile> next = this.FindNextItem(); next.HasValue; next = this.FindNextItem())
            {
                this.UpdateFlags(next.Value);
            }
        }

        private CacheLookup<ProjectFile> FindNextItem()
        {
            var query = this.queryObjectFactory.CreateFieldQuery("FocusCompatibilityV3_1_13", new string[] { "" });

            return new CacheLookup<ProjectFile>(this.localServer.Execute<IEnumerable<ProjectFile>>(query).FirstOrDefault());
        }

        private void UpdateFlags(ProjectFile file)
        {
            foreach (IFilterInfo operation in this.updateOperations)
            {
                // Fields that are already present are kept, not recomputed. A false from an
                // operation marks the entry incompatible and skips its remaining operations.
                if (!file.Fields.ContainsKey(operation.FlagName) && !operation.ComputeFlag(file))
                {
                    file.Fields["FocusCompatibilityV3_1_13"] = "false";
                    break;
                }
            }

            // The entry is saved in both cases, including any fields computed before a failure.
            this.localServer.Execute(this.commandObjectFactory.CreateUpdateCommand(), file);
        }
    }
}
