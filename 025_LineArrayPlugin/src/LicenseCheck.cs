namespace LineArrayPlugin
{
    using System.ComponentModel.Composition;
    using AppHost;

    /// <summary>
    /// Creates the licence field of a system definition.
    /// </summary>
    [Export]
    internal class LicenseCheck : IIdentified
    {
        private readonly IFlagCheck gllLicenseValidator;
        private readonly string customizationName;

        /// <summary>
        /// Initializes a new instance of the <see cref="LicenseCheck"/> class.
        /// </summary>
        /// <param name="gllLicenseValidator">Gll licence validator.</param>
        /// <param name="appCustomization">Application customization.</param>
        public LicenseCheck(IFlagCheck gllLicenseValidator, IProjectInfo appCustomization)
        {
            Guard.AssertIsNotNull(gllLicenseValidator, "gllLicenseValidator");
            Guard.AssertIsNotNull(appCustomization, "appCustomization");

            this.gllLicenseValidator = gllLicenseValidator;
            // The customization's Version value serves as the field name. Each customization
            // therefore writes its own licence field, and one entry can hold several of them.
            this.customizationName = appCustomization.Version;
        }

        /// <summary>
        /// Gets the customization name.
        /// </summary>
        public string CustomizationName
        {
            get
            {
                return this.customizationName;
            }
        }

        /// <summary>
        /// Creates the licence field of the given system definition.
        /// </summary>
        /// <param name="systemSpec">System definition.</param>
        /// <returns>Licence field.</returns>
        public DataMember CheckLicense(SystemSpec systemSpec)
        {
            bool isLicensed = this.gllLicenseValidator.Validate(systemSpec);

            // The licence result is stored as a formatted flag under that name, not as a raw bool.
            return new DataMember(this.CustomizationName, FlagConverter.FormatFlag(isLicensed));
        }
    }
}
