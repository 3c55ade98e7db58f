using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using LineArrayPlugin;
using Xunit;

public class MappingTests
{
    /// <summary>A new project as the main window makes it, with the system definitions behind it.</summary>
    internal static ProjectModel NewProject(out SystemDefinitionRepository systemDefinitions, out IObjectCollection selection)
    {
        var projectInfo = LineArrayPlugin.ServiceLocator.GetServices();
        var database = new DatabaseService("net.tcp://localhost:0/t", Path.GetTempPath());
        systemDefinitions = new SystemDefinitionRepository(new ErrorReporter(new ImportContext(projectInfo, database)), database, new SystemDefinitionConverter());
        SystemDefinitionRepository.Current = systemDefinitions;
        selection = new StateStoreImpl();
        var project = new ProjectModel(selection, new AudienceZoneState(), new MainWindowHost(), new CalculationSettings(), systemDefinitions, new SpectrumSettings(), projectInfo.Author, new ItemFactory(projectInfo));
        ProjectModel.Current = project;
        return project;
    }

    /// <summary>A system-definition file's entry, as an import reads it.</summary>
    internal static IArchiveEntry Definition(string fileName, params string[] lines)
    {
        string logo;
        using (var bitmap = new Bitmap(20, 10))
        using (var stream = new MemoryStream())
        {
            bitmap.Save(stream, ImageFormat.Png);
            logo = Convert.ToBase64String(stream.ToArray());
        }
        return SystemFileLoader.LoadSystemBytes(Encoding.UTF8.GetBytes(string.Join("\n", lines.Concat(new[] { "logo = " + logo }))), fileName);
    }

    /// <summary>
    /// One flat box (100 dB at 1 m) standing at the origin, built as the source factory builds it
    /// below the licence check (which refuses every source here).
    /// </summary>
    private static IWorkspaceItem NewBox(ProjectModel project, SystemDefinitionRepository systemDefinitions,
        IObjectCollection selection)
    {
        var tile = systemDefinitions.Wrap(Definition("P1.gll", "name = P1", "manufacturer = Acme", "kind = loudspeaker", "box = P1, 100"), true);
        var placement = (RenderContext)project.Canvas.Settings;
        var reference = new ChannelInfo2(1, true, placement.StartOffset);
        reference.Channels[0].SetSpectrum((SoundPath)placement.Spectrum.Clone());
        reference.Refresh();
        return new SoundSourceBuilderFactory(new ChainFactory(), new ExportDialogImpl(), new MessageBoxFactory()).Build(tile,
            new ImplementationCreator().CreateGroup(SystemDefinitionRepository.GetAcousticModel(tile.Data.Data)), placement,
            new FilterStage(project.Options, reference).OutputBuffer, reference, project.Options, selection);
    }

    [Fact]
    public void TheLevelOfOneSourceOverOneZoneFallsSixDecibelsPerDoublingOfDistance()
    {
        var mapped = MapAZoneInFrontOfABox(new SummationSettingsDataObject(new SoundPressureSettings()));
        Assert.NotNull(mapped);

        // Level + 20 lg(distance) is the same everywhere: a point twice as far is 6.02 dB lower.
        var reduced = mapped.Select(point => point.Levels[0] + 20 * Math.Log10(Math.Sqrt(point.Position.X * point.Position.X + point.Position.Y * point.Position.Y + point.Position.Z * point.Position.Z))).ToList();
        Assert.All(reduced, value => Assert.InRange(value, reduced[0] - 0.01, reduced[0] + 0.01));
    }

    [Fact]
    public void ASummationLimitAtTheLowestFrequencyStillMapsTheZone()
    {
        // Options: complex summation on, its limit frequency (0 Hz) nearest the lowest band.
        Assert.NotNull(MapAZoneInFrontOfABox(new SummationSettingsDataObject(Fake.Of<IValueSource>(("IsLocked", true), ("Value", 0.0)))));
    }

