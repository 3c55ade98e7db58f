using System;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using LineArrayPlugin;

/// <summary>
/// The main window as Program.Start builds and shows it, on the local database service's launcher
/// (Program.Main's project node), for driving its own menu items and handlers as a user does.
/// An error a handler raises in the message loop is thrown again from the next Pump.
/// Disposing closes the window as File > Exit does, answering No to the save-changes prompt.
/// </summary>
internal sealed class MainWindowSession : IDisposable
{
    private Exception error;

    public MainWindowSession()
    {
        RuntimeHelpers.RunClassConstructor(typeof(ProgramParts).TypeHandle);
        ThemeManager.SetThemeLoader(new ThemeLoader());
        Application.ThreadException += OnThreadException;
        Window = new MainWindow(new DatabaseServiceLauncher(new UserSettingsStore(), new RegistryValueReader(), new LogWriter()));
        GlobalState.MainWindow = Window;
        Window.Show();
        Pump();
    }

    public MainWindow Window { get; }

    /// <summary>The project the window works on.</summary>
    public ProjectModel Project => Field<ProjectModel>("project");

    /// <summary>A field of the window (a menu item, a view, a service).</summary>
    public T Field<T>(string name)
    {
        return (T)typeof(MainWindow).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(Window);
    }

    /// <summary>Clicks a menu item of the window, as a user does (a hidden or disabled item does nothing).</summary>
    public void Click(string menuItem)
    {
        Field<ToolStripItem>(menuItem).PerformClick();
        Pump();
    }

    /// <summary>Calls one of the window's own methods (a handler of a hidden item or a shortcut).</summary>
    public object Call(string method, params object[] arguments)
    {
        var found = typeof(MainWindow).GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
            .Single(m => m.Name == method && m.GetParameters().Length == arguments.Length);
        object result;
        try
        {
            result = found.Invoke(Window, arguments);
        }
        catch (TargetInvocationException e)
        {
            throw e.InnerException;
        }
        Pump();
        return result;
    }

    /// <summary>
    /// A source of the definition, made by the source factory that the licence check wraps
    /// (LicensedSourceFactory refuses every source here); with objects, by the factory's overload
    /// that takes them.
    /// </summary>
    public IWorkspaceItem NewSource(IArchiveEntry definition, IObjectCollection objects = null)
    {
        var project = Project;
        var placement = (RenderContext)project.Canvas.Settings;
        var reference = new ChannelInfo2(1, true, placement.StartOffset);
        reference.Channels[0].SetSpectrum((SoundPath)placement.Spectrum.Clone());
        reference.Refresh();
        var factory = Field<AppContainer>("container").GetContainer().Resolve<IInstantiator>();
        var output = new FilterStage(project.Options, reference).OutputBuffer;
        return objects == null ? factory.Create(definition, placement, output, reference, project.Options)
            : factory.Create(definition, placement, output, reference, project.Options, objects);
    }

    /// <summary>Adds a source to the window's project, as Edit > Add line array adds it.</summary>
    public void Add(IWorkspaceItem source)
    {
        Xunit.Assert.True(Project.Layout.vgns(source, null));
        Project.Attach(Window, source);
        Pump();
    }

    /// <summary>Lets the window handle its pending messages (painting, layout, timers).</summary>
    public void Pump()
    {
        for (int i = 0; i < 5; i++)
        {
            Application.DoEvents();
        }
        var raised = error;
        error = null;
        if (raised != null)
        {
            throw new InvalidOperationException("The main window raised an error", raised);
        }
    }

    public void Dispose()
    {
        try
        {
            ModalWindows.Answer(DialogResult.No, () => Window.Close());
            Pump();
        }
        finally
        {
            Application.ThreadException -= OnThreadException;
            GlobalState.ResetAll();
        }
    }

    private void OnThreadException(object sender, System.Threading.ThreadExceptionEventArgs e)
    {
        error = error ?? e.Exception;
    }
}
