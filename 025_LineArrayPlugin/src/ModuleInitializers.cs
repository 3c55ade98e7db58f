using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace LineArrayPlugin
{
    /// <summary>
    /// Sends trace output to Trace.log in the per-user application data folder (beside
    /// Error.log). A second call adds no second listener.
    /// </summary>
    internal static class LoggingSetup
    {
        private const string ListenerName = "TraceLog";

        internal static void tcof()
        {
            if (Trace.Listeners[ListenerName] != null)
            {
                return;
            }
            string path = Path.Combine(Application.LocalUserAppDataPath, "Trace.log");
            Trace.Listeners.Add(new TextWriterTraceListener(path, ListenerName));
            Trace.AutoFlush = true;
        }
    }

    /// <summary>
    /// Registers the highlight colour map (the theme's state colours) for loading.
    /// </summary>
    internal static class ColorTheme
    {
        private static bool registered;

        internal static void ybun()
        {
            if (registered)
            {
                return;
            }
            registered = true;
            HighlightColors.Register();
        }
    }

    /// <summary>
    /// Registers the system-definition wrapper, in which imported definitions and their images
    /// are stored, for loading.
    /// </summary>
    internal static class ImageCache
    {
        private static bool registered;

        internal static void gdqf()
        {
            if (registered)
            {
                return;
            }
            registered = true;
            SpeakerBundles.SystemDefinitionWrapper.RegisterWrapper();
        }
    }

    /// <summary>
    /// Registers the stored types of the filter, signal-processing and virtual-DSP libraries, so
    /// that projects and settings holding them can be loaded.
    /// </summary>
    internal static class SettingsLoader
    {
        private static bool registered;

        internal static void kypv()
        {
            if (registered)
            {
                return;
            }
            registered = true;
            ModelRegistry.EnsureRegistered();
            TypeRegistrar.Initialize();
            SignalTypeRegistrar.Initialize();
            BRASATRA.VirtualDSP.Schema.SchemaRegistry.Initialize();
        }
    }
}
