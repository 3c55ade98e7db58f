// Stand-in for the extended licensing client interface (AFMG.ExLicencing.Definitions), an outside
// assembly that can't be had. The program only recognises a plugin object of this type and wraps
// it (PluginHosts.cs); it calls no member of it. No implementation is supplied, so no plugin
// object can pass itself off as a licensing client: with this stand-in every licence stays
// refused.
namespace AFMG.ExLicencing.Definitions
{
    public interface IExtendedLicencingClient
    {
    }
}
