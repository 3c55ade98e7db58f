/*
 * Maps the SDK's BlockAvailability enum onto the VirtualDSP schema enum of the same name, each
 * member to the member with the same name.
 */
using System;

using PowersoftSDK.Audio.Common.WCFService;
using PowersoftSDK.Audio.Common.WCFService.DataContracts.ProcessingConfiguration;
using PowersoftSDK.Audio.Common.WCFService.DataContracts.Schema;

using BRASATRA.VirtualDSP.Schema;

internal class BlockAvailabilityConverter
{
    public static BRASATRA.VirtualDSP.Schema.BlockAvailability ConvertBlockAvailability(PowersoftSDK.Audio.Common.WCFService.DataContracts.Schema.BlockAvailability availability)
    {
        // Any value other than the three named members, such as an integer cast to the enum,
        // throws a plain Exception instead of being passed through.
        return availability switch
        {
            PowersoftSDK.Audio.Common.WCFService.DataContracts.Schema.BlockAvailability.Unrestricted => BRASATRA.VirtualDSP.Schema.BlockAvailability.Unrestricted,
            PowersoftSDK.Audio.Common.WCFService.DataContracts.Schema.BlockAvailability.HiddenAndMutable => BRASATRA.VirtualDSP.Schema.BlockAvailability.HiddenAndMutable,
            PowersoftSDK.Audio.Common.WCFService.DataContracts.Schema.BlockAvailability.HiddenAndImmutable => BRASATRA.VirtualDSP.Schema.BlockAvailability.HiddenAndImmutable,
            _ => throw new Exception("Unknown block availability: " + availability.ToString())
        };
    }
}
