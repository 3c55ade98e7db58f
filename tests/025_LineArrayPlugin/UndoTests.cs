using System;
using LineArrayPlugin;
using Xunit;

// The program's parts share static state (the theme, the database, the definitions' caches): one at a time.
[Collection("Program parts")]
public class UndoTests : IDisposable
{
    private readonly DatabaseServiceLauncher launcher;
    private readonly ProjectModel project;
    private readonly UndoRedoHandler history;

    // The project and its undo history as MainWindow builds and joins them (its constructor and
    // InitializeCalculation); Edit > Undo and Redo run the history's nllw and nllv.
    public UndoTests()
    {
        launcher = new DatabaseServiceLauncher(new UserSettingsStore(), new RegistryValueReader(), new LogWriter());
        launcher.Deactivate();
        DatabaseService database = launcher.Owner;
        IProjectInfo projectInfo = LineArrayPlugin.ServiceLocator.GetServices();
        ImportContext importContext = new ImportContext(projectInfo, database);
        ErrorReporter errorReporter = new ErrorReporter((ErrorReporterBase)importContext);
        SystemDefinitionRepository systemDefinitions = new SystemDefinitionRepository(errorReporter, database, new SystemDefinitionConverter());
        project = new ProjectModel(new StateStoreImpl(), new AudienceZoneState(), new MainWindowHost(), new CalculationSettings(),
            systemDefinitions, new SpectrumSettings(), projectInfo.Author, new ItemFactory(projectInfo));
        history = new UndoRedoHandler();
        history.SaveStateCallback = new ProjectRecord(project.CreateSavedState);
        history.RestoreStateCallback = new ProjectDataLoader(project.LoadFromBytes);
        // ApplyLoadedProject: the start project is the only state.
        history.nllu();
    }

    public void Dispose()
    {
        launcher.Activate();
    }

    [Fact]
    public void PluginRestorePointsInsideACompoundOperationAreOneStep()
    {
        double temperature = project.Height;
        UndoHistoryAdapter plugins = new UndoHistoryAdapter(history);
        history.nlma();
        project.Height = temperature + 5d;
        plugins.CreateRestorePoint("temperature", "");
        project.Version = "Hall B";
        plugins.CreateRestorePoint("title", "");
        history.nlmb();

        history.nllw();
        Assert.Equal(temperature, project.Height);
        Assert.NotEqual("Hall B", project.Version);
        Assert.False(history.vypd);

        // A new change after undo drops what could be redone.
        project.Path = "Acme";
        plugins.CreateRestorePoint("company", "");
        Assert.False(history.vypc);
    }

    [Fact]
    public void UndoRemovesAnAddedZoneAndRedoBringsItBackUnderItsId()
    {
        int zones = project.Diagram.Count;
        AudienceZoneBase zone = AudienceZoneState.CreateZone("Trapezoid");
        project.Diagram.Add(zone);
        history.nlly();

        history.nllw();
        Assert.Equal(zones, project.Diagram.Count);

        // MainWindow's RunUndoRedo selects again by Id after the reload.
        history.nllv();
        Assert.Equal(zones + 1, project.Diagram.Count);
        project.SelectById(zone.Id);
        Assert.Same(project.Diagram.Nodes[zones], project.Parameters);
        Assert.IsType<TrapezoidZone>(project.Parameters);
    }
}
