/*
 * Builds the report section for a single loudspeaker: a parameter table with position, orientation
 * and filter name, an optional input-configuration table, the filter info section, and a table
 * report built from the runner's result. ReportContent resolves inputConfiguration partway through
 * and stores it in a field. OptionCaptions, DefaultOptionLabels, GetSelectionText and
 * CreateInputTable all read that field, so they only work after that assignment. The input table
 * is added only when the connection checker finds multiple connections for the resolved
 * configuration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using S4.Core.CoordinateSystem;
using BRASATRA.Focus;
using BRASATRA.Focus.Model.Validation;
using S4.Plugin.Report;
using S4.Report;
using S4.Report.ReportModel;

namespace LineArrayPlugin
{
  using System.Linq;

  internal class LoudspeakerReport : ReportSection
  {
    private readonly FilterInfoReport filterReport;

    private readonly IDocumentEditor loudspeaker;

    private readonly IHandlerResolver inputConfigurationsFactory;

    private readonly IConnectionChecker connectionChecker;

    /// <summary>
    /// Not readonly: it is assigned on every ReportContent call and read by the input-table
    /// helpers.
    /// </summary>
    private IItemSelector inputConfiguration;

    private readonly IRunInput runInput;

    private readonly IRunner runner;

    private readonly ITableBuilder tableBuilder;

    private S4.Report.IElementFactory elementFactory;

    public LoudspeakerReport(IDocumentEditor loudspeaker, IRunInput runInput, IHandlerResolver loudspeakerInputConfigurationsFactory, IConnectionChecker inputConfigurationsHasAnyChoices, IVisibilityState visibility, IRunner runner, ITableBuilder tableBuilder, S4.Report.IElementFactory elementFactory)
    {
      this.elementFactory = elementFactory;
      
      this.tableBuilder = tableBuilder;

      this.runner = runner;

      this.runInput = runInput;

      // Only these three arguments are checked for null; the others are stored as given.
      Guard.ArgumentNotNull(loudspeaker, "loudspeaker");
      Guard.ArgumentNotNull(loudspeakerInputConfigurationsFactory, "loudspeakerInputConfigurationsFactory");
      Guard.ArgumentNotNull(inputConfigurationsHasAnyChoices, "inputConfigurationsHasAnyChoices");
      this.loudspeaker = loudspeaker;
      this.inputConfigurationsFactory = loudspeakerInputConfigurationsFactory;
      this.connectionChecker = inputConfigurationsHasAnyChoices;
      this.filterReport = new FilterInfoReport(loudspeaker.Surface.Palette, visibility);
    }

    /// <summary>
    /// Both properties enumerate the selected configuration's children again on each access, so
    /// their i-th entries line up with Children.ElementAt(i).
    /// </summary>
    private IEnumerable<string> OptionCaptions => this.inputConfiguration.Selected.Children.Select(entry => entry.Caption).ToArray();

    /// <summary>
    /// A child without a default option yields an empty string instead of being skipped, which
    /// keeps the indices aligned.
    /// </summary>
    private IEnumerable<string> DefaultOptionLabels =>
      from entry in this.inputConfiguration.Selected.Children
      select entry.DefaultOption == null ? "" : entry.DefaultOption.Label;

    protected override ICollection<IReportElement> ReportContent()
    {
      var report = new ReportBlock
                   {
                     Title = $"{Strings.selx} - {this.loudspeaker.Label}"
                   };

      var left = new ReportPanel(0.5);
      var parameters = this.CreateParameterTable();
      left.LeftColumn.Add(parameters);
      report.Add(left);
      report.Add(new NoDataNotice(15));

      // Resolved before the input table is built, because the helpers below read this field.
      this.inputConfiguration = this.inputConfigurationsFactory.Resolve(this.loudspeaker);
      if (this.connectionChecker.HasMultipleConnections(this.inputConfiguration))
      {
        report.Add(this.CreateInputTable());
        report.Add(new NoDataNotice(15));
      }

      report.Add(new SectionReference(this.filterReport));

      // The runner's result for runInput becomes the title passed to tableBuilder, and the
      // resulting report is referenced as a section.
      var title = this.runner.Run(runInput);
      var image = this.tableBuilder.CreateReport(title);

      report.Add(new SectionReference(image));

      return new List<IReportElement>
             {
               new ReportHeader2(),
               report
             };
    }

    protected override IEnumerable<string> Tags()
    {
      return new List<string>
             {
               "Loudspeaker"
             };
    }

    private ReportTable CreateParameterTable()
    {
      var lines = new List<List<string>>
                  {
                    new List<string> {$"{Strings.semf}:", this.loudspeaker.Info.Description},
                    new List<string> {$"{Strings.sejg}:", this.loudspeaker.Info.Title},
                    new List<string> {$"{Strings.sekg}:", this.loudspeaker.Label},
                    new List<string>
                    {
                      $"{Strings.selb}:", $"X={DisplayUnits.ToLength(ConversionMath.ToDisplayX(this.loudspeaker.Settings.X)).ToString("0.00")} {DisplayUnits.LengthUnit}"
                    },
                    new List<string>
                    {
                      "", $"Y={DisplayUnits.ToLength(ConversionMath.ToDisplayY(this.loudspeaker.Settings.Y)).ToString("0.00")} {DisplayUnits.LengthUnit}"
                    },
                    new List<string>
                    {
                      "", $"Z={DisplayUnits.ToLength(this.loudspeaker.Settings.Z).ToString("0.00")} {DisplayUnits.LengthUnit}"
                    },
                    new List<string> {$"{Strings.sekv}:", $"{String.Format(Strings.semb, this.loudspeaker.Mode.Tilt.Degrees.ToString("0.0"))}"},
                    new List<string> {"", $"{String.Format(Strings.selz, this.loudspeaker.Mode.Rotation.Degrees.ToString("0.0"))}"},
                    new List<string> {"", $"{String.Format(Strings.sema, this.loudspeaker.Mode.Roll.Degrees.ToString("0.0"))}"}
                  };
      // Adds a filter row for every Names entry matching the current Version unless its name
      // equals Strings.sefm; duplicate matches give several rows.
      foreach (var current in this.loudspeaker.Surface.Names)
      {
        if (current.Item1 == this.loudspeaker.Surface.Version && current.Item2 != Strings.sefm)
        {
          lines.Add(new List<string> {$"{Strings.sejr}:", current.Item2});
        }
      }

      var result = new ReportTable(lines.Count, lines[0].Count());
      for (int i = 0; i < lines.Count; i++)
      {
        for (int j = 0; j < lines[i].Count(); j++)
        {
          if (j == 0)
          {
            result.SetCellStyle(i, j, new TableCellStyle(CellType.Bold));
          }
          result.SetCell(i, j, new TableCellText(lines[i][j]));
        }
      }
      return result;
    }

    /// <summary>
    /// Two-row table with a header and one line for this loudspeaker; the third column appears only
    /// when the checker reports a connection target.
    /// </summary>
    private ReportTable CreateInputTable()
    {
      var lines = new List<List<string>>();
      var title = new List<string>
                  {
                    Strings.sejc,
                    Strings.seke
                  };

      var hasArrays = connectionChecker.HasAnyConnectionTarget(inputConfiguration);

      if (hasArrays)
      {
        title.Add(Strings.sekf);
      }
      lines.Add(title);

      // Info must be a SimpleCredentialTile; the name comes from its entry for the loudspeaker's
      // ModelKey.
      string name =
        (loudspeaker.Info as SimpleCredentialTile).Payload.Data.Entries.GetByKey(loudspeaker.ModelKey).Name;

      string inputChain =
        inputConfiguration.Selected.Name;

      var line = new List<string>
                 {
                   name,
                   inputChain
                 };

      if (hasArrays)
      {
        var arrayNames = "";
        // Each child contributes its caption, a ': ' separator only if the caption is non-empty,
        // then its selection text, with newlines between children; e.g. captions A and '' with
        // texts x and y give 'A: x' and 'y' on two lines.
        for (int j = 0; j < OptionCaptions.Count(); j++)
        {
          var text = OptionCaptions.ElementAt(j);
          arrayNames += text;
          if (text != "")
          {
            arrayNames += ": ";
          }
          arrayNames += this.GetSelectionText(j);
          if (j < OptionCaptions.Count() - 1)
          {
            arrayNames += "\n";
          }
        }
        line.Add(arrayNames);
      }

      // Pads the data line to the header width so every cell gets a value.
      while (line.Count < lines[0].Count)
      {
        line.Add("");
      }

      lines.Add(line);

      return CreateTable(lines);
    }

    /// <summary>
    /// The header row and first column are bold, and the table spans the full width.
    /// </summary>
    private static ReportTable CreateTable(List<List<string>> rows)
    {
      var result = new ReportTable(rows.Count, rows[0].Count);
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

    private string GetSelectionText(int index)
    {
      // A child with no options shows Strings.sepk; otherwise it shows its default option label,
      // or an empty string when it has none.
      if (inputConfiguration.Selected.Children.ElementAt(index).Options.Count() <= 0)
        return Strings.sepk;
      return DefaultOptionLabels.ElementAt(index);
    }
  }
}
