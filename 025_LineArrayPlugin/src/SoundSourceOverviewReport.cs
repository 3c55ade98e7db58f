/*
 * Builds one striped summary table of the given workspace items, with a numbered row per item
 * holding its label, type, description, X/Y/Z position and rotation, tilt and roll angles. Units
 * appear once in the header captions, so data cells carry bare numbers.
 */
using System;
using System.Collections.Generic;
using BRASATRA.Focus;
using BRASATRA.Focus.Model;
using S4.Report;
using S4.Report.ReportModel;

namespace LineArrayPlugin
{
  using System.Linq;

  internal class SoundSourceOverviewReport : ReportSection
  {
    private readonly List<IWorkspaceItem> sources;

    public SoundSourceOverviewReport(List<IWorkspaceItem> sources)
    {
      this.sources = sources;
    }

    protected override ICollection<IReportElement> ReportContent()
    {
      var sections = new ReportBlock();

      sections.Title = (Strings.sely);
      var body = new List<List<string>>
                 {
                 };
      body.Add(GetHeader());

      // Row numbers start at 1 and follow the list order.
      int num = 1;
      foreach (var current in this.sources)
      {
        // X and Y go through display conversion before ToLength, while Z only uses ToLength,
        // matching the other report sections.
        var serie = new List<string>
                    {
                      num.ToString(),
                      current.Label,
                      GetTypeName(current),
                      current.Info.Description,
                      FormatLength(ConversionMath.ToDisplayX(current.Settings.X)),
                      FormatLength(ConversionMath.ToDisplayY(current.Settings.Y)),
                      FormatLength(current.Settings.Z),
                      FormatAngle(current.Mode.Rotation),
                      FormatAngle(current.Mode.Tilt),
                      FormatAngle(current.Mode.Roll)
                    };
        body.Add(serie);
        num++;
      }

      sections.Add(this.CreateTable(body));

      return new List<IReportElement>
             {
               sections
             };
    }

    /// <summary>
    /// Every row is read to the width of the header row; the label column and all header cells
    /// except the empty first one are bold.
    /// </summary>
    private ReportTable CreateTable(IReadOnlyList<List<string>> rows)
    {
      var result = new ReportTable(rows.Count, rows[0].Count)
                   {
                     Striped = true
                   };

      for (int i = 0; i < rows.Count; i++)
      {
        for (int j = 0; j < rows[0].Count; j++)
        {
          if ((i == 0 && j != 0) || j == 1)
          {
            result.SetCellStyle(i, j, new TableCellStyle(CellType.Bold));
          }
          result.SetCell(i, j, new TableCellText(rows[i][j]));

        }
      }

      result.RelativeWidth = 1.0;

      return result;
    }

    private string FormatAngle(Angle2 angle)
    {
      return angle.Degrees.ToString("0.0");
    }

    /// <summary>
    /// Formats to two decimals in display units with no unit suffix, since the unit is in the
    /// column header.
    /// </summary>
    private string FormatLength(double value)
    {
      return $"{DisplayUnits.ToLength(value).ToString("0.00")}";
    }

    private List<string> GetHeader()
    {
      return new List<string>
             {
               "",
               Strings.sekg,
               Strings.semo,
               Strings.semf,
               this.FormatHeader("X", DisplayUnits.LengthUnit),
               this.FormatHeader("Y", DisplayUnits.LengthUnit),
               this.FormatHeader("Z", DisplayUnits.LengthUnit),
               this.FormatHeader(Strings.sekb, "°"),
               this.FormatHeader(Strings.semq, "°"),
               this.FormatHeader(Strings.selp, "°")
             };
    }

    private string FormatHeader(string caption, string unit)
    {
      return $"{caption} [{unit}]";
    }

    /// <summary>
    /// Checks run in order, so a Linearray kind wins over any type test; ExternalSoundSource counts
    /// only when its kind is Loudspeaker, and anything unmatched is reported as Custom.
    /// </summary>
    private string GetTypeName(IWorkspaceItem item)
    {
      string result;
      if (item.Info.Kind == SystemDefinitionType.Linearray)
      {
        result = Strings.sekj;
      }
      else if (item is LoudspeakerBox)
      {
        result = "Loudspeaker";
      }
      else if (item is ExternalSoundSource && item.Info.Kind == SystemDefinitionType.Loudspeaker)
      {
        result = Strings.sejf;
      }
      else if (item is LinearArraySource)
      {
        result = "Subwoofer Array";
      }
      else
      {
        result = "Custom";
      }
      return result;
    }

    protected override IEnumerable<string> Tags()
    {
      return new List<string>
             {
               "SoundSourceOverview"
             };
    }
  }
}
