/*
 * Exported ISupplier that builds a flag filter from two options, both set to the formatted true
 * flag, and has the injected factory's twlp turn them into a Support.FlagFilter. The constructor
 * rejects null dependencies through Guard.
 */
using System.ComponentModel.Composition;

namespace LineArrayPlugin
{
    [Export(typeof(ISupplier))]
    internal class FlagsFilterProvider : ISupplier
    {
        private readonly Support.IServiceFour _flagsMatchSpecificValuesFilterFactory;
        private readonly IProjectInfo _applicationCustomization;

        public FlagsFilterProvider(Support.IServiceFour flagsMatchSpecificValuesFilterFactory, IProjectInfo applicationCustomization)
        {
            Guard.NotNull(flagsMatchSpecificValuesFilterFactory, "flagsMatchSpecificValuesFilterFactory");
            Guard.NotNull(applicationCustomization, "applicationCustomization");

            _flagsMatchSpecificValuesFilterFactory = flagsMatchSpecificValuesFilterFactory;
            _applicationCustomization = applicationCustomization;
        }

        public Support.FlagFilter Supply()
        {
            // One option is keyed by the project info's current Version string and the other by a
            // fixed compatibility key. A new array is built on every call, so a changed Version is
            // picked up the next time Supply runs.
            var flags = new[]
            {
                        new Support.ItemFilterOption(_applicationCustomization.Version, FlagConverter.FormatFlag(true)),
                        new Support.ItemFilterOption("FocusCompatibilityV3_1_13", FlagConverter.FormatFlag(true)),
                    }; 

            return _flagsMatchSpecificValuesFilterFactory.twlp(flags);
        }
    }
}