    /// <summary>
    /// One flat box at the origin, mapped over a zone 2 m to 18 m in front of it as
    /// ZoneMappingAggregator maps it: the zone's projection, the grid sink filling its mapping
    /// points, and a direct-sound calculation chain over them. Gives the mapped points once each
    /// has a level, or null when that takes longer than 30 s.
    /// </summary>
    private static List<BeamMarker> MapAZoneInFrontOfABox(SummationSettingsDataObject summation)
    {
        var project = NewProject(out var systemDefinitions, out var selection);
        project.ydqy = new List<IWorkspaceItem> { NewBox(project, systemDefinitions, selection) };
        // The zone is added as the top view adds one.
        var zone = AudienceZoneState.CreateZone("Rectangle");
        zone.Drag(new PointF(2, -2), new PointF(18, 2), null, false);
        project.Diagram.Add(zone);

        var gui = new ReportFactoryBase.GuiFrameworkImpl();
        var view = new AcousticZoneViewModel(zone);
        var points = new EmptyDataObjectProvider().GetChannels();
        var levels = new LevelSpectraDataObjectFactory(gui).CreateWorker();
        var calculated = new ManualResetEventSlim();
        List<BeamMarker> mapped = null;
        levels.Started += () =>
        {
            var items = levels.Items.ToList();
            if (!calculated.IsSet && points.Items != null && points.Items.Count > 4 && items.Count == points.Items.Count && items.All(point => point.Levels.Length > 0 && point.Levels[0] > -100))
            {
                mapped = items;
                calculated.Set();
            }
        };
        var calculations = new SpectrumMappingCalculationFactory(new ProjectStateObserver(project), new ProjectDataObject(project), new TransferFunctionMultiplier(), summation, gui);
        using (var surface = (IDisposable)new ZoneProjectorFactory(gui).Create(view.Children.Single(), view))
        using (var grid = (IDisposable)new LinkedDataObjectFactory(new NotifyingDataObject(new HighestLevelIntervalModel())).MergeChannels((IChannelReader)surface, points))
        using (new DirectSoundSimulationFactory(calculations, new AcousticSourceFactory(), project).Start(new MappingSettingsDataObject(new MappingSettingsModel { IsMuted = true }),
            points, levels, new ProgressTracker(), new CachedCalculatorFactory(new LruCalculationCacheFactory(), new NullCalculationCacheFactory()).CreateFactory(), true, ThreadPriority.BelowNormal))
        {
            return calculated.Wait(30000) ? mapped : null;
        }
    }

    [Fact]
    public void AResultWithAnInputSkippedIsNotKeptForTheNextCalculation()
    {
        var project = NewProject(out var systemDefinitions, out var selection);
        var box = NewBox(project, systemDefinitions, selection);
        // The box as a worker reads it while a pitch change rebuilds its paths: first the key of
        // its input from before the rebuild (keys are compared by reference), then its keys.
        var stale = new[] { new SurfaceMaterial("Array 1") };
        var keyed = (IKeyedCollection)box;
        var source = Fake.Of<IKeyedCollection>(("Keys", (Func<IEnumerable<SurfaceMaterial>>)(() => stale ?? keyed.Keys)),
            ("Insert", (Func<SurfaceMaterial, IEnumerable<Point3D>, Spectrum, IPathRef, PathCandidate>)keyed.Insert),
            ("Payload", box));

        // A point 10 m in front, calculated twice at the same pose as SpectrumMappingCalculation asks.
        var inputs = new SpectraAndDelays(box.Cursor, box.Anchor);
        var calculator = new CachedCalculatorFactory(new LruCalculationCacheFactory(), new NullCalculationCacheFactory())
            .CreateFactory();
        var point = new List<BeamMarker> { new BeamMarker(new Vector32(10, 0, 0), default, null) };
        Func<double> level = () => calculator.Prepare(source, point, inputs.SpectraDataObject.Spectra.First().Frequencies,
            inputs.SpectraDataObject.Spectra, inputs.SoundSourceDelays.GetValues(), new ProjectStateObserver(project).Bounds,
            new ProjectDataObject(project).Value).Levels[0][0].kypu;
        Assert.Equal(0, level());
        // The next one, with the box's own key, computes the level anew: 100 dB at 1 m is 80 dB at 10 m.
        stale = null;
        Assert.Equal(80, 20 * Math.Log10(level()), 2);
    }
}
