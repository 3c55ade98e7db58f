/*
 * Calls each listed module's static setup or registration method once, in the order written.
 * Program.Start runs it after resources load and before a requested settings reset is applied and
 * the main window is built.
 */
namespace LineArrayPlugin
{
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.ExceptionServices;

    /// <summary>
    /// Registers the modules of the application.
    /// </summary>
    internal class AppInitializer
    {
    internal static void InitializeModules()
    {
            LoggingSetup.tcof();
            ColorTheme.ybun();
            ImageCache.gdqf();
            SettingsLoader.kypv();
            SoundSourceProcessor.Register();
            SoundSourceNetwork.RegisterModel();
            SoundSourceInputMatrix.Register();
            FilterSet2.Register();
            ChainConfig.vgdx();
            ComponentRegistry.SnapshotLink.pafn();
            ComponentRegistry.agj();
            OptimizerSettings.RegisterType();
            ReceiverAreaTargetInfo.RegisterType();
            ReceiverAreaTargetInfos.RegisterType();
            AppHost.tgmj.rvaz();
        }
    }
}
