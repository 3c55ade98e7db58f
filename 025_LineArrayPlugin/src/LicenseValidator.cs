/*
 * Decides whether an acoustic model is licensed through the injected lookup. Each entry index,
 * from 0 up to the lookup's count, must pass the flag check with the project info's Units flag and
 * with the group and model strings the lookup gives for that index. The model must then report a
 * non-null credential holder and the Licensed credential. Both dependencies are required at
 * construction.
 */
namespace LineArrayPlugin
{
    internal class LicenseValidator : IFlagCheck
    {
        private readonly IStringLookup _licenseChecking;
        private readonly IProjectInfo _applicationCustomization;

        public LicenseValidator(IStringLookup easeBaseLicenseChecking, IProjectInfo applicationCustomization)
        {
            PreConditions(easeBaseLicenseChecking, applicationCustomization);

            _licenseChecking = easeBaseLicenseChecking;
            _applicationCustomization = applicationCustomization;
        }

        public bool Validate(AcousticModel system)
        {
            // CheckZones runs first, and && short-circuits, so CheckEase is reached only after
            // every entry has passed.
            return CheckZones(system) && CheckEase(system);
        }

        private bool CheckEase(AcousticModel system)
        {
            return _licenseChecking.togn(system) && _licenseChecking.togm(system);
        }

        private bool CheckZones(AcousticModel system)
        {
            // The count is read once. A model with zero entries passes this loop, and the first
            // failing entry ends it.
            for (int i = _licenseChecking.togi(system), cont = 0; cont < i; cont++)
            {
                if (!CheckZone(cont, system)) return false;
            }
            return true;
        }

        private bool CheckZone(int i, AcousticModel system)
        {
            string grup = _licenseChecking.togj(system, i);
            string model = _licenseChecking.togk(system, i);
            return _licenseChecking.togl(system, _applicationCustomization.Units, grup, model);
        }

        private static void PreConditions(IStringLookup easeBaseLicenseChecking, IProjectInfo applicationCustomization)
        {
            CheckValue(easeBaseLicenseChecking, "easeBaseLicenseChecking");
            CheckValue(applicationCustomization, "applicationCustomization");
        }

        private static void CheckValue(object parValue, string parName)
        {
            if (parValue == null) throw new System.ArgumentNullException(parName);
        }
    }
}
