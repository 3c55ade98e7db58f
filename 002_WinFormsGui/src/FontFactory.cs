/*
 * Builds GDI+ fonts from bold and italic flags, a size converted by 96 / lrfa.coqu, and a family
 * kind looked up in a one-entry table.
 */
using lrfa = Units;
using System;
using System.Drawing;
using System.Linq;
using System.Collections.Generic;

internal class FontFactory
{
    public Font CreateFont(bool bold, bool italic, double size, FontFamilyKind fontFamily)
    {
        var style = (bold ? FontStyle.Bold : FontStyle.Regular) | (italic ? FontStyle.Italic : FontStyle.Regular);
        var fontSize = size * 96 / lrfa.coqu;

        // A computed 0.2 becomes 1 and 5000 becomes 1000, which keeps the em size positive, as the
        // Font constructor requires.
        var fontSizeAdjusted = Math.Min(1000, Math.Max(1, fontSize));

        return new Font(fontFamilies[fontFamily], (float) fontSizeAdjusted, style);
    }

    /// <summary>
    /// Only Arial maps to a family, so any other kind makes the indexer throw KeyNotFoundException.
    /// </summary>
    readonly IDictionary<FontFamilyKind, FontFamily> fontFamilies = new Dictionary<FontFamilyKind, FontFamily>
        {
            { FontFamilyKind.Arial, FontFamily.GenericSansSerif }
        };
}
