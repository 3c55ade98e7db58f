using System;
using System.IO;
using System.Windows.Forms;
using LineArrayPlugin;

/// <summary>
/// The objects the main window joins at its start (Program.Start, the MainWindow constructor and
/// InitializeViews), with the local database service started by its launcher (Program.Main's
/// project node).
/// </summary>
internal class ProgramParts : IDisposable
{
    private readonly DatabaseServiceLauncher launcher;

    static ProgramParts()
    {
        ResourceLoader.LoadResources();
        AppInitializer.InitializeModules();
    }

    public ProgramParts()
    {
        // As each start sets it (Program.Start): closing the main window lets go of the themes.
        ThemeManager.SetThemeLoader(new ThemeLoader());
        launcher = new DatabaseServiceLauncher(new UserSettingsStore(), new RegistryValueReader(), new LogWriter());
        launcher.Deactivate();
        Database = launcher.Owner;
        ProjectInfo = LineArrayPlugin.ServiceLocator.GetServices();
        Queries = new ErrorReporter(new ImportContext(ProjectInfo, Database));
        Converter = new SystemDefinitionConverter();
        SystemDefinitions = new SystemDefinitionRepository(Queries, Database, Converter);
        Project = NewProject();
    }

    public DatabaseService Database { get; }
    public IProjectInfo ProjectInfo { get; }
    public ErrorReporter Queries { get; }
    public SystemDefinitionConverter Converter { get; }
    public SystemDefinitionRepository SystemDefinitions { get; }
    public ProjectModel Project { get; }

    public void Dispose()
    {
        launcher.Activate();
    }

    /// <summary>Makes the project and its system definitions the ones the program's parts read
    /// (ProjectModel.Current, SystemDefinitionRepository.Current).</summary>
    public ProjectModel MakeCurrent()
    {
        ProjectModel.Current = Project;
        SystemDefinitionRepository.Current = SystemDefinitions;
        return Project;
    }

    public ProjectModel NewProject()
    {
        return new ProjectModel(new StateStoreImpl(), new AudienceZoneState(), new MainWindowHost(), new CalculationSettings(), SystemDefinitions, new SpectrumSettings(), ProjectInfo.Author, new ItemFactory(ProjectInfo));
    }

    /// <summary>The application's container, every component registered (AppContainer.ResolveRoot
    /// without resolving AppServices).</summary>
    public AppContainer Container()
    {
        var container = new AppContainer(global::ServiceLocator.riwg(), ThemeManager.ActiveTheme, Project, new UndoRedoHandler(), new MappingToggleState(), new StateStoreImpl(), new StateStoreImpl(), new StateStoreImpl(),
            new ColorSpectrumModel(ProjectInfo, ThemeManager.ActiveTheme), Project.Diagram, new ToolStripStatusLabel(), () => { }, Project.MappingBitmaps, Project.Calculator, ProjectInfo, Database, new LogoPanel(), Queries, Converter, SystemDefinitions, new ActionDispatcher(kind => { }));
        container.RegisterAll();
        return container;
    }
}
