/*
 * A small square button that draws one ButtonContent symbol from hard-coded pixel lines.
 * GetSideLength derives its side from SymbolSize and Content, and whenever either changes the
 * setter pins MinimumSize, MaximumSize and Size to that side and repaints. The MinimumSize and
 * MaximumSize overrides discard any value assigned to them and reapply the computed side, and they
 * are kept out of designer serialization, so the side cannot be set by hand. OnPaint draws a
 * one-pixel border with open corners, a white or light grey fill depending on hover, and then the
 * symbol.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

[System.ComponentModel.DefaultProperty("ButtonContent")]
[System.ComponentModel.DefaultEvent("Click")]
public class SymbolButton : UserControl
{
    /// <summary>
    /// Set on mouse enter and cleared on mouse leave; OnPaint uses it to choose the light grey
    /// fill.
    /// </summary>
    private bool isHovered;
    /// <summary>
    /// Starts as Small, the enum's zero value, which matches the DefaultValue declared on
    /// SymbolSize.
    /// </summary>
    private ButtonSize buttonSize;
    private System.ComponentModel.IContainer components;
    /// <summary>
    /// ArrowRight matches the DefaultValue attribute on Content, so the designer writes nothing
    /// while it is unchanged.
    /// </summary>
    private ButtonContent content = ButtonContent.ArrowRight;

    public SymbolButton()
    {
        InitializeComponent();
        this.Cursor = Cursors.Hand;
        // User painting, double buffering and doing all painting in WM_PAINT skip the separate
        // background erase and so avoid flicker; ResizeRedraw repaints the whole control when its
        // size changes.
        SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
    }

    [System.ComponentModel.Description("Content of the Button")]
    [System.ComponentModel.Category("Special Properties")]
    [System.ComponentModel.DefaultValue(ButtonContent.ArrowRight)]
    public ButtonContent Content
    {
        get
        {
            return content;
        }
        set
        {
            // The symbol is repainted and the square side is reapplied, because GetSideLength
            // depends on Content.
            if (content != value)
            {
                content = value;
                int side = GetSideLength();
                base.MaximumSize = new System.Drawing.Size(side, side);
                base.MinimumSize = new System.Drawing.Size(side, side);
                this.Size = new System.Drawing.Size(side, side);
                this.Invalidate();
            }
        }
    }

    [System.ComponentModel.Description("Size of the button, Small=10x10, Medium=14x14")]
    [System.ComponentModel.Category("Special Properties")]
    [System.ComponentModel.DefaultValue(ButtonSize.Small)]
    public ButtonSize SymbolSize
    {
        get
        {
            return buttonSize;
        }
        set
        {
            if (buttonSize != value)
            {
                buttonSize = value;
                // The base size limits are written directly because the overrides below ignore the
                // value assigned to them.
                int side = GetSideLength();
                base.MaximumSize = new System.Drawing.Size(side, side);
                base.MinimumSize = new System.Drawing.Size(side, side);
                this.Size = new System.Drawing.Size(side, side);
                this.Invalidate();
            }
        }
    }

    public override System.Drawing.Size MaximumSize
    {
        get
        {
            return base.MaximumSize;
        }
        // The assigned value is dropped and the limit is recomputed from symbol and size, so
        // InitializeComponent's 10 x 10 assignment also ends up as GetSideLength's result.
        set
        {
            ApplyMaximumSize();
        }
    }

    /// <summary>
    /// Small gives 10 and Medium gives 14. Plus and Minus take one pixel off, and two more at
    /// Medium, so Small Plus is 9 and Medium Plus is 11.
    /// </summary>
    private int GetSideLength()
    {
        int side = 0;
        switch (buttonSize)
        {
            case ButtonSize.Small:
                side = 10;
                break;
            case ButtonSize.Medium:
                side = 14;
                break;
        }
        if (Content == ButtonContent.Plus || Content == ButtonContent.Minus)
        {
            side -= 1;
            if (SymbolSize == ButtonSize.Medium)
            {
                side -= 2;
            }
        }
        return side;
    }

    /// <summary>
    /// Returning false keeps the designer from writing MaximumSize into generated code, so the
    /// limit is derived from GetSideLength each time instead of being restored from stored values.
    /// </summary>
    private bool ShouldSerializeMaximumSize()
    {
        return false;
    }

    private void ApplyMaximumSize()
    {
        int side = GetSideLength();
        base.MaximumSize = new System.Drawing.Size(side, side);
    }

    public override System.Drawing.Size MinimumSize
    {
        get
        {
            return base.MinimumSize;
        }
        set
        {
            ApplyMinimumSize();
        }
    }

    /// <summary>
    /// Same as for MaximumSize: the minimum is never stored by the designer and comes only from
    /// GetSideLength.
    /// </summary>
    private bool ShouldSerializeMinimumSize()
    {
        return false;
    }

    private void ApplyMinimumSize()
    {
        int side = GetSideLength();
        base.MinimumSize = new System.Drawing.Size(side, side);
    }

    protected override void OnMouseEnter(System.EventArgs e)
    {
        base.OnMouseEnter(e);
        // Repaint so the fill switches to light grey.
        isHovered = true;
        this.Invalidate();
    }

    protected override void OnMouseLeave(System.EventArgs e)
    {
        base.OnMouseLeave(e);
        isHovered = false;
        this.Invalidate();
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        base.OnPaint(e);
        Brush background = isHovered ? Brushes.LightGray : Brushes.White;
        e.Graphics.FillRectangle(Brushes.Transparent, this.ClientRectangle);
        // The fill is inset by one pixel, and each border line below stops one pixel short of the
        // corners, so the corner pixels stay unpainted. At width 10 the top line runs from x 1 to
        // 8 at y 0, and the right line runs at x 9 from y 1 to 8.
        e.Graphics.FillRectangle(background, 1, 1, this.ClientSize.Width - 2, this.ClientSize.Height - 2);
        e.Graphics.DrawLine(Pens.DimGray, 1, 0, this.ClientSize.Width - 2, 0);
        e.Graphics.DrawLine(Pens.DimGray, this.ClientSize.Width - 1, 1, this.ClientSize.Width - 1, this.ClientSize.Height - 2);
        e.Graphics.DrawLine(Pens.DimGray, this.ClientSize.Width - 2, this.ClientSize.Height - 1, 1, this.ClientSize.Height - 1);
        e.Graphics.DrawLine(Pens.DimGray, 0, 1, 0, this.ClientSize.Height - 2);
        // Plus and Minus are placed from the side length and return early. Small Plus has side 9,
        // so its strokes run from 2 to 6 and cross at 4; Medium has side 11, giving 2 to 8
        // crossing at 5.
        int side = GetSideLength();
        if (Content == ButtonContent.Plus)
        {
            e.Graphics.DrawLine(Pens.Black, 2, side / 2, side - 3, side / 2);
            e.Graphics.DrawLine(Pens.Black, side / 2, 2, side / 2, side - 3);
            return;
        }
        if (Content == ButtonContent.Minus)
        {
            e.Graphics.DrawLine(Pens.Black, 2, side / 2, side - 3, side / 2);
            return;
        }
        switch (buttonSize)
        {
            case ButtonSize.Small:
                switch (content)
                {
                    case ButtonContent.ArrowLeft:
                        // Three vertical strokes shrink from x 5 (y 2 to 7) to x 3 (y 4 to 5) and
                        // form a triangle pointing left; the other Small arrows use the same
                        // pattern turned.
                        e.Graphics.DrawLine(Pens.Black, 5, 2, 5, 7);
                        e.Graphics.DrawLine(Pens.Black, 4, 3, 4, 6);
                        e.Graphics.DrawLine(Pens.Black, 3, 4, 3, 5);
                        break;
                    case ButtonContent.ArrowDown:
                        e.Graphics.DrawLine(Pens.Black, 2, 4, 7, 4);
                        e.Graphics.DrawLine(Pens.Black, 3, 5, 6, 5);
                        e.Graphics.DrawLine(Pens.Black, 4, 6, 5, 6);
                        break;
                    case ButtonContent.ArrowRight:
                        e.Graphics.DrawLine(Pens.Black, 4, 2, 4, 7);
                        e.Graphics.DrawLine(Pens.Black, 5, 3, 5, 6);
                        e.Graphics.DrawLine(Pens.Black, 6, 4, 6, 5);
                        break;
                    case ButtonContent.ArrowUp:
                        e.Graphics.DrawLine(Pens.Black, 2, 5, 7, 5);
                        e.Graphics.DrawLine(Pens.Black, 3, 4, 6, 4);
                        e.Graphics.DrawLine(Pens.Black, 4, 3, 5, 3);
                        break;
                    case ButtonContent.Cross:
                        // Two diagonals from corner to corner of the square from 2 to 7.
                        e.Graphics.DrawLine(Pens.Black, 2, 2, 7, 7);
                        e.Graphics.DrawLine(Pens.Black, 2, 7, 7, 2);
                        break;
                    case ButtonContent.Maximize:
                        // A box from 2 to 7 whose top edge is two pixels thick.
                        e.Graphics.DrawLine(Pens.Black, 2, 2, 7, 2);
                        e.Graphics.DrawLine(Pens.Black, 2, 3, 7, 3);
                        e.Graphics.DrawLine(Pens.Black, 2, 2, 2, 7);
                        e.Graphics.DrawLine(Pens.Black, 2, 7, 7, 7);
                        e.Graphics.DrawLine(Pens.Black, 7, 7, 7, 2);
                        break;
                    case ButtonContent.Minimize:
                        // Two lines at the bottom of the symbol area, at y 6 and 7.
                        e.Graphics.DrawLine(Pens.Black, 2, 7, 7, 7);
                        e.Graphics.DrawLine(Pens.Black, 2, 6, 7, 6);
                        break;
                    case ButtonContent.Plus:
                        e.Graphics.DrawLine(Pens.Black, 2, 4, 6, 4);
                        e.Graphics.DrawLine(Pens.Black, 4, 2, 4, 6);
                        break;
                    case ButtonContent.Minus:
                        e.Graphics.DrawLine(Pens.Black, 2, 4, 6, 4);
                        break;
                }
                break;
            case ButtonSize.Medium:
                switch (content)
                {
                    case ButtonContent.ArrowLeft:
                        // Medium symbols use the area from 3 to 10; this arrow has four strokes,
                        // from x 8 (y 3 to 10) down to x 5 (y 6 to 7).
                        e.Graphics.DrawLine(Pens.Black, 8, 3, 8, 10);
                        e.Graphics.DrawLine(Pens.Black, 7, 4, 7, 9);
                        e.Graphics.DrawLine(Pens.Black, 6, 5, 6, 8);
                        e.Graphics.DrawLine(Pens.Black, 5, 6, 5, 7);
                        break;
                    case ButtonContent.ArrowDown:
                        e.Graphics.DrawLine(Pens.Black, 6, 8, 7, 8);
                        e.Graphics.DrawLine(Pens.Black, 5, 7, 8, 7);
                        e.Graphics.DrawLine(Pens.Black, 4, 6, 9, 6);
                        e.Graphics.DrawLine(Pens.Black, 3, 5, 10, 5);
                        break;
                    case ButtonContent.ArrowRight:
                        e.Graphics.DrawLine(Pens.Black, 5, 3, 5, 10);
                        e.Graphics.DrawLine(Pens.Black, 6, 4, 6, 9);
                        e.Graphics.DrawLine(Pens.Black, 7, 5, 7, 8);
                        e.Graphics.DrawLine(Pens.Black, 8, 6, 8, 7);
                        break;
                    case ButtonContent.ArrowUp:
                        e.Graphics.DrawLine(Pens.Black, 3, 8, 10, 8);
                        e.Graphics.DrawLine(Pens.Black, 4, 7, 9, 7);
                        e.Graphics.DrawLine(Pens.Black, 5, 6, 8, 6);
                        e.Graphics.DrawLine(Pens.Black, 6, 5, 7, 5);
                        break;
                    case ButtonContent.Cross:
                        e.Graphics.DrawLine(Pens.Black, 3, 3, 10, 10);
                        e.Graphics.DrawLine(Pens.Black, 3, 10, 10, 3);
                        break;
                    case ButtonContent.Maximize:
                        // A box from 3 to 10 whose top edge is three pixels thick.
                        e.Graphics.DrawLine(Pens.Black, 3, 3, 10, 3);
                        e.Graphics.DrawLine(Pens.Black, 3, 4, 10, 4);
                        e.Graphics.DrawLine(Pens.Black, 3, 5, 10, 5);
                        e.Graphics.DrawLine(Pens.Black, 3, 3, 3, 10);
                        e.Graphics.DrawLine(Pens.Black, 3, 10, 10, 10);
                        e.Graphics.DrawLine(Pens.Black, 10, 10, 10, 3);
                        break;
                    case ButtonContent.Minimize:
                        // Three lines at the bottom, at y 8, 9 and 10.
                        e.Graphics.DrawLine(Pens.Black, 3, 10, 10, 10);
                        e.Graphics.DrawLine(Pens.Black, 3, 9, 10, 9);
                        e.Graphics.DrawLine(Pens.Black, 3, 8, 10, 8);
                        break;
                    case ButtonContent.Plus:
                        e.Graphics.DrawLine(Pens.Black, 3, 6, 9, 6);
                        e.Graphics.DrawLine(Pens.Black, 6, 3, 6, 9);
                        break;
                    case ButtonContent.Minus:
                        e.Graphics.DrawLine(Pens.Black, 3, 6, 9, 6);
                        break;
                }
                break;
        }
    }

    protected override void Dispose(bool disposing)
    {
        // Components are disposed only on an explicit Dispose, not when called from a finalizer.
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// The MaximumSize and MinimumSize assignments here pass through the overrides, which ignore
    /// the 10 x 10 argument and apply GetSideLength; for the defaults Small and ArrowRight that is
    /// also 10.
    /// </summary>
    private void InitializeComponent()
    {
        this.SuspendLayout();
        this.AutoScaleDimensions = new SizeF(6F, 13F);
        this.AutoScaleMode = AutoScaleMode.Font;
        this.BackColor = System.Drawing.Color.Transparent;
        MaximumSize = new System.Drawing.Size(10, 10);
        MinimumSize = new System.Drawing.Size(10, 10);
        this.Name = "SmallButton";
        this.Size = new System.Drawing.Size(10, 10);
        this.ResumeLayout(false);
    }
}
