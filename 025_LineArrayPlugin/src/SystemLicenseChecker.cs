/*
 * Answers whether a project is licensed in three steps. It snapshots the project into an archive
 * entry, loads an acoustic model from that entry, and passes the model to the flag check. All
 * three collaborators are injected and guarded against null. The Export attribute lets a MEF
 * container build the class and supply them.
 */
namespace LineArrayPlugin
{
    [System.ComponentModel.Composition.Export]
    internal class SystemLicenseChecker : IHemCheck
    {
        private readonly ISnapshotFactory _systemDefinitionInfoFactory;
        private readonly IFlagCheck _licenseValidator;
        private readonly IReader2 _genSystemFactory;

        public SystemLicenseChecker(ISnapshotFactory systemDefinitionInfoFactory, IFlagCheck gllLicenseValidator, IReader2 genSystemFromSystemDefinitionInfoFactory)
        {
            PreConditions(systemDefinitionInfoFactory, gllLicenseValidator, genSystemFromSystemDefinitionInfoFactory);

            _systemDefinitionInfoFactory = systemDefinitionInfoFactory;
            _licenseValidator = gllLicenseValidator;
            _genSystemFactory = genSystemFromSystemDefinitionInfoFactory;
        }

        /// <summary>
        /// Each step feeds the next. Snapshot and Load run again on every call, and nothing is
        /// cached between calls.
        /// </summary>
        public bool IsLicensed(ProjectFile project)
        {
            var systemDefinitionInfo = GetSystemDefinitionInfo(project);
            AcousticModel manufacturerSystem = GetGenSystem(systemDefinitionInfo);

            return HasLicense(manufacturerSystem);
        }

        private static void PreConditions(ISnapshotFactory systemDefinitionInfoFactory, IFlagCheck gllLicenseValidator, IReader2 genSystemFromSystemDefinitionInfoFactory)
        {
            Guard.NotNull(systemDefinitionInfoFactory, "systemDefinitionInfoFactory");
            Guard.NotNull(gllLicenseValidator, "gllLicenseValidator");
            Guard.NotNull(genSystemFromSystemDefinitionInfoFactory, "genSystemFromSystemDefinitionInfoFactory");
        }

        private bool HasLicense(AcousticModel system)
        {
            // The whole decision is left to the injected validator, so this class adds no rule of
            // its own on top of its result.
            return _licenseValidator.Validate(system);
        }

        private AcousticModel GetGenSystem(IArchiveEntry systemDefinitionInfo)
        {
            return _genSystemFactory.Load(systemDefinitionInfo);
        }

        private IArchiveEntry GetSystemDefinitionInfo(ProjectFile project)
        {
            return _systemDefinitionInfoFactory.Snapshot(project);
        }
    }
}
