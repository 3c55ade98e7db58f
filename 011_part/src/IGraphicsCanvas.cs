/*
 * Drawing surface contract in double coordinates. It offers line, path, arc and x-y-width-height
 * shape calls, each with a ColorPen form, and several with a System.Drawing Pen or Brush form as
 * well. Text can be placed at a point or anchored with HorizontalAlignment and VerticalAlignment.
 * MeasureTextWidth and MeasureTextHeight report a string's extent in a given font, and IsFilled
 * and IsClosed expose read-only state.
 */
using System.Drawing;

public interface IGraphicsCanvas
{
    void DrawLine(CanvasVertex start, CanvasVertex end);
    bool IsFilled { get; }
    bool IsClosed { get; }
    void DrawPath(ColorPen pen, double x, double y);
    void DrawPenStroke(System.Drawing.Pen pen, double x, double y);
    void FillPath(ColorPen pen, double x, double y, double width, double height);
    void FillPenArea(System.Drawing.Pen pen, double x, double y, double width, double height);
    void DrawArc(ColorPen pen, double x, double y, double radius);
    void DrawShape(ColorPen pen, double x, double y, double width, double height);
    void DrawPenShape(System.Drawing.Pen pen, double x, double y, double width, double height);
    void FillBrushShape(Brush brush, double x, double y, double width, double height);
    void DrawTextAt(ColorPen pen, double x, double y, string text, System.Drawing.Font font);
    void DrawAlignedText(ColorPen pen, double x, double y, string text, System.Drawing.Font font, HorizontalAlignment horizontal, VerticalAlignment vertical);
    void DrawPenAlignedText(System.Drawing.Pen pen, double x, double y, string text, System.Drawing.Font font, HorizontalAlignment horizontal, VerticalAlignment vertical);
    double MeasureTextWidth(string text, System.Drawing.Font font);
    double MeasureTextHeight(string text, System.Drawing.Font font);
}
