namespace LineArrayPlugin
{
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using AppHost;

    /// <summary>
    /// Computes the plugin metadata flag.
    /// </summary>
    [Export]
    internal class PluginMetadataFlag : IFilterInfo
    {
        private readonly IStringSource metadataProvider;
        private readonly IBlobDecoder decoder;
        private readonly IRejectCheck rejectCheck;
        /// <summary>
        /// There are no dependencies, so the sorter puts this operation in the first group.
        /// </summary>
        private readonly IEnumerable<string> dependencies = new string[0];

        /// <summary>
        /// Initializes a new instance of the <see cref="PluginMetadataFlag"/> class.
        /// </summary>
        /// <param name="metadataProvider">Plugin metadata provider.</param>
        /// <param name="decoder">System definition decoder.</param>
        /// <param name="rejectCheck">Check for entries that are skipped.</param>
        public PluginMetadataFlag(IStringSource metadataProvider, IBlobDecoder decoder, IRejectCheck rejectCheck)
        {
            this.metadataProvider = metadataProvider;
            this.decoder = decoder;
            this.rejectCheck = rejectCheck;
        }

        /// <summary>
        /// See <see cref="IFilterInfo.Dependencies"/>.
        /// </summary>
        public IEnumerable<string> Dependencies
        {
            get
            {
                return this.dependencies;
            }
        }

        /// <summary>
        /// See <see cref="IFilterInfo.FlagName"/>.
        /// </summary>
        public string FlagName
        {
            get
            {
                // The flag key comes from the provider, so the stored field and its name are
                // defined in one place.
                return this.metadataProvider.ItemName;
            }
        }

        /// <summary>
        /// See <see cref="IFilterInfo.ComputeFlag"/>.
        /// </summary>
        public bool ComputeFlag(ProjectFile file)
        {
            // Entries rejected here return false, which the runner records as incompatible.
            if (this.rejectCheck.IsNotGll10(file.DataType))
            {
                return false;
            }

            // A payload that is not a SourceContext throws InvalidCastException here. The
            // definition is decoded from its stored bytes on every call.
            var source = (SourceContext)file.Payload;
            SystemSpec systemSpec = this.decoder.Decode(source.SystemDefinitionBytes);
            // Only the field value is stored; FlagName supplies the key.
            file.Fields[this.FlagName] = this.metadataProvider.CreateMetadataItem(systemSpec).Value;

            return true;
        }
    }
}
