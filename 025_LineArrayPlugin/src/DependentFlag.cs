namespace LineArrayPlugin
{
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Linq;
    using AppHost;

    /// <summary>
    /// Computes a flag from the values of other flags.
    /// </summary>
    [Export]
    internal class DependentFlag : IFilterInfo
    {
        private readonly IGroupMerger merger;
        private readonly IRejectCheck rejectCheck;

        /// <summary>
        /// Initializes a new instance of the <see cref="DependentFlag"/> class.
        /// </summary>
        /// <param name="merger">Creates the flag from its dependencies.</param>
        /// <param name="rejectCheck">Check for entries that are skipped.</param>
        public DependentFlag(IGroupMerger merger, IRejectCheck rejectCheck)
        {
            this.merger = merger;
            this.rejectCheck = rejectCheck;
        }

        /// <summary>
        /// See <see cref="IFilterInfo.Dependencies"/>.
        /// </summary>
        public IEnumerable<string> Dependencies
        {
            get
            {
                // Each key must be produced earlier in sorted order or be one the sorter ignores.
                // Either way, it must be in Fields before this operation runs.
                return this.merger.RequiredMetadataKeys;
            }
        }

        /// <summary>
        /// See <see cref="IFilterInfo.FlagName"/>.
        /// </summary>
        public string FlagName
        {
            get
            {
                return this.merger.CompatibilityKey;
            }
        }

        /// <summary>
        /// See <see cref="IFilterInfo.ComputeFlag"/>.
        /// </summary>
        public bool ComputeFlag(ProjectFile file)
        {
            if (this.rejectCheck.IsNotGll10(file.DataType))
            {
                return false;
            }

            // Each dependency is read from the entry fields by key, so all of them must already be
            // present. Values are passed in the order of Dependencies.
            List<DataMember> dependencyValues = this.Dependencies
                .Select(key => new DataMember(key, file.Fields[key]))
                .ToList();
            // Only the resulting value is stored, under the merger's compatibility key.
            file.Fields[this.FlagName] = this.merger.CreateCompatibilityEntry(dependencyValues).Value;

            return true;
        }
    }
}
