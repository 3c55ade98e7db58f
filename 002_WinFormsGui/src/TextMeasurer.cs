/*
 * Measures a text item once at a reference size of 10 on a private 10×10 bitmap Graphics. It
 * shifts the measured box so the alignment point sits at the origin and divides by 10, which gives
 * a box per unit of size that callers multiply by the real text height.
 */
using System.Runtime.CompilerServices;
using System;
using System.Drawing;
using System.Drawing.Text;
using Visualization.Geometry;

public class TextMeasurer : ITextMeasurer
{
    /// <summary>
    /// Used only for MeasureString; the bitmap only provides a Graphics to measure with, and
    /// MeasureString is not limited to its 10×10 area.
    /// </summary>
    readonly Graphics measureGraphics;
    readonly FontFactory fontFactory;

    public TextMeasurer()
    {
        fontFactory = new FontFactory();
        var size = new Bitmap(10, 10);
        measureGraphics = Graphics.FromImage(size);
    }


    public BoundingBox MeasureText(TextItem textField)
    {
        // The result is divided by this same value at the end, which expresses the box per unit of
        // size.
        var measureLength = 10.0;

        Font font = fontFactory.CreateFont(textField.qkgy, textField.qkgz, measureLength, textField.qkgx);

        var dim = measureGraphics.MeasureString(textField.qkgv, font);
        double OffsetX, OffsetY;

        // For example, a string measuring 60×20 with MiddleCenter gives offsets (-30, -10), a box
        // of (-30, -10) to (30, 10), and after dividing by 10 the result (-3, -1) to (3, 1). Top
        // alignments keep Y at 0, Bottom alignments shift it by the full height, and an unlisted
        // alignment throws.
        switch (textField.qkhc)
        {
            case TextAlignment.TopLeft:
                OffsetX = 0;
                OffsetY = 0;
                break;
            case TextAlignment.TopCenter:
                OffsetX = -(dim.Width / 2);
                OffsetY = 0;
                break;
            case TextAlignment.TopRight:
                OffsetX = -(dim.Width);
                OffsetY = 0;
                break;
            case TextAlignment.MiddleLeft:
                OffsetX = 0;
                OffsetY = -(dim.Height / 2);
                break;
            case TextAlignment.MiddleCenter:
                OffsetX = -(dim.Width / 2);
                OffsetY = -(dim.Height / 2);
                break;
            case TextAlignment.MiddleRight:
                OffsetX = -(dim.Width);
                OffsetY = -(dim.Height / 2);
                break;
            case TextAlignment.BottomLeft:
                OffsetX = 0;
                OffsetY = -(dim.Height);
                break;
            case TextAlignment.BottomCenter:
                OffsetX = -(dim.Width / 2);
                OffsetY = -(dim.Height);
                break;
            case TextAlignment.BottomRight:
                OffsetX = -(dim.Width);
                OffsetY = -(dim.Height);
                break;
            default:
                throw new Exception("Unknown Alignment");
        }
        Point2D lowerLeft = new Point2D(OffsetX, OffsetY);
        Point2D upperRight = new Point2D(OffsetX, OffsetY) + new Point2D(dim.Width, dim.Height);

        return new BoundingBox(lowerLeft * (1 / measureLength), upperRight * (1 / measureLength));
    }
}
