/*
 * Holds process-wide references to the main window, views, dialogs, services, callbacks and
 * settings as static properties that any code can read or replace. ResetAll nulls the references
 * and callbacks, restores CultureName to en-US and clears HasCultureOverride and SuppressErrors.
 * It then resets shared state in ProjectModel, BackgroundCalculator, ThemeManager, MainWindow and
 * MainWindowHost.
 */
using System;
using System.Windows.Forms;

namespace LineArrayPlugin
{
    [Obsolete("This class should be removed as soon as the whole application is built via IoC/DI container.")]
    internal static class GlobalState
    {
        private const string DefaultCultureName = "en-US";

        /// <summary>
        /// Typed as object, so readers must cast to whatever type was stored here.
        /// </summary>
        public static object Context { get; set; }

        public static MainWindow MainWindow { get; set; }

        public static OptionsDialog OptionsDialog { get; set; }

        public static ImageRenderer ImageRenderer { get; set; }

        public static LayoutEngine LayoutEngine { get; set; }

        public static ProjectSettingsForm ProjectSettingsForm { get; set; }

        public static TopViewDockContent TopView { get; set; }

        public static ExportOptions ExportOptions { get; set; }

        public static LogSink LogSink { get; set; }

        public static ProjectPropertiesPanel ProjectPropertiesPanel { get; set; }

        public static DistributionPanelType DistributionPanelType { get; set; }

        public static FrequencyPlotSettings FrequencyPlotSettings { get; set; }

        public static IObjectCollection Objects { get; set; }

        public static IObjectCollection SelectedObjects { get; set; }

        /// <summary>
        /// Each Action property holds one delegate: plain assignment replaces any earlier handler,
        /// and invoking it while null throws NullReferenceException.
        /// </summary>
        public static Action RefreshRequested { get; set; }

        public static Action<int> ProgressChanged { get; set; }

        public static Action SaveCompleted { get; set; }

        public static Action ResetRequested { get; set; }

        public static TimeOfArrivalChart TimeOfArrivalChart { get; set; }

        public static NavigationHelper NavigationHelper { get; set; }

        public static LevelView LevelView { get; set; }

        public static object UserData { get; set; }

        public static IQueryObjectFactory QueryObjectFactory { get; set; }

        /// <summary>
        /// Null until ResetAll first runs, since it has no initializer.
        /// </summary>
        public static string CultureName { get; set; }

        /// <summary>
        /// ResetAll does not touch this flag, so it keeps its value across resets.
        /// </summary>
        public static bool IsBusy { get; set; }

        /// <summary>
        /// Set when the language comes from outside the stored settings (CultureName then holds
        /// it).
        /// </summary>
        public static bool HasCultureOverride { get; set; }

        /// <summary>
        /// Set when errors while the main window closes are to be swallowed.
        /// </summary>
        public static bool SuppressErrors { get; set; }

        public static void ResetAll()
        {
            Context = null;
            MainWindow = null;
            OptionsDialog = null;
            ImageRenderer = null;
            LayoutEngine = null;
            ProjectSettingsForm = null;
            TopView = null;
            ExportOptions = null;
            LogSink = null;
            ProjectPropertiesPanel = null;
            DistributionPanelType = null;
            FrequencyPlotSettings = null;
            Objects = null;
            SelectedObjects = null;
            RefreshRequested = null;
            ProgressChanged = null;
            SaveCompleted = null;
            ResetRequested = null;
            TimeOfArrivalChart = null;
            NavigationHelper = null;
            LevelView = null;
            UserData = null;
            QueryObjectFactory = null;
            CultureName = DefaultCultureName;
            HasCultureOverride = false;
            SuppressErrors = false;
            // These outside resets run only after every property in this class has been cleared.
            ProjectModel.ResetCurrent();
            BackgroundCalculator.Evaluator = null;
            ThemeManager.ResetAll();
            MainWindow.ResetSharedState();
            MainWindowHost.MainForm = (Form)null;
        }
    }
}
