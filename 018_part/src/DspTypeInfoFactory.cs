/*
 * Builds SDK DSPTypeInfo values from a unique type name and a four-part version. The named helpers
 * fix the type info used by the test and KH device schemas, and CreateKh6Type and CreateKh6TypeAlt
 * produce the same name and version.
 */
using PowersoftSDK.Audio.Common.WCFService.DataContracts.Schema;

public static class DspTypeInfoFactory
{
    public static DSPTypeInfo CreateTypeInfo(string uniqueTypeName, int major, int minor, int build, int revision)
    {
        return new DSPTypeInfo
        {
            UniqueTypeName = uniqueTypeName,
            VersionNo = VersionFactory.wtgg(major, minor, build, revision)
        };
    }

    internal static DSPTypeInfo CreateBelrerexTestTypeA()
    {
        return CreateTypeInfo("belrerex_test_dspA", 1, 0, 0, 0);
    }

    internal static DSPTypeInfo CreateBelrerexTestTypeB()
    {
        return CreateTypeInfo("belrerex_test_dspB", 1, 0, 1, 0);
    }

    internal static DSPTypeInfo CreateKh6Type()
    {
        return DspTypeInfoFactory.CreateTypeInfo("KH6", 1, 0, 0, 0);
    }

    internal static DSPTypeInfo CreateKh6TypeAlt()
    {
        return DspTypeInfoFactory.CreateTypeInfo("KH6", 1, 0, 0, 0);
    }
}
