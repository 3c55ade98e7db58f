/*
 * Builds the report section for one line-array workspace. ReportContent assembles a titled block
 * with an overview panel (a parameter table beside a rendered side view), a per-element table, an
 * optional settings table, a filter section and a resolved table report, then appends any sections
 * contributed by plugins. Every table builder reads the same IToolWorkspace held in source, so
 * each call reflects its state at report time. The element and settings tables share one ordering
 * rule: for a flown configuration, elements run from index 0 with the frame row first; otherwise
 * indices run backwards and the frame row comes last. AdditionalContentLoader runs before any
 * content is added, because whether plugin sections exist decides whether the workspace content
 * gets its own nested block.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using BRASATRA.Drawing.TwoD.GuiInterfaces;
using BRASATRA.Drawing.Themes;
using BRASATRA.Focus;
using BRASATRA.Focus.Model;
using S4.Plugin;
using S4.Plugin.Report;
using S4.Report;
using S4.Report.ReportModel;
using Image = System.Drawing.Image;

namespace LineArrayPlugin
{
  using System.Linq;

  internal class LineArrayReport : ReportSection
  {
    private const double RadToDeg = 57.29577951308232;

    /// <summary>
    /// Created once in the constructor from the surface palette and visibility state, so every
    /// ReportContent call references this same section.
    /// </summary>
    private readonly ReportSection filterSection;

    private readonly IToolWorkspace source;

    private readonly IResolver resolver;

    private readonly ITableBuilder tableBuilder;

    private readonly S4.Report.IElementFactory elementFactory;
    private readonly IPluginLookup pluginLookup;
    private readonly IFactory documentFactory;

    public LineArrayReport(IToolWorkspace workspace, IVisibilityState visibility, ITableProvider tableProvider, IResolver resolver,
                ITableBuilder tableBuilder, S4.Report.IElementFactory elementFactory, IPluginLookup pluginLookup, IFactory documentFactory)
    {
      this.documentFactory = documentFactory;
      this.elementFactory = elementFactory;

      this.pluginLookup = pluginLookup;

      this.tableBuilder = tableBuilder;

      this.resolver = resolver;

      source = workspace;

      this.filterSection = tableProvider.CreateReport(workspace.Surface.Palette, visibility);
    }

    protected override ICollection<IReportElement> ReportContent()
    {
      // Plugins are queried again on each ReportContent call rather than once per report object.
      var genericSections = new AdditionalContentLoader(source, pluginLookup, documentFactory);

      var soundSource = elementFactory.CreateBlock();
      soundSource.Title = String.Format("{0} - {1}", Strings.selx, source.Label);
      // current is the block that receives the workspace content; it is the outer block unless
      // extra sections force a nested one.
      var current = soundSource;

      // When any plugin document reports InSection, the workspace content moves into a child block
      // titled Strings.sens, so the plugin sections appended later sit beside it inside the outer
      // block.
      if (genericSections.HasSectionContent)
      {
        var theseSections = this.elementFactory.CreateBlock();
        theseSections.Title = Strings.sens;
        soundSource.Add(theseSections);
        current = theseSections;
      }
      current.Add(this.CreateOverviewPanel());

      current.Add(this.CreateElementTable());
      // The settings table is added only when the workspace validates.
      if (source.Validate())
      {
        current.Add(this.CreateSettingsTable());
      }
      current.Add(new SectionReference(this.filterSection));

      // The resolver maps the workspace to a title, and tableBuilder turns that title into a
      // separate section that is referenced here.
      var title = this.resolver.Resolve(source);
      var image = this.tableBuilder.CreateReport(title);

      current.Add(new SectionReference(image));
      // Plugin sections go into the outer block after the content, whether or not any of them set
      // InSection.
      foreach (var soundSection in genericSections.Sections)
      {
        soundSource.Add(soundSection);
      }

      // The header element comes first, then the single outer block.
      return new List<IReportElement>
             {
               new ReportHeader2(),
               soundSource
             };
    }

    protected override IEnumerable<string> Tags()
    {
      return new List<string>
             {
               "LineArray"
             };
    }

    /// <summary>
    /// Half-width panel: the parameter table fills the left column and a 350-pixel-wide side view
    /// fills the right.
    /// </summary>
    private ReportPanel CreateOverviewPanel()
    {
      ReportPanel left = new ReportPanel(0.5);
      ReportTable parameters = this.CreateParameterTable();
      left.LeftColumn.Add(parameters);
      Bitmap image = this.RenderSideView(source, 350);
      // num stays 1 unless the image is at least 1.2 times taller than wide; e.g. a 350 x 525
      // bitmap gives ratio 1.5, so num = 1.2 / 1.5 = 0.8 is passed to ImageElement.
      float num = 1f;
      float num2 = 1.2f;
      float num3 = (float) image.Height / (float) image.Width;
      if (num3 >= num2)
      {
        num = num2 / num3;
      }
      left.RightColumn.Add(new ImageElement(image, "", num));

      return left;
    }

    /// <summary>
    /// Rows are label and value pairs; X and Y pass through ConversionMath display conversion
    /// before DisplayUnits.ToLength, while Z only goes through ToLength. Continuation rows use an
    /// empty label so their values line up under the preceding caption.
    /// </summary>
    private ReportTable CreateParameterTable()
    {
      List<string[]> list = new List<string[]>
                            {
                              new[]
                              {
                                Strings.semf + ":", source.Info.Description
                              },
                              new[]
                              {
                                Strings.sejg + ":", source.Info.Title
                              },
                              new[]
                              {
                                Strings.sekg + ":", source.Label
                              },
                              new[]
                              {
                                Strings.selb + ":",
                                $"X={DisplayUnits.ToLength(ConversionMath.ToDisplayX(source.Settings.X)).ToString("0.00")} {DisplayUnits.LengthUnit}"
                              },
                              new[]
                              {
                                "",
                                $"Y={DisplayUnits.ToLength(ConversionMath.ToDisplayY(source.Settings.Y)).ToString("0.00")} {DisplayUnits.LengthUnit}"
                              },
                              new[]
                              {
                                "",
                                $"Z={DisplayUnits.ToLength(this.source.Settings.Z).ToString("0.00")} {DisplayUnits.LengthUnit}"
                              },
                              new[]
                              {
                                Strings.sekv + ":",
                                string.Format(Strings.selz, source.Mode.Rotation.Degrees.ToString("0.0"))
                              },
                              new[]
                              {
                                "", string.Format(Strings.semb, source.Mode.Tilt.Degrees.ToString("0.0"))
                              }
                            };
      // Array rows and the optional filter row are appended after the eight fixed position and
      // orientation rows.
      list.AddRange(GetArrayRows());
      list.AddRange(GetFilterRows());
      // The column count comes from the first row; every row built here has two entries, so the
      // table is N x 2.
      ReportTable result = new ReportTable(list.Count, list[0].Length);
      for (int i = 0; i < list.Count; i++)
      {
        for (int j = 0; j < list[i].Length; j++)
        {
          // Only the label column is bold.
          if (j == 0)
          {
            result.SetCellStyle(i, j, new TableCellStyle(CellType.Bold));
          }
          result.SetCell(i, j, new TableCellText(list[i][j]));
        }
      }
      return result;
    }

    /// <summary>
    /// Weight, configuration name, element count and quality always appear; the detail and brush
    /// rows depend on Quality, and the two splay rows need IsReady.
    /// </summary>
    private IEnumerable<string[]> GetArrayRows()
    {
      var tuples = new List<string[]>();

      tuples.Add(new[] { $"{Strings.semr}:", $"{DisplayUnits.ToWeight(this.source.Selection.TotalWeight).ToString("0.00")} {DisplayUnits.WeightUnit}" });
      tuples.Add(new[] { $"{Strings.selr}:", this.source.Selection.Configuration.Name });
      tuples.Add(new[] { $"{Strings.seja}:", $"{this.source.Selection.ElementCount}" });
      // Quality maps to a caption: the zero value gives Strings.sekr, Low gives selu, Medium gives
      // semn, and any other value gives seiz.
      tuples.Add(new[] { $"{Strings.seky}:", this.source.Selection.Quality == 0 ? Strings.sekr : this.source.Selection.Quality == Quality2.Low ? Strings.selu : this.source.Selection.Quality == Quality2.Medium ? Strings.semn : Strings.seiz });
      // For any non-zero quality FirstDetail is shown, SecondDetail is added only for Medium, and
      // the Brush angle row follows in both cases.
      if (this.source.Selection.Quality != 0)
      {
        tuples.Add(new[] { $"{Strings.sekz}:", this.source.Selection.FirstDetail });
        if (this.source.Selection.Quality == Quality2.Medium)
        {
          tuples.Add(new[] { $"{Strings.selq}:", this.source.Selection.SecondDetail });
        }
        tuples.Add(new[] { $"{Strings.selk}:", $"{this.source.Brush.Degrees.ToString("0.0")}°" });
      }
      if (this.source.IsReady)
      {
        double num;
        PointF[] array;

        // GetSplayAngle fills num and a point array; only the absolute value of num is printed, so
        // -4.2 shows as 4.2 °, and the point array is not used here.
        ModelRenderer.GetSplayAngle(this.source, out num, out array);
        tuples.Add(new[] { $"{Strings.seuo}:", $"{Math.Abs(num).ToString("0.0")} °" });
        tuples.Add(new[] { $"{Strings.seuj}:", $"{DisplayUnits.ToLength(this.source.Progress).ToString("0.00")} {DisplayUnits.LengthUnit}" });
      }
      return tuples;
    }

    /// <summary>
    /// Draws the workspace outlines at the given pixel width, with a height that keeps the aspect
    /// ratio of the padded outline bounds.
    /// </summary>
    private Bitmap RenderSideView(IToolWorkspace workspace, int width)
    {
      // Outlines are taken at the workspace's own X and Y, and their union gives the bounding box
      // to frame.
      List<GraphicsPath> list = workspace.GetOutlines(workspace.Settings.X, workspace.Settings.Y, false);
      RectangleF rectangleF;
      using (var graphicsPath = new GraphicsPath())
      {
        foreach (GraphicsPath current in list)
        {
          graphicsPath.AddPath(current, false);
        }
        rectangleF = graphicsPath.GetBounds();
      }
      // Inflate grows each side by 10%, so a 10 x 5 box becomes 12 x 6; with width 350 the bitmap
      // is then 350 x 175 pixels.
      rectangleF.Inflate(0.1f * rectangleF.Width, 0.1f * rectangleF.Height);
      // With dimensions enabled in the app settings, the box is enlarged again through
      // InflateForDimensions using 10% of the already inflated width and height.
      if (MainWindow.AppSettings.RiggingShowDimensions)
      {
        ModelRenderer.InflateForDimensions(ref rectangleF, 0f, 0f, 0.1f * rectangleF.Width, 0.1f * rectangleF.Height);
      }
      Bitmap result = null;
      try
      {
        result = new Bitmap(width, (int)((float)width * rectangleF.Height / rectangleF.Width));
        using (Graphics graphics = Graphics.FromImage(result))
        {
          using (Matrix matrix = new Matrix())
          {
            // Translate is prepended, so points first shift by (-Left, -Bottom) and then scale;
            // the negative Y scale puts the box's Bottom edge (largest Y) at pixel row 0 and its
            // Top at the last row, so larger model Y appears higher in the image.
            matrix.Scale((float)result.Width / rectangleF.Width,
                         -(float)result.Height / rectangleF.Height);
            matrix.Translate(-rectangleF.Left, -rectangleF.Bottom);
            graphics.Transform = matrix;
          }
          // Filling the padded box in model coordinates paints the whole bitmap white before the
          // outline is drawn over it.
          graphics.FillRectangle(Brushes.White, rectangleF);
          ModelRenderer.Draw(workspace, graphics, ModelRenderer.RenderFlags.Outline);
        }
      }
      catch (Exception)
      {
        if (result != null)
        {
          result.Dispose();
        }
      }
      return result;
    }

    /// <summary>
    /// Header row, then one row per element, with the frame row first for flown configurations and
    /// last otherwise.
    /// </summary>
    private ReportTable CreateElementTable()
    {
      var list = new List<List<string>> { GetElementHeader() };
      if (this.source.Selection.Configuration.IsFlown)
      {
        list.Add(GetFrameRow());
      }
      for (int i = 0; i < this.source.Selection.ElementCount; i++)
      {
        list.Add(this.GetElementRow(i));
      }
      if (!this.source.Selection.Configuration.IsFlown)
      {
        list.Add(GetFrameRow());
      }
      return LineArrayReport.CreateTable(list);
    }

    private List<string> GetElementRow(int row)
    {
      List<string> list = new List<string>();
      // Flown arrays list elements in stored order; otherwise the order is reversed, e.g. with 4
      // elements row 0 reads index 3 and is labelled with number 4.
      int index = this.source.Selection.Configuration.IsFlown ? row : this.source.Selection.ElementCount - row - 1;
      list.Add(string.Format(Strings.sejb, index + 1));
      list.Add(this.source.Selection.Elements[index].Box.Name);
      list.Add(this.source.Selection.Elements[index].Gain.ToString("0.0") + " dB");
      // The channel setting uses the same index as the element, so Channels must be at least as
      // long as Elements.
      var value = this.source.Selection.Channels[index].Setting;
      list.Add(value.Name);

      // The shown angle is the array tilt plus the element's own tilt, e.g. 2.0 + (-3.5) prints
      // -1.5°.
      list.Add((this.source.Mode.Tilt.Degrees + this.source.Selection.Elements[index].Orientation.Tilt.Degrees).ToString("0.0") + "°");

      return list;
    }

    /// <summary>
    /// Size comes from the row count and the first row's length, and rows shorter than that leave
    /// their trailing cells unset. The header row and first column are bold, and the table spans
    /// the full width.
    /// </summary>
    private static ReportTable CreateTable(IReadOnlyList<List<string>> rows)
    {
      ReportTable result = new ReportTable(rows.Count, rows[0].Count);
      for (int i = 0; i < result.RowCount; i++)
      {
        for (int j = 0; j < rows[i].Count; j++)
        {
          if (i == 0 || j == 0)
          {
            result.SetCellStyle(i, j, new TableCellStyle(CellType.Bold));
          }
          result.SetCell(i, j, new TableCellText(rows[i][j]));
        }
      }
      result.RelativeWidth = 1.0;
      return result;
    }

    /// <summary>
    /// The frame row carries only its name and the array tilt, keeping five entries to match the
    /// element header.
    /// </summary>
    private List<string> GetFrameRow() => new List<string>
                                  {
                                    "",
                                    Strings.sejs,
                                    "",
                                    "",
                                    this.source.Mode.Tilt.Degrees.ToString("0.0") + "°"
                                  };

    private static List<string> GetElementHeader() => new List<string>
                                         {
                                           "",
                                           Strings.sejc,
                                           Strings.sejx,
                                           Strings.selm,
                                           Strings.sein
                                         };

    /// <summary>
    /// Follows the same ordering rule as the element table, but the two-entry frame row leaves the
    /// last two of four columns empty.
    /// </summary>
    private ReportTable CreateSettingsTable()
    {
      var list = new List<List<string>> { GetSettingsHeader() };
      if (this.source.Selection.Configuration.IsFlown)
      {
        list.Add(GetFrameSettingsRow());
      }
      for (int i = 0; i < this.source.Selection.ElementCount; i++)
      {
        list.Add(GetSettingsRow(i));
      }
      if (!this.source.Selection.Configuration.IsFlown)
      {
        list.Add(GetFrameSettingsRow());
      }
      return LineArrayReport.CreateTable(list);
    }

    private List<string> GetSettingsRow(int row)
    {
      // Same index mapping as GetElementRow, so rows line up between both tables.
      int speakerIndex = source.Selection.Configuration.IsFlown ? row : this.source.Selection.ElementCount - row - 1;

      var tuples = new List<string>
                   {
                     string.Format(Strings.sejb, speakerIndex + 1),
                     this.source.Selection.Elements[speakerIndex].Box.Name
                   };

      // Looks up this element's preset by PresetId among the view groups of its box; Info must be
      // a CredentialTile for this call.
      var subSectionInstance = (this.source.Info as CredentialTile).GetViewGroups(this.source.Selection.Elements[speakerIndex].Box.Id).
                  FirstOrDefault(b => b.Id == source.Selection.Elements[speakerIndex].PresetId);
      tuples.Add(subSectionInstance == null ? Strings.sepm : subSectionInstance.Name);

      // Without a matching preset the row stops at three entries and its fourth cell stays empty.
      if (subSectionInstance == null)
      {
        return tuples;
      }

      var subSectionParameterText = "";

      // Each binding index i pairs with ParameterIds[i]; the result list for that binding is
      // scanned for the matching id, and bindings without a match are left out of the text.
      for (int i = 0; i < subSectionInstance.Bindings.Count; i++)
      {
        var subSectionParameterInstances = (this.source.Info as CredentialTile)
                                              .GetActionResult(this.source.Selection.Elements[speakerIndex].Box.Id, subSectionInstance.Id, i);

        ActionItem subSectionParameterInstance = null;
        for (int j = 0; j < subSectionParameterInstances.Count; j++)
        {
          if (subSectionParameterInstances[j].Id == this.source.Selection.Elements[speakerIndex].ParameterIds[i])
          {
            subSectionParameterInstance = subSectionParameterInstances[j];
            break;
          }
        }

        if (subSectionParameterInstance == null)
        {
          continue;
        }

        // A newline goes before every entry after binding index 0, so each name: value pair sits
        // on its own line in the cell.
        if (i > 0)
        {
          subSectionParameterText += "\n";
        }

        var subSectionParameterName = subSectionInstance.Bindings[i].Name;
        subSectionParameterText += $"{subSectionParameterName}: {subSectionParameterInstance.Value}";
      }

      tuples.Add(subSectionParameterText);

      return tuples;
    }

    private static List<string> GetFrameSettingsRow() => new List<string>
                                         {
                                           "",
                                           Strings.sejs
                                         };

    private static List<string> GetSettingsHeader() => new List<string>
                                         {
                                           "",
                                           Strings.sejc,
                                           Strings.seke,
                                           Strings.sekf
                                         };

    /// <summary>
    /// Adds one filter row only in Filtered mode; First needs a Names entry whose Item1 equals
    /// Version and throws InvalidOperationException if none exists.
    /// </summary>
    private IEnumerable<string[]> GetFilterRows()
    {
      var tuples = new List<string[]>();
      if (source.Surface.Mode != SoundSourceNetwork2.FilterMode.Filtered)
      {
        return tuples;
      }
      tuples.Add(new[] { $"{Strings.sejr}:", source.Surface.Names.First(filter => filter.Item1 == source.Surface.Version).Item2 });
      return tuples;
    }

    /// <summary>
    /// Queries the plugin lookup for instances registered under the shape's content string and the
    /// key AdditionalReportContent, and lets each one fill a fresh document.
    /// </summary>
    class AdditionalContentLoader
    {
      private bool hasSectionContent;

      private IEnumerable<ReportItem> sections;

      public AdditionalContentLoader(IShapeModel shape, IPluginLookup pluginLookup, IFactory documentFactory)
      {
        var list = pluginLookup.FindInstances(shape.Content.ToString(),
                             "AdditionalReportContent").
                        Select(instance => instance.GetModel<IAdditionalSectionContent>()).
                        ToList();

        var enumerable = new List<ReportItem>();
        foreach (var current in list)
        {
          var model = documentFactory.CreateDocument();
          // Each provider fills its own document, which becomes one SectionReference in Sections.
          current.Provide(model);
          enumerable.Add(new SectionReference(model));

          // Stays true once any document reports InSection, and stays false when no instances are
          // found.
          this.HasSectionContent = this.HasSectionContent || model.InSection;
        }
        this.Sections = enumerable;
      }

      public bool HasSectionContent
      {
        get
        {
          return this.hasSectionContent;
        }
        private set
        {
          this.hasSectionContent = value;
        }
      }

      public IEnumerable<ReportItem> Sections
      {
        get
        {
          return this.sections;
        }
        private set
        {
          this.sections = value;
        }
      }
    }
  }
}
