/*
 * Draws a label's text followed by a horizontal 3D line that runs from just past the text to the
 * right edge, vertically centered on the text. When AutoHeight is on, changes to text, font, size
 * or padding reset the height to the control's preferred height.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

public class EtchedLabel : System.Windows.Forms.Label
{
    private int lineGap;
    private bool autoHeight;
    private Border3DStyle lineStyle = Border3DStyle.Etched;

	public EtchedLabel()
	{
		// Double buffering avoids flicker, and repainting on every resize keeps the full-width
		// line correct as the width changes.
		SetStyle(ControlStyles.DoubleBuffer, true);
		SetStyle(ControlStyles.AllPaintingInWmPaint, true);
		SetStyle(ControlStyles.ResizeRedraw, true);
	}

	[Category("Appearance")]
    public Border3DStyle LineStyle
	{
		get { return lineStyle; }
		set 
		{
			if (value != lineStyle)
			{
				lineStyle = value;
				Invalidate();
			}
		}
	}

	[Category("Appearance")]
    public bool AutoHeight
    {
        get { return autoHeight; }
        set
        {
            if (value != autoHeight)
            {
                autoHeight = value;
                if (value)
                    UpdateHeight();
            }
        }
    }

    public int LineGap
    {
        get { return lineGap; }
        set
        {
            if (value != lineGap)
            {
                lineGap = value;
                this.Invalidate();
            }
        }
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        Graphics g = e.Graphics;
        Brush brush = new SolidBrush(this.ForeColor);
        SizeF textSize = g.MeasureString(this.Text, this.Font, this.Width);

        g.DrawString(this.Text, this.Font, brush, this.Padding.Left, this.Padding.Top);

        // With Padding.Left 3, a measured text width of 50.4 and LineGap 4, lineX is 3 + 54 = 57,
        // so on a 200-pixel label the line is 143 pixels long; when the text fills the width the
        // line is skipped.
        int lineX = this.Padding.Left + (int)(textSize.Width + this.LineGap);
        if (lineX < this.Width)
        {
            int lineY = this.Padding.Top + (int)(textSize.Height / 2);
            ControlPaint.DrawBorder3D(g, lineX, lineY, this.Width - lineX, 5,
                this.lineStyle, Border3DSide.Top);
        }
    }

    protected override void OnTextChanged(EventArgs e)
    {
        base.OnTextChanged(e);
        UpdateHeight();
    }

    protected override void OnFontChanged(EventArgs e)
    {
        base.OnFontChanged(e);
        UpdateHeight();
    }

    protected override void OnResize(EventArgs e)
    {
        base.OnResize(e);
        UpdateHeight();
    }

    protected override void OnPaddingChanged(EventArgs e)
    {
        base.OnPaddingChanged(e);
        UpdateHeight();
    }

    private void UpdateHeight()
    {
        if (this.autoHeight)
            this.Height = this.GetPreferredSize(Size.Empty).Height;
    }
}
