/*
 * Exported filter-info component that writes a license-check result into a project file's
 * metadata, using the identified customization name as the key. Files whose header passes the
 * IsNotGll10 test are skipped and reported as false. For all other files, the source context's
 * model data is decoded and passed to CheckLicense, and the Value of its result is stored.
 */
namespace LineArrayPlugin
{
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using AppHost;

    [Export]
    internal class MetadataValueProvider : IFilterInfo
    {
        private readonly IIdentified identified;
        private readonly IBlobDecoder decoder;
        private readonly IRejectCheck rejectCheck;
        private readonly IEnumerable<string> dependencies = new string[0];

        public MetadataValueProvider(IIdentified identified, IBlobDecoder decoder, IRejectCheck rejectCheck)
        {
            this.identified = identified;
            this.decoder = decoder;
            this.rejectCheck = rejectCheck;
        }

        public IEnumerable<string> Dependencies
        {
            get
            {
                return this.dependencies;
            }
        }

        public string FlagName
        {
            get
            {
                // The same name is used as the metadata key when the flag is written.
                return this.identified.CustomizationName;
            }
        }

        public bool ComputeFlag(ProjectFile file)
        {
            // Returns before the context is touched, so rejected files get no metadata entry.
            if (this.rejectCheck.IsNotGll10(file.Header))
            {
                return false;
            }

            // A context that is not a SourceContext throws InvalidCastException here.
            var sysModel = (SourceContext)file.Context;
            var mdb = this.decoder.Decode(sysModel.ModelData);
            file.Metadata[this.FlagName] = this.identified.CheckLicense(mdb).Value;
            return true;
        }
    }
}
