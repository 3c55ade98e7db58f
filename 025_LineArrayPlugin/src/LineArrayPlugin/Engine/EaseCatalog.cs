namespace LineArrayPlugin
{
    /// <summary>
    /// The catalog of a decoded system definition (AcousticModel.Catalog, also phhk): its entry
    /// list (Entries, also cccu), which callers cast to the entry type they read.
    /// </summary>
    internal partial class EaseCatalog
    {
        private readonly AcousticModel model;

        public EaseCatalog(AcousticModel model)
        {
            this.model = model;
        }

        /// <summary>The name of the model the catalog belongs to.</summary>
        public string Name => model.Name;

        public object Entries => model.Entries;

        public object cccu => Entries;

        /// <summary>
        /// Whether the catalog grants the credential for a group and model. The system-definition
        /// file carries no credentials, so none is granted (as AcousticModel.HasCredential).
        /// </summary>
        public bool lhyd(ChannelMode.CredentialFlag flag, string group, string modelName)
        {
            return model.HasCredential(flag);
        }
    }
}
