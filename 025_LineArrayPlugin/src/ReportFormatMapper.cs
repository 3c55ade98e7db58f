/*
 * Translates plugin text blocks and alignments into report-model text elements and border-style
 * alignments. Alignment goes through a lookup table. A text format sets the underline and
 * strikethrough flags directly and chooses an italic, bold or normal text type.
 */
namespace LineArrayPlugin
{
    using System.Collections.Generic;
    using S4.Plugin.Report;

    internal static class ReportFormatMapper
    {
        internal static BorderStyle2 ToCellAlignment(Alignment alignment)
        {
            // An alignment missing from the table throws KeyNotFoundException.
            return alignments[alignment];
        }

        internal static TableCellText ToTextElement(TextBlock block)
        {
            var text = new TableCellText(block.Text)
            {
                IsUnderline = block.Format == TextFormat.Underline,
                IsStrikethrough = block.Format == TextFormat.Strikethrough,
                TextType = ToTextType(block.Format),
            };
            return text;
        }

        private static S4.Report.ReportModel.TextType ToTextType(TextFormat format)
        {
            if (format == TextFormat.Italic)
            {
                return S4.Report.ReportModel.TextType.Italic;
            }

            if (format == TextFormat.Bold)
            {
                return S4.Report.ReportModel.TextType.Bold;
            }

            return S4.Report.ReportModel.TextType.Normal;
        }

        private static readonly Dictionary<Alignment, BorderStyle2> alignments = new Dictionary<Alignment, BorderStyle2>
            {
                { Alignment.Left,    BorderStyle2.Left    },
                { Alignment.Center,  BorderStyle2.Center  },
                { Alignment.Right,   BorderStyle2.Right   },
                { Alignment.Justify, BorderStyle2.Justify },
            };
    }
}
