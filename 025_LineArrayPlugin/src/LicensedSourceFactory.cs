/*
 * Wraps an IInstantiator so that each created item is checked by a flag check on its Info.Payload
 * before being handed out. When the check fails, the item is disposed, null is returned and
 * isLicensed is false. Otherwise isLicensed is true and the item is returned. The two TryCreate
 * overloads differ only in whether an object collection is forwarded.
 */
namespace LineArrayPlugin
{
    internal class LicensedSourceFactory : IInstantiatorTry
    {
        private readonly IInstantiator sourceFactory;
        private readonly IFlagCheck licenseValidator;

        public LicensedSourceFactory(IInstantiator legacySoundSourceFactory, IFlagCheck gllLicenseValidator)
        {
            Guard.NotNull(gllLicenseValidator, "gllLicenseValidator");
            Guard.NotNull(legacySoundSourceFactory, "legacySoundSourceFactory");
            sourceFactory = legacySoundSourceFactory;
            licenseValidator = gllLicenseValidator;
        }

        public IWorkspaceItem TryCreate(IArchiveEntry entry, IPlacement placement, ChannelInfo2 input, ChannelInfo2 output,
            ChainConfig chain, IObjectCollection objects, out bool isLicensed)
        {
            isLicensed = true;
            // The item is created before validation because the check reads the created item's
            // payload; an exception from Create propagates with isLicensed already set to true.
            var item = sourceFactory.Create(entry, placement, input, output, chain, objects);
            if (!licenseValidator.Validate(item.Info.Payload))
            {
                isLicensed = false;
                item.Dispose();
                return null;
            }
            return item;
        }

        public IWorkspaceItem TryCreate(IArchiveEntry entry, IPlacement placement, ChannelInfo2 input, ChannelInfo2 output, ChainConfig chain, out bool isLicensed)
        {
            isLicensed = true;
            var item = sourceFactory.Create(entry, placement, input, output, chain);
            if (!licenseValidator.Validate(item.Info.Payload))
            {
                isLicensed = false;
                item.Dispose();
                return null;
            }
            return item;
        }
    }
}
