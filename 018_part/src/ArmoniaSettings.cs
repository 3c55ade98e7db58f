using System.Configuration;
using System.ServiceModel;

/// <summary>
/// Where the Armonia DSP service is reached, by default on this machine, and the security of the
/// binding, by default message security.
/// </summary>
public sealed class ArmoniaSettings : ApplicationSettingsBase
{
    private static readonly ArmoniaSettings defaultInstance = (ArmoniaSettings)Synchronized(new ArmoniaSettings());

    public static ArmoniaSettings Default => defaultInstance;

    [UserScopedSetting]
    [DefaultSettingValue("http://localhost:8732/Armonia/WCFService/ArmoniaWCFService/")]
    public string ServiceAddress
    {
        get { return (string)this["ServiceAddress"]; }
        set { this["ServiceAddress"] = value; }
    }

    [UserScopedSetting]
    [DefaultSettingValue("Message")]
    public SecurityMode SecurityMode
    {
        get { return (SecurityMode)this["SecurityMode"]; }
        set { this["SecurityMode"] = value; }
    }
}
