namespace LineArrayPlugin
{
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using AppHost;
    using AppHost.Gll;

    /// <summary>
    /// Computes the settings flag.
    /// </summary>
    [Export]
    internal class SettingsFlag : IFilterInfo
    {
        private readonly ISettingsFieldProvider fieldProvider;
        private readonly IBlobDecoder decoder;
        private readonly IRejectCheck rejectCheck;
        /// <summary>
        /// There are no dependencies, so this operation belongs to the first group in sorted order.
        /// </summary>
        private readonly IEnumerable<string> dependencies = new string[0];

        /// <summary>
        /// Initializes a new instance of the <see cref="SettingsFlag"/> class.
        /// </summary>
        /// <param name="fieldProvider">Settings field provider.</param>
        /// <param name="decoder">System definition decoder.</param>
        /// <param name="rejectCheck">Check for entries that are skipped.</param>
        public SettingsFlag(ISettingsFieldProvider fieldProvider, IBlobDecoder decoder, IRejectCheck rejectCheck)
        {
            this.fieldProvider = fieldProvider;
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
                // The key comes from the field provider, keeping the stored field and its name in
                // one place.
                return this.fieldProvider.FieldName;
            }
        }

        /// <summary>
        /// See <see cref="IFilterInfo.ComputeFlag"/>.
        /// </summary>
        public bool ComputeFlag(ProjectFile file)
        {
            // Entries rejected here return false, and the runner then marks them incompatible.
            if (this.rejectCheck.IsNotGll10(file.DataType))
            {
                return false;
            }

            // A payload of any other type throws InvalidCastException. The system definition is
            // decoded again from its bytes on each call.
            var source = (SourceContext)file.Payload;
            SystemSpec systemSpec = this.decoder.Decode(source.SystemDefinitionBytes);
            file.Fields[this.FlagName] = this.fieldProvider.CreateField(systemSpec).Value;

            return true;
        }
    }
}
