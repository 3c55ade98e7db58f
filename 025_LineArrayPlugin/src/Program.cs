/*
 * Starts the WinForms application. Main enables visual styles and hands the command line and a
 * launcher to Start. Start hooks global error handlers, optionally resets settings, shows a splash
 * screen, registers the modules, then builds and runs the main window. After the window closes it
 * tears down the splash, pumps messages, forces a garbage collection and unhooks its handlers.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BRASATRA.Focus;
using BRASATRA.Focus.GUI.WinForms;
using S4.Core;

namespace LineArrayPlugin
{
    static class Program
    {
        /// <summary>
        /// Set by --reset-settings and read only after the modules are registered, because the
        /// application settings are reset and saved after that point. It is cleared once that is
        /// done.
        /// </summary>
        public static bool ResetRequested
        {
            get;
            private set;
        } = false;

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        internal static void Main()
        {
            // Retrieve the Args passed, if needed
            string[] arguments = Environment.GetCommandLineArgs();
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Start(arguments, new DatabaseServiceLauncher(new UserSettingsStore(), new RegistryValueReader(), new LogWriter()));
        }

        internal static void Start(System.Collections.Generic.IEnumerable<string> arguments, IProjectNode projectNode)
        {
            AppDomain currentDomain = AppDomain.CurrentDomain;
            currentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomainUnhandledException);
            Application.ThreadException += new System.Threading.ThreadExceptionEventHandler(ApplicationThreadException);

            // Matching is exact and case-sensitive. Environment.GetCommandLineArgs puts the
            // program path first, and that element never matches.
            if (arguments.Any(x => x.Equals("--reset-settings")))
            {
                BRASATRA.Focus.GUI.WinForms.Properties.Settings.Default.Reset();
                ResetRequested = true;
            }
            ThemeManager.SetThemeLoader(new ThemeLoader());
            MainWindow.Splash = new SplashForm(ServiceLocator.GetServices());
            if (MainWindow.Splash != null)
            {
                MainWindow.Splash.Show();
            }

            ResourceLoader.LoadResources();
            // Pumps pending messages so the splash just shown can paint while the main thread
            // stays busy with module registration.
            Application.DoEvents();
            if (MainWindow.Splash != null)
            {
                MainWindow.Splash.Visible = true;
            }
            AppInitializer.InitializeModules();
            if (ResetRequested)
            {
                MainWindow.AppSettings.Reset();
                MainWindow.AppSettings.Reset();
                MainWindow.AppSettings.ShouldUpgradeSettings = false;
                MainWindow.AppSettings.Save();
                MainWindow.AppSettings.Save();
                ResetRequested = false;
            }
            bool success = true;
            // A ServiceLoadException while building the window skips the message loop, but the
            // splash is still closed and the cleanup below still runs. Any other exception
            // propagates out of Start.
            try
            {
                GlobalState.MainWindow = new MainWindow(projectNode);
            }
            catch (ServiceLoadException)
            {
                success = false;
            }

            if (success)
            {
                Application.Run(GlobalState.MainWindow);
                // Reached only after the main window has closed and Application.Run has returned.
                GlobalState.ResetAll();
            }
            if (MainWindow.Splash != null)
            {
                MainWindow.Splash.Close();
            }
            // Allow the UI to update for half a second
            for (int i = 0; i < 10; ++i)
            {
                System.Threading.Thread.Sleep(50);
                Application.DoEvents();
            }
            GC.Collect();
            GC.WaitForPendingFinalizers();
            // The second collection reclaims objects whose finalizers ran during the wait.
            GC.Collect();

            // Removing a new delegate instance works because delegates compare equal by target and
            // method.
            currentDomain.UnhandledException -= new UnhandledExceptionEventHandler(CurrentDomainUnhandledException);
            Application.ThreadException -= new System.Threading.ThreadExceptionEventHandler(ApplicationThreadException);
        }

        /// <summary>
        /// An error a handler of a window raises is shown as WinForms shows it when nothing
        /// handles it: in its dialog, where Ignore keeps the program and Abort ends it. WinForms
        /// shows that dialog itself only in a user-interactive session, which Mono never reports,
        /// and otherwise ends the program.
        /// </summary>
        private static void ApplicationThreadException(object sender, System.Threading.ThreadExceptionEventArgs e)
        {
            // Application.Exit closes the forms and ends the message loop, so Application.Run in
            // Start returns and the cleanup there still runs.
            if (new ThreadExceptionDialog(e.Exception).ShowDialog() == DialogResult.Abort)
            {
                Application.Exit();
            }
        }

        private static void CurrentDomainUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Exception error = (Exception)e.ExceptionObject;
            // Each unhandled exception appends one entry to Error.log in the per-user local
            // application data folder: a local timestamp with milliseconds, then the message and
            // stack trace.
            StreamWriter errorLog = File.AppendText(Application.LocalUserAppDataPath + Path.DirectorySeparatorChar + "Error.log");
            errorLog.WriteLine(DateTime.Now.ToString() + "." + DateTime.Now.Millisecond.ToString() + ": " + error.Message + Environment.NewLine + error.StackTrace);
            errorLog.Close();
        }
    }
}
