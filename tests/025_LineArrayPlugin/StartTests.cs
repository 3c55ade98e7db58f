using System;
using System.Linq;
using System.Windows.Forms;
using LineArrayPlugin;
using WeifenLuo.WinFormsUI.Docking;
using Xunit;

[Collection("Program parts")]
public class StartTests
{
    // Program.Start as Main runs it, twice (the second start restores the layout the first saved at
    // exit): each opens the main window with its menus and docked views, and closing it ends the start.
    [Fact]
    public void TheStartOpensTheMainWindowWithItsMenusAndDockedViewsEachTime()
    {
        for (int start = 0; start < 2; start++)
        {
            var (menus, views) = StartAndClose("Program.exe");
            Assert.Equal(4, menus);
            Assert.Contains(views, v => v is TopViewDockContent);
            Assert.Contains(views, v => v is ProjectPropertiesPanel);
        }
    }

    // --reset-settings puts the saved settings back to their defaults before the window opens,
    // also when none has been read yet, as at a new start (Reload forgets the values read).
    [Fact]
    public void ResetSettingsRestoresTheDefaults()
    {
        bool filterVisible = MainWindow.AppSettings.ExpertMode_FilterVisible;
        try
        {
            MainWindow.AppSettings.ExpertMode_FilterVisible = !filterVisible;
            MainWindow.AppSettings.Save();
            MainWindow.AppSettings.Reload();
            StartAndClose("Program.exe", "--reset-settings");
            MainWindow.AppSettings.Reload();
            Assert.False(MainWindow.AppSettings.ExpertMode_FilterVisible);
        }
        finally
        {
            MainWindow.AppSettings.ExpertMode_FilterVisible = filterVisible;
            MainWindow.AppSettings.Save();
        }
    }

    private static (int Menus, IDockContent[] Views) StartAndClose(params string[] arguments)
    {
        (int, IDockContent[]) shown = (0, null);
        Exception error = null;
        void CloseWhenShown(object sender, EventArgs e)
        {
            var window = GlobalState.MainWindow;
            if (window != null && window.Visible && shown.Item2 == null)
            {
                shown = (window.MainMenuStrip.Items.Count, ((DockPanel)typeof(MainWindow).GetField("dockPanel", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(window)).Contents.ToArray());
                window.Close();
            }
        }
        void Record(object sender, System.Threading.ThreadExceptionEventArgs e) => error = error ?? e.Exception;
        Application.Idle += CloseWhenShown;
        Application.ThreadException += Record;
        try
        {
            Program.Start(arguments, new DatabaseServiceLauncher(new UserSettingsStore(), new RegistryValueReader(), new LogWriter()));
        }
        finally
        {
            Application.Idle -= CloseWhenShown;
            Application.ThreadException -= Record;
        }
        Assert.Null(error);
        Assert.NotNull(shown.Item2);
        return shown;
    }
}
