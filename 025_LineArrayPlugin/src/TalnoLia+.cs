/*
 * Builds the sections of a project report, each a ReportSection that returns its elements from
 * ReportContent and its tag list from Tags. SoundSourceReport is the outer section: it lists
 * references to the project information, overview, distribution and global filter sections, then
 * one chapter per workspace view chosen by the view's runtime type, then the audience zone and
 * receiver sections. ProjectInformationReport in turn nests the noise, top-view and side-view
 * sections. Sections read shared project data from IDocumentContext, and mapping choices from the
 * static MainWindow.AppSettings, at the moment their content is built.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using BRASATRA.Focus;
using S4.Report.ReportModel;

namespace LineArrayPlugin
{
	/// <summary>
	/// Global filter chapter.
	/// </summary>
    class GlobalFilterReport : ReportSection
    {
        private readonly IVisibilityState visibilityState;
        private readonly ChannelSettingsReport channelSettingsReport;
        private readonly PageRenderer pageRenderer;
        private readonly FilterSettingsReport filterSettingsReport;

        public GlobalFilterReport(IDocumentContext context, IVisibilityState visibility)
        {
            this.visibilityState = visibility;
            // All three helpers are built from the same context.Options.Filter object, so the
            // table, the bitmap and the extra sections describe one set of filter options.
            this.channelSettingsReport = new ChannelSettingsReport(context.Options.Filter);
            this.pageRenderer = new PageRenderer(context.Options.Filter);
            filterSettingsReport = new FilterSettingsReport(context.Options.Filter);
        }

        protected override ICollection<IReportElement> ReportContent()
        {
            var chapters = new List<IReportElement>();
            // When the state is not visible an empty list is returned, so the chapter is left out
            // entirely rather than rendered as an empty block.
            if (this.visibilityState.IsVisible)
            {
                var chapter = BuildChapter();
                chapters.Add(chapter);
            }

            return chapters;
        }

        private ReportBlock BuildChapter()
        {
            // The panel puts the channel settings table in its left column and a 1000 by 400
            // bitmap from the page renderer, with an empty caption, in its right column.
            ReportPanel theChapter = new ReportPanel(0.65);
            theChapter.LeftColumn.Add(this.channelSettingsReport.BuildSettingsTable());
            theChapter.RightColumn.Add(new ImageElement((Image)this.pageRenderer.RenderBitmap(1000, 400), ""));
            var contents = new List<IReportElement>();
            contents.Add(theChapter);
            // The panel comes first, then the filter sections, and the whole list is wrapped in
            // one block titled with Strings.sent.
            contents.AddRange(this.filterSettingsReport.BuildSections());
            return new ReportBlock(Strings.sent, contents);
        }

        protected override IEnumerable<string> Tags()
        {
            return new List<string> { "GlobalFilter" };
        }
    }

    /// <summary>
    /// Project overview.
    /// </summary>
    class SoundSourceReport : ReportSection
    {
        private readonly DistributionReport distributionReport;
        private readonly ProjectInformationReport projectInformationReport;

        // Data from input
        private readonly IDocumentContext context;
        private readonly ReceiverReport receiverReport;

        private readonly IVisibilityState visibilityState;
        private readonly IResolver resolver;
        private readonly IRequestHandler requestHandler;
        private readonly IItemCollection2<ISectionItem> sectionItems;
        private readonly IRunner runner;
        private readonly IPluginLookup pluginLookup;
        private readonly AppServices services;

        public SoundSourceReport(IDocumentContext context, DistributionPanelType distributionPanel, TopViewDockContent topView, ExportOptions exportOptions, AppServices services)
        {
            this.services = services;
            this.context = context;
            // GetOptions is read once here, when the section is constructed, and handed to the
            // distribution section with its panel.
            distributionReport = new DistributionReport(distributionPanel, distributionPanel.GetOptions());
            projectInformationReport = new ProjectInformationReport(this.context, topView, services);
            receiverReport = new ReceiverReport(this.context, exportOptions);
            visibilityState = services.VisibilityState;
            resolver = services.Resolver;
            requestHandler = services.RequestHandler;
            runner = services.Runner;
            // The section item collection and plugin lookup come from the services members mwaq
            // and mwcy; the first is searched in CreateSourceChapters for loudspeaker sources.
            sectionItems = services.mwaq;
            pluginLookup = services.mwcy;
        }

        protected override ICollection<IReportElement> ReportContent()
        {

            // The fixed sections come first, in this order, with a ReportHeader2 between project
            // information and the overview. The overview and global filter sections are created
            // anew on each call, while the others are the instances built in the constructor.
            var chapters = new List<IReportElement>
            {
                new SectionReference(projectInformationReport),
                new ReportHeader2(),
                new SectionReference(new SoundSourceOverviewReport(context.Views)),
                new SectionReference(distributionReport),
                new SectionReference(new GlobalFilterReport(context, visibilityState))
            };

            // Each view adds its chapter in enumeration order. A view of an unsupported type
            // throws, which aborts the whole content build rather than skipping that view.
            foreach (IWorkspaceItem group in context.Views)
            {
                chapters.AddRange(CreateSourceChapters(group));
            }

            // The audience zone section is created fresh here; the receiver section closes the
            // list and adds nothing when there are no receivers.
            chapters.Add(new SectionReference(new AudienceZoneReport(context)));
            chapters.Add(new SectionReference(receiverReport));

            return chapters;
        }

        protected override IEnumerable<string> Tags()
        {
            return new List<string> { "project" };
        }

        /// <summary>
        /// Each source gets its own MessageCollection and a factory wrapping it, so messages raised
        /// while building one source's chapter stay with that chapter. The type tests run in order
        /// and the first match wins. The result holds exactly one chapter or the method throws.
        /// </summary>
        private IEnumerable<IChapterElement> CreateSourceChapters(IWorkspaceItem source)
        {
            var content = new List<IChapterElement>();

            var messages = new MessageCollection();
            var navigableReference = new SeverityMessagesReportFactory(messages);

            if (source is IToolWorkspace directReferenceSource)
            {
                var directRef = new LineArrayReport(directReferenceSource, visibilityState, new ReportBuilderFactory(), resolver,
                    navigableReference, messages, pluginLookup, services.LineArraySettings);
                content.Add(new SectionReference(directRef));
            }
            else if (source is ExternalSoundSource phasedArray)
            {
                var phasedArrayChapter = new SystemReportProvider(phasedArray, visibilityState, requestHandler, navigableReference, messages);
                content.Add(new SectionReference(phasedArrayChapter));
            }
            else if (source is LoudspeakerBox electroAcousticDevice)
            {
                // Single throws if no section item, or more than one, has the same Payload as the
                // source. If the match is not an IEnabledUnit, "as" yields null and that null is
                // passed on to the loudspeaker section.
                var enabledUnit = sectionItems.Items.Single(x => x.Payload == source.Payload) as IEnabledUnit;

                var eadChapter = new LoudspeakerReport(
                    electroAcousticDevice,
                    enabledUnit,
                    new SoundSourceViewFactory(),
                    new ConnectionChecker(),
                    visibilityState,
                    runner,
                    navigableReference,
                    messages);
                content.Add(new SectionReference(eadChapter));
            }
            else if (source is LinearArraySource arrayEad)
            {
                // The array content is looked up in the layout and its Clip is used twice, once
                // for the adapter and once for the section itself.
                var data = context.Layout.Find(arrayEad.Content).Clip;
                var pid = new SubArrayReportSection(new LinearSubArrayAdapter(data, new SystemDefinitionViewFactory()), data, new ConnectionChecker());
                content.Add(new SectionReference(pid));
            }

            else
            {
                // Reached for any view that matches none of the four types above.
                throw new ArgumentException("Not supported type of SoundSource.");
            }

            return content;
        }
     
    }

    /// <summary>
    /// Receivers
    /// </summary>
    class ReceiverReport : ReportSection
    {
        private readonly ExportOptions exportOptions;
        private readonly IDocumentContext context;

        public ReceiverReport(IDocumentContext context, ExportOptions exportOptions)
        {
            this.context = context;
            this.exportOptions = exportOptions;
        }

        protected override ICollection<IReportElement> ReportContent()
        {
            var content = new List<IReportElement>();

            // With no receivers the list stays empty, so neither the header nor the block appears.
            if (context.Strokes.Count > 0)
            {
                content.Add(new ReportHeader2());
                // The block is added to the list before it is filled; its title, table and map
                // image are set on the same instance afterwards.
                var chapter = new ReportBlock();
                content.Add(chapter);
                chapter.Title = Strings.selh;
                chapter.Append(CreateCoordinateTable());
                chapter.Append(CreateReceiverImage());
            }

            return content;
        }

        protected override IEnumerable<string> Tags()
        {
            return new List<string> { "Reiceiver" };
        }

        /// <summary>
        ///     Returns a picture with receiver locations - 600px wide.
        /// </summary>
        private ImageElement CreateReceiverImage()
        {
            // The receiver map is rendered at 600 by 250 and cast to Image, with no caption.
            return new ImageElement((Image)exportOptions.RenderReceiverMap(600, 250), "");
        }

        /// <summary>
        ///     Returns a table with receiver coordinates in the current units.
        /// </summary>
        private ReportTable CreateCoordinateTable()
        {
            // Create a table with all receivers.

            // First add header row
            var coordinates = new List<List<string>>();
            // The empty first header cell sits above the column of receiver labels, so every row
            // has four cells.
            var row = new List<string> { string.Empty, "X", "Y", "Z" };
            coordinates.Add(row);

            // Iterate through all receivers and add their coordinates
            foreach (ReceiverModel receiver in context.Strokes)
            {
                var cells = new List<string>();
                cells.Add(string.Format(Strings.seli, receiver.Number));
                // X and Y go through the coordinate converter before unit conversion, while Z is
                // only unit-converted. Each value is printed with two decimals and the unit
                // symbol, for example 3.456 becomes "3.46" followed by the symbol.
                cells.Add($"{DisplayUnits.ToDisplayLength(CoordinateConverter.ToDisplayX(receiver.Position.X)).ToString("0.00")} {DisplayUnits.LengthUnitSymbol}");
                cells.Add($"{DisplayUnits.ToDisplayLength(CoordinateConverter.ToDisplayY(receiver.Position.Y)).ToString("0.00")} {DisplayUnits.LengthUnitSymbol}");
                cells.Add($"{DisplayUnits.ToDisplayLength(receiver.Z).ToString("0.00")} {DisplayUnits.LengthUnitSymbol}");
                coordinates.Add(cells);
            }

            // Creates the table from acquired values
            var receiverTable = new ReportTable(coordinates.Count, coordinates[0].Count);
            for (int i = 0; i < coordinates.Count; i++)
            {
                for (int j = 0; j < coordinates[0].Count; j++)
                {
                    // Row 0 gets header style. Column 0 of the other rows gets a light grey fill,
                    // the receiver's colour and a bold border. Row i belongs to context.Strokes[i
                    // - 1] because of the header offset, which matches the order the rows were
                    // filled in. All other cells keep the default style.
                    if (i == 0)
                        receiverTable.SetCellStyle(i, j,
                             new TableCellStyle(CellType.Header));
                    else if (j == 0)
                        receiverTable.SetCellStyle(i, j,
                            new TableCellStyle(Color.FromArgb(255, 220, 220, 220),
                                ReceiverColorProvider.GetReceiverColor(context.Strokes[i - 1].Number, false, false, false),
                                BorderStyle2.Bold));

                    receiverTable.SetCellText(i, j,
                        new TableCellText(coordinates[i][j]));
                }
            }

            receiverTable.BorderWidth = 1;
            receiverTable.Layout = TableLayout.Left;
            receiverTable.FitToPage = true;
            return receiverTable;
        }
    }

    /// <summary>
    /// Sideview of the project.
    /// </summary>
    class SideViewReport : ReportSection
    {
        private const int ImageWidth = 800;

        private readonly SideViewBitmapRenderer renderer;
        private readonly IDocumentContext context;

        public SideViewReport(IPositionHolder positionHolder, ApplicationContext applicationContext, ColorSpectrumModel colorSpectrum, IDocumentContext context, ICollection<ChildItem> childItems)
        {
            this.context = context;

            // The parameters passed to the bitmap renderer and the settings model given to the
            // EnableMonitor are two separate MappingSettingsModel instances.
            IParameterSet parameters = new MappingSettingsModel();
            IReadyState readyState = new EnableMonitor(new MappingSettingsModel(), context, colorSpectrum);
            IImageFactory imageFactory = new BitmapRenderer(context, colorSpectrum, parameters);
            IBitmapFactory bitmapFactory = new SystemRenderer(applicationContext, positionHolder, childItems);
            ReportFactoryBase.ViewMetrics metrics = new ReportFactoryBase.DefaultViewMetrics();
            // The side-view renderer combines the system bitmap factory, the side projection, the
            // ready state, the image factory and the default view metrics.
            renderer = new SideViewBitmapRenderer(bitmapFactory, new SideViewProjection(), readyState, imageFactory, metrics);
        }

        protected override ICollection<IReportElement> ReportContent()
        {
            // Only the width, 800, is given; the renderer decides the height.
            var sideViewImage = renderer.RenderWithWidth(ImageWidth);
            // The caption is filled from Strings.selt with the workspace label only when a
            // workspace exists; otherwise it is empty.
            var caption = context.Workspace != null ? string.Format(Strings.selt, context.Workspace.Label) : "";
            var chapter = new ImageElement((Image)sideViewImage, caption, 1f);
            return new List<IReportElement>() { chapter };
        }

        protected override IEnumerable<string> Tags()
        {
            return new List<string> { "SideView" };
        }
    }

    /// <summary>
    /// Noise Information chapter
    /// </summary>
    class NoiseInformationReport : ReportSection
    {
        private readonly IDocumentContext context;

        public NoiseInformationReport(IDocumentContext context)
        {
            this.context = context;
        }

        protected override ICollection<IReportElement> ReportContent()
        {
            // The first row holds the two header texts, then one row per band follows, with the
            // level at one decimal and " db", so 42.36 becomes "42.4 db".
            var data = new List<string[]>
            {
                new string[] {Strings.seju, Strings.sekp }
            };

            foreach (NoiseBand noiseInformation in context.Settings.Bands)
            {
                data.Add(new string[] { noiseInformation.Name, $"{noiseInformation.Level.ToString("0.0")} db" });
            }

            var dataTable = new ReportTable(data.Count, 2);
            // Only cell (0, 1) is styled here; the loop styles column 0 of every row as a header,
            // so row 0 ends up fully in header style.
            dataTable.SetCellStyle(0, 1,
                new TableCellStyle(CellType.Header));

            for (int row = 0; row < dataTable.RowCount; row++)
            {
                dataTable.SetCellStyle(row, 0,
                    new TableCellStyle(CellType.Header));

                var currentCellLabel = new TableCellText(data[row][0]);

                dataTable.SetCellText(row, 0, currentCellLabel);

                var currentCellValue = new TableCellText(data[row][1]);

                dataTable.SetCellText(row, 1, currentCellValue);
            }

            return new List<IReportElement>() { dataTable };

        }

        protected override IEnumerable<string> Tags()
        {
            return new List<string> { "noise-information" };
        }
    }

    /// <summary>
    /// Project information chapter
    /// </summary>
    class ProjectInformationReport : ReportSection
    {
        private readonly TopViewReport topViewReport;
        private readonly NoiseInformationReport noiseInformationReport;

        // Data from input
        private readonly IDocumentContext context;
        private readonly SideViewReport sideViewReport;

        internal ProjectInformationReport(IDocumentContext context, TopViewDockContent topView, AppServices services)
        {
            this.context = context;
            topViewReport = new TopViewReport(topView);
            sideViewReport = new SideViewReport(services.PositionHolder, services.ApplicationContext, services.ColorSpectrum, this.context, services.ChildItems);
            noiseInformationReport = new NoiseInformationReport(context);
        }

        protected override ICollection<IReportElement> ReportContent()
        {
            // The block holds, in order: the information table, the optional noise section, a
            // notice, the top view, another notice and the side view.
            var chapter = new ReportBlock(Strings.sele, new List<IReportElement>());

            var projectInformation = CreateInformationTable();
            chapter.Append(projectInformation);

            // The noise section is included only when the weighting setting is 2, the same
            // condition that adds the noise type row to the information table.
            if (MainWindow.AppSettings.MappingSettingsWeighting == 2)
                chapter.Append(new SectionReference(noiseInformationReport));


            chapter.Append(new NoDataNotice(25));
            chapter.Append(new SectionReference(topViewReport));
            chapter.Append(new NoDataNotice(25));

            chapter.Append(new SectionReference(sideViewReport));
            return new List<IReportElement> { chapter };
        }

        protected override IEnumerable<string> Tags()
        {
            return new List<string> { "projectInformation" };
        }

        private ReportTable CreateInformationTable()
        {
            var listedData = new List<string[]>();
            listedData.Add(new string[] { Strings.self + ":", context.Version });
            // The date uses the current culture's long date pattern, and its first character is
            // upper-cased while the rest is kept.
            var date = DateTime.Now.ToString("D");
            listedData.Add(new string[] { Strings.seji + ":", $"{date.Substring(0, 1).ToUpper()}{date.Substring(1)}" });
            listedData.Add(new string[] { Strings.seit + ":", context.Name });

            // The path and author rows are skipped only for an empty string; a null value is not
            // equal to "" and still adds a row.
            if (context.Path != "")
                listedData.Add(new string[] { Strings.sejg + ":", context.Path });

            if (context.Author != "")
                listedData.Add(new string[] { Strings.seks + ":", context.Author });

            // context.Height is shown through ToDisplayTemperature with one decimal, followed by
            // the temperature unit.
            listedData.Add(new string[] { Strings.semh + ":", $"{DisplayUnits.ToDisplayTemperature(context.Height):F1}{DisplayUnits.TemperatureUnit}" });

            var humidityUnit = "";
            // The text of the first premium tier whose Value is within 1e-11 of context.Width is
            // used; with no match the cell stays empty. The standard tiers are matched against
            // context.Scale the same way below.
            foreach (PriceTier item in PriceTierCatalog.GetPremiumTiers())
            {
                if (Math.Abs(item.Value - context.Width) < 0.00000000001)
                {
                    humidityUnit = item.Text;
                    break;
                }
            }
            listedData.Add(new string[] { Strings.selc + ":", humidityUnit });

            var pressureUnit = "";
            foreach (PriceTier item in PriceTierCatalog.GetStandardTiers())
            {
                if (Math.Abs(item.Value - context.Scale) < 0.00000000001)
                {
                    pressureUnit = item.Text;
                    break;
                }
            }
            listedData.Add(new string[] { Strings.sekc + ":", pressureUnit });

            var modeChosen = "";

            var bands = new BandSet(7.8125, 3, 75); 
            // The configured mapping frequency is located in this band set by IndexOf, and that
            // index is formatted back to frequency text.
            var frequency = ((BandFrequencies)bands).FormatFrequency(bands.IndexOf(MainWindow.AppSettings.MappingSettingsFrequency), true);

            // The bandwidth setting picks the suffix; case 3 shows only Strings.sejd, without the
            // frequency, and any other value adds nothing. For example, bandwidth 1 with weighting
            // 0 gives the frequency, then Strings.seku in brackets, then " - " and Strings.sekt.
            switch (MainWindow.AppSettings.MappingSettingsBandwidth)
            {
                case 0:
                    modeChosen += $"{frequency} ({Strings.semi})";
                    break;
                case 1:
                    modeChosen += $"{frequency} ({Strings.seku})";
                    break;
                case 2:
                    modeChosen += $"{frequency} ({Strings.semj})";
                    break;
                case 3:
                    modeChosen += $"{Strings.sejd}";
                    break;
                case 4:
                    modeChosen += $"{frequency} ({Strings.semp})";
                    break;
                default:
                    break;
            }
            switch (MainWindow.AppSettings.MappingSettingsWeighting)
            {
                case 0:
                    modeChosen += " - " + Strings.sekt;
                    break;
                case 1:
                    modeChosen += " - " + Strings.seix;
                    break;
                case 2:
                    modeChosen += " - " + Strings.selw;
                    break;
                default:
                    break;
            }

            // In relative mode the range in dB is formatted through Strings.sekn and appended
            // after a space.
            if (MainWindow.AppSettings.MappingSettingsRelative)
                modeChosen += $" {string.Format(Strings.sekn, MainWindow.AppSettings.MappingSettingsRelativeRangeDb)}";

            listedData.Add(new string[] { Strings.sekm + ":", modeChosen });


            // The noise type row exists only for weighting 2. The orientation maps Unspecified to
            // sejd, Vertical to seku and Horizontal to semi; any other value leaves the cell
            // empty.
            if (MainWindow.AppSettings.MappingSettingsWeighting == 2)
            {
                var noiseType = "";
                switch (context.Settings.Orientation)
                {
                    case Orientation2.Unspecified:
                        noiseType = Strings.sejd;
                        break;
                    case Orientation2.Vertical:
                        noiseType = Strings.seku;
                        break;
                    case Orientation2.Horizontal:
                        noiseType = Strings.semi;
                        break;
                    default:
                        break;
                }
                listedData.Add(new string[] { Strings.sekq + ":", noiseType });
            }

            // The table has one row per entry and two columns, and the label column is styled as a
            // header.
            var dataTable = new ReportTable(listedData.Count, 2);
            for (int row = 0; row < listedData.Count; row++)
            {
                var currentCell = new TableCellText(listedData[row][0]);
                dataTable.SetCellText(row, 0, currentCell);
                currentCell = new TableCellText(listedData[row][1]);
                dataTable.SetCellText(row, 1, currentCell);
                dataTable.SetCellStyle(row, 0,
                    new TableCellStyle(CellType.Header));
            }
            return dataTable;
        }
    }
}
