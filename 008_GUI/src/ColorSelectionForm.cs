/*
 * A popup for picking an RGB color from a pre-rendered hue bitmap and an opacity from a horizontal
 * slider, which then hands the result to an owning ColorButton. The form holds two colors:
 * CurrentColor, shown only for comparison, and NewColor. Each way of picking (bitmap click or
 * drag, the slider, or the system ColorDialog) replaces some channels of NewColor and keeps the
 * others. Setting NewColor repaints the preview and the slider. Mouse capture stays on while the
 * pointer is outside the form, so a press elsewhere closes it; closing clears the owner's open
 * state, and OK applies NewColor through the owner's SetColor.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

/// <summary>
/// Popup form used to select a color and its transparency
/// </summary>
internal class ColorSelectionForm : Form
{
    /// <summary>
    /// Layout gradient colors
    /// </summary>
    private  Color[] gradientColors = {
        Color.Red,
        Color.Yellow,
        Color.Green,
        Color.Cyan,
        Color.Blue,
        Color.Magenta,
        Color.Red,
    };

    /// <summary>
    /// previously stored bitmap
    /// </summary>
    private  System.Drawing.Bitmap colorBitmap = null;

    /// <summary>
    /// Associated color button control
    /// </summary>
    private  ColorButton ownerButton = null;
    /// <summary>
    /// Layout color blend
    /// </summary>
    private  ColorBlend colorBlend;
    /// <summary>
    /// Layout color band positions
    /// </summary>
    private  float[] gradientPositions = {
        0f,
        1f / 6f,
        2f / 6f,
        3f / 6f,
        4f / 6f,
        5f / 6f,
        1f
    };
    /// <summary>
    /// Indicates if mouse was initially pressed on the transparency control
    /// </summary>
    private  bool transparencyMouseDown = false;
    /// <summary>
    /// Indicates if left mouse button was pressed on the main color gradient control.
    /// </summary>
    private  bool colorMouseDown = false;
    /// <summary>
    /// Indicates if mouse was moved on the main color gradient control it was initially pressed on
    /// </summary>
    private  bool colorMouseMoved = false;
    /// <summary>
    /// Original current color value
    /// </summary>
    private  Color currentColor = Color.White;
    /// <summary>
    /// Original new color value
    /// </summary>
    private  Color newColor = Color.White;
    private System.Windows.Forms.PictureBox pictureBoxTransparency;
    private System.Windows.Forms.PictureBox pictureBoxColor;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.PictureBox pictureBoxCurrentColor;
    private System.Windows.Forms.PictureBox pictureBoxNewColor;
    private System.Windows.Forms.Button button1;
    private System.Windows.Forms.Label label3;
    private System.Windows.Forms.Label label4;
    private System.ComponentModel.IContainer components;
    private SymbolButton smallButtonColorDialog;
    public ColorSelectionForm()
    {
        // These styles make the form paint itself in one buffered pass, which reduces flicker
        // while the slider and swatches repaint during drags.
        this.SetStyle(ControlStyles.DoubleBuffer, true);
        this.SetStyle(ControlStyles.UserPaint, true);
        this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);

        // Colors and positions are paired index by index, so both arrays need the same length,
        // with positions running from 0 to 1 in sixths.
        colorBlend = new ColorBlend(gradientColors.Length);
        colorBlend.Colors = gradientColors;
        colorBlend.Positions = gradientPositions;

        InitializeComponent();

        // Capture is taken at once so a press outside the popup still reaches OnMouseDown and
        // closes it.
        this.Capture = true;
    }
    /// <summary>
    /// Gets or sets owner color button control
    /// </summary>
    public ColorButton OwnerButton
    {
        get
        {
            return ownerButton;
        }
        set
        {
            ownerButton = value;
        }
    }
    /// <summary>
    /// Gets or sets owner color button control's old color value
    /// </summary>
    public Color CurrentColor
    {
        get
        {
            return currentColor;
        }
        set
        {
            currentColor = value;
            // The swatch is repainted from currentColor, so the setter relies on
            // InitializeComponent having created the picture box.
            pictureBoxCurrentColor.Invalidate();
        }
    }
    /// <summary>
    /// Gets or sets owner color button control's new color value
    /// </summary>
    public Color NewColor
    {
        get
        {
            return newColor;
        }
        set
        {
            // The transparency strip is invalidated as well, because its gradient uses NewColor's
            // RGB and its slider position uses NewColor's alpha.
            newColor = value;
            pictureBoxNewColor.Invalidate();
            pictureBoxTransparency.Invalidate();
        }
    }

    protected override void OnClosed(System.EventArgs e)
    {
        base.OnClosed(e);
        // Clearing IsOpen and refreshing lets the button stop drawing itself pushed, since its
        // OnPaint checks that flag.
        if (ownerButton != null)
        {
            ownerButton.IsOpen = false;
            ownerButton.Refresh();
        }
    }
    protected override void OnMouseLeave(System.EventArgs e)
    {
        base.OnMouseLeave(e);
        // Capture is on only while the pointer is outside the client area. Inside, child controls
        // get their own mouse events; outside, the form keeps receiving them so that OnMouseDown
        // can see a press elsewhere.
        this.Capture = !this.RectangleToScreen(this.ClientRectangle).Contains(System.Windows.Forms.Cursor.Position);
    }
    protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs e)
    {
        base.OnMouseMove(e);
        this.Capture = !this.RectangleToScreen(this.ClientRectangle).Contains(System.Windows.Forms.Cursor.Position);
    }
    protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
    {
        // A press outside the client rectangle reaches this handler only through capture, and it
        // closes the popup instead of being handled as a normal press.
        if (this.RectangleToScreen(this.ClientRectangle).Contains(System.Windows.Forms.Cursor.Position))
            base.OnMouseDown(e);
        else
            Close();
    }
    private void pictureBoxTransparency_Paint(object sender, PaintEventArgs e)
    {
        //Paints background
        DrawCheckerboard(e.Graphics, pictureBoxTransparency.ClientRectangle);
        //Paints actual transparecy scale
        Color c = Color.FromArgb(newColor.R, newColor.G, newColor.B);
        // The gradient runs left to right from transparent to the opaque RGB of NewColor and is
        // drawn over the checkerboard, so each x position shows how that alpha would look.
        LinearGradientBrush lgb = new LinearGradientBrush(pictureBoxTransparency.ClientRectangle, Color.Transparent, c, 0f);
        e.Graphics.FillRectangle(lgb, pictureBoxTransparency.ClientRectangle);
        //Paints slider line
        float value = NewColor.A / 255f;
        // The slider x is alpha scaled to width minus 1. For a client width of 129 and alpha 128:
        // 128 * 128 / 255 = 64.25, which rounds to 64.
        int position = (int)System.Math.Round((float)((pictureBoxTransparency.ClientSize.Width - 1) * value));
        e.Graphics.DrawLine(Pens.Black, position, 0, position, pictureBoxTransparency.ClientSize.Height);
        //Paints slider triangle
        GraphicsPath gp = new GraphicsPath();
        // Draws a small upward triangle, half-width 5 pixels, on the bottom edge and centered on
        // the slider line.
        int length = 5;
        gp.AddLine(position - length, pictureBoxTransparency.ClientSize.Height - 1, position + length, pictureBoxTransparency.ClientSize.Height - 1);
        gp.AddLine(position + length, pictureBoxTransparency.ClientSize.Height - 1, position, pictureBoxTransparency.ClientSize.Height - length - 1);
        gp.AddLine(position, pictureBoxTransparency.ClientSize.Height - length - 1, position - length, pictureBoxTransparency.ClientSize.Height - 1);
        gp.CloseFigure();
        e.Graphics.FillPath(Brushes.White, gp);
        e.Graphics.DrawPath(Pens.Black, gp);
    }
    /// <summary>
    /// Fills the rectangle with 4-pixel cells that alternate white and dark gray, as a backdrop for
    /// translucent colors here and in ColorButton. Min clips the last cells to the right and bottom
    /// edges. For example, at width 10 the third column starts at x = 8 and is drawn 2 pixels wide.
    /// </summary>
    internal static void DrawCheckerboard(Graphics graphics, Rectangle rectangle)
    {
        float cellSize = 4;

        int cellCountWidth = (int)System.Math.Ceiling(rectangle.Width / cellSize); //horizontal cell count
        int cellCountHeight = (int)System.Math.Ceiling(rectangle.Height / cellSize); //vertical cell count

        for (int i = 0; i <= cellCountWidth; i++)
        {
            for (int j = 0; j <= cellCountHeight; j++)
            {
                Brush b = ((i + j) % 2 == 0) ? Brushes.White : Brushes.DarkGray;

                float x = rectangle.Left + i * cellSize;
                float y = rectangle.Top + j * cellSize;
                float w = System.Math.Min(cellSize, rectangle.Right - x);
                float h = System.Math.Min(cellSize, rectangle.Bottom - y);

                graphics.FillRectangle(b, x, y, w, h);
            }
        }
    }
    private void pictureBoxColor_Paint(object sender, PaintEventArgs e)
    {
        // The bitmap is built once and then reused on every paint. The Resize handler sets it to
        // null so that the next paint rebuilds it at the new size.
        if (colorBitmap == null)
            colorBitmap = CreateColorBitmap(pictureBoxColor.ClientSize.Width + 1, pictureBoxColor.ClientSize.Height + 1);

        e.Graphics.DrawImage(colorBitmap, 0, 0);
    }
    /// <summary>
    /// The hue blend is painted vertically (angle 90) over the full area. The left half is then
    /// shaded from black at the edge to transparent, and the right half from transparent to white.
    /// A 2*o band of pure hues stays in the middle; at width 134 the halves cover 0–62 and 72–134.
    /// </summary>
    private System.Drawing.Bitmap CreateColorBitmap(int width, int height)
    {
        Bitmap bmp = new Bitmap(width, height);
        Graphics g = Graphics.FromImage(bmp);
        int o = 5;
        Rectangle c1r = new Rectangle(0, 0, width, height);
        Rectangle wr = new Rectangle(0, 0, width / 2 - o, height);
        Rectangle br = new Rectangle(width / 2 + o, 0, width / 2 - o, height);
        LinearGradientBrush lg = new LinearGradientBrush(c1r, Color.White, Color.Black, 90);
        lg.InterpolationColors = colorBlend;
        lg.WrapMode = WrapMode.TileFlipY;
        g.FillRectangle(lg, c1r);
        LinearGradientBrush hlg = new LinearGradientBrush(wr, Color.Black, Color.Transparent, 0f);
        hlg.WrapMode = WrapMode.TileFlipX;
        g.FillRectangle(hlg, wr);
        LinearGradientBrush hlg1 = new LinearGradientBrush(br, Color.Transparent, Color.White, 0f);
        hlg1.WrapMode = WrapMode.TileFlipX;
        g.FillRectangle(hlg1, br);
        return bmp;
    }

    private void pictureBoxColor_Resize(object sender, System.EventArgs e)
    {
        // Dropping the cache makes the next paint rebuild the bitmap, and SetMainColor ignores
        // clicks until then.
        colorBitmap = null;
        pictureBoxColor.Invalidate();
    }


    private void buttonOk_Click(object sender, EventArgs e)
    {
        // Without an owner button OK just closes the form. SetColor also raises the button's
        // ColorChanged.
        if (ownerButton != null)
            ownerButton.SetColor(NewColor);
        this.Close();
    }
    private void pictureBoxCurrentColor_Paint(object sender, PaintEventArgs e)
    {
        DrawCheckerboard(e.Graphics, pictureBoxCurrentColor.ClientRectangle);
        using (Brush b = new SolidBrush(CurrentColor))
        {
            e.Graphics.FillRectangle(b, pictureBoxCurrentColor.ClientRectangle);
        }
    }
    private void pictureBoxNewColor_Paint(object sender, PaintEventArgs e)
    {
        DrawCheckerboard(e.Graphics, pictureBoxNewColor.ClientRectangle);
        using (Brush b = new SolidBrush(NewColor))
        {
            e.Graphics.FillRectangle(b, pictureBoxNewColor.ClientRectangle);
        }
    }
    /// <summary>
    /// Sets main color
    /// </summary>
    /// <param name="x">X coordinate</param>
    /// <param name="y">Y coordinate</param>
    private void SetMainColor(int x, int y)
    {
        // Drags can carry the pointer beyond the box, giving negative or oversized coordinates.
        // The bounds check skips those, and the current alpha is kept.
        if (colorBitmap != null && !(x < 0 || y < 0 || x >= colorBitmap.Width || y >= colorBitmap.Height))
        {
            Color c = colorBitmap.GetPixel(x, y);
            NewColor = Color.FromArgb(newColor.A, c.R, c.G, c.B);
        }
    }

    private void pictureBoxTransparency_MouseClick(object sender, MouseEventArgs e)
    {
        SetTransparency(e.X);
    }
    /// <summary>
    /// Sets transparency value
    /// </summary>
    /// <param name="x">X coordinate</param>
    private void SetTransparency(int x)
    {
        // This inverts the slider mapping. At width 129, x = 64 gives 255 * 64 / 128 = 127.5,
        // which Math.Round takes to 128. Clamping covers drags past either end.
        int alpha = (int)System.Math.Round((double)(255f * x / (pictureBoxTransparency.ClientSize.Width - 1)));
        alpha = System.Math.Min(alpha, 255);
        alpha = System.Math.Max(alpha, 0);
        NewColor = Color.FromArgb(alpha, newColor.R, newColor.G, newColor.B);
    }
    private void pictureBoxTransparency_MouseDown(object sender, MouseEventArgs e)
    {
        SetTransparency(e.X);
        // The drag flag set here lets MouseMove follow the pointer until MouseUp clears it.
        transparencyMouseDown = true;
    }

    private void pictureBoxTransparency_MouseMove(object sender, MouseEventArgs e)
    {
        if (transparencyMouseDown)
            SetTransparency(e.X);
    }

    private void pictureBoxTransparency_MouseUp(object sender, MouseEventArgs e)
    {
        if (transparencyMouseDown)
            SetTransparency(e.X);
        transparencyMouseDown = false;
    }

    private void pictureBoxColor_MouseDown(object sender, MouseEventArgs e)
    {
        // Only the left button starts a drag, and colorMouseMoved is reset so a plain click can be
        // told apart from a drag.
        if (e.Button == System.Windows.Forms.MouseButtons.Left)
        {
            colorMouseDown = true;
            colorMouseMoved = false;
        }
    }

    private void pictureBoxColor_MouseMove(object sender, MouseEventArgs e)
    {
        if (colorMouseDown)
        {
            colorMouseMoved = true;
            SetMainColor(e.X, e.Y);
        }
    }

    private void pictureBoxColor_MouseUp(object sender, MouseEventArgs e)
    {
        // A press with no movement is skipped here and left to MouseClick, so the color is not set
        // twice.
        if (colorMouseDown && colorMouseMoved)
        {
            SetMainColor(e.X, e.Y);
        }
        colorMouseDown = false;
        colorMouseMoved = false;
    }

    private void pictureBoxColor_MouseClick(object sender, MouseEventArgs e)
    {
        // With Clicks == 1, only the first click of a double-click picks a color.
        if (e.Clicks == 1 && e.Button == System.Windows.Forms.MouseButtons.Left)
            SetMainColor(e.X, e.Y);
    }

    private void smallButtonColorDialog_Click(object sender, System.EventArgs e)
    {
        ColorDialog cd = new ColorDialog();
        // ColorDialog is given RGB only, and the result is merged with the existing alpha so the
        // opacity survives the dialog.
        cd.Color = Color.FromArgb(NewColor.R, NewColor.G, NewColor.B);
        if (cd.ShowDialog(this) ==  System.Windows.Forms.DialogResult.OK)
            NewColor = Color.FromArgb(newColor.A, cd.Color.R, cd.Color.G, cd.Color.B);
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Lays out the fixed controls and wires every picture box's paint and mouse handlers. The
    /// Resize hook on pictureBoxColor is what clears the cached bitmap.
    /// </summary>
    private void InitializeComponent()
    {
        this.pictureBoxTransparency = new System.Windows.Forms.PictureBox();
        this.pictureBoxColor = new System.Windows.Forms.PictureBox();
        this.label1 = new System.Windows.Forms.Label();
        this.label2 = new System.Windows.Forms.Label();
        this.pictureBoxCurrentColor = new System.Windows.Forms.PictureBox();
        this.pictureBoxNewColor = new System.Windows.Forms.PictureBox();
        this.button1 = new System.Windows.Forms.Button();
        this.label3 = new System.Windows.Forms.Label();
        this.label4 = new System.Windows.Forms.Label();
        this.smallButtonColorDialog = new SymbolButton();
        ((System.ComponentModel.ISupportInitialize)(this.pictureBoxTransparency)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.pictureBoxColor)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.pictureBoxCurrentColor)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.pictureBoxNewColor)).BeginInit();
        this.SuspendLayout();
        // 
        // pictureBoxTransparency
        // 
        this.pictureBoxTransparency.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
        this.pictureBoxTransparency.Cursor = System.Windows.Forms.Cursors.Hand;
        this.pictureBoxTransparency.Location = new System.Drawing.Point(3, 121);
        this.pictureBoxTransparency.Name = "pictureBoxTransparency";
        this.pictureBoxTransparency.Size = new System.Drawing.Size(133, 21);
        this.pictureBoxTransparency.TabIndex = 0;
        this.pictureBoxTransparency.TabStop = false;
        this.pictureBoxTransparency.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBoxTransparency_MouseDown);
        this.pictureBoxTransparency.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pictureBoxTransparency_MouseMove);
        this.pictureBoxTransparency.Paint += new System.Windows.Forms.PaintEventHandler(this.pictureBoxTransparency_Paint);
        this.pictureBoxTransparency.MouseClick += new System.Windows.Forms.MouseEventHandler(this.pictureBoxTransparency_MouseClick);
        this.pictureBoxTransparency.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pictureBoxTransparency_MouseUp);
        // 
        // pictureBoxColor
        // 
        this.pictureBoxColor.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
        this.pictureBoxColor.Cursor = System.Windows.Forms.Cursors.Cross;
        this.pictureBoxColor.Location = new System.Drawing.Point(3, 19);
        this.pictureBoxColor.Name = "pictureBoxColor";
        this.pictureBoxColor.Size = new System.Drawing.Size(133, 83);
        this.pictureBoxColor.TabIndex = 1;
        this.pictureBoxColor.TabStop = false;
        this.pictureBoxColor.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBoxColor_MouseDown);
        this.pictureBoxColor.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pictureBoxColor_MouseMove);
        this.pictureBoxColor.Paint += new System.Windows.Forms.PaintEventHandler(this.pictureBoxColor_Paint);
        this.pictureBoxColor.Resize += new System.EventHandler(this.pictureBoxColor_Resize);
        this.pictureBoxColor.MouseClick += new System.Windows.Forms.MouseEventHandler(this.pictureBoxColor_MouseClick);
        this.pictureBoxColor.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pictureBoxColor_MouseUp);
        // 
        // label1
        // 
        this.label1.AutoSize = true;
        this.label1.Location = new System.Drawing.Point(142, 3);
        this.label1.Name = "label1";
        this.label1.Size = new System.Drawing.Size(44, 13);
        this.label1.TabIndex = 2;
        this.label1.Text = "Current:";
        // 
        // label2
        // 
        this.label2.AutoSize = true;
        this.label2.Location = new System.Drawing.Point(142, 45);
        this.label2.Name = "label2";
        this.label2.Size = new System.Drawing.Size(32, 13);
        this.label2.TabIndex = 3;
        this.label2.Text = "New:";
        // 
        // pictureBoxCurrentColor
        // 
        this.pictureBoxCurrentColor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.pictureBoxCurrentColor.Location = new System.Drawing.Point(145, 19);
        this.pictureBoxCurrentColor.Name = "pictureBoxCurrentColor";
        this.pictureBoxCurrentColor.Size = new System.Drawing.Size(51, 23);
        this.pictureBoxCurrentColor.TabIndex = 4;
        this.pictureBoxCurrentColor.TabStop = false;
        this.pictureBoxCurrentColor.Paint += new System.Windows.Forms.PaintEventHandler(this.pictureBoxCurrentColor_Paint);
        // 
        // pictureBoxNewColor
        // 
        this.pictureBoxNewColor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.pictureBoxNewColor.Location = new System.Drawing.Point(145, 61);
        this.pictureBoxNewColor.Name = "pictureBoxNewColor";
        this.pictureBoxNewColor.Size = new System.Drawing.Size(51, 23);
        this.pictureBoxNewColor.TabIndex = 5;
        this.pictureBoxNewColor.TabStop = false;
        this.pictureBoxNewColor.Paint += new System.Windows.Forms.PaintEventHandler(this.pictureBoxNewColor_Paint);
        // 
        // button1
        // 
        this.button1.Location = new System.Drawing.Point(145, 119);
        this.button1.Name = "button1";
        this.button1.Size = new System.Drawing.Size(51, 23);
        this.button1.TabIndex = 6;
        this.button1.Text = "OK";
        this.button1.UseVisualStyleBackColor = true;
        this.button1.Click += new System.EventHandler(this.buttonOk_Click);
        // 
        // label3
        // 
        this.label3.AutoSize = true;
        this.label3.Location = new System.Drawing.Point(3, 3);
        this.label3.Name = "label3";
        this.label3.Size = new System.Drawing.Size(34, 13);
        this.label3.TabIndex = 7;
        this.label3.Text = "Color:";
        // 
        // label4
        // 
        this.label4.AutoSize = true;
        this.label4.Location = new System.Drawing.Point(3, 105);
        this.label4.Name = "label4";
        this.label4.Size = new System.Drawing.Size(46, 13);
        this.label4.TabIndex = 8;
        this.label4.Text = "Opacity:";
        // 
        // smallButtonColorDialog
        // 
        this.smallButtonColorDialog.BackColor = System.Drawing.Color.Transparent;
        this.smallButtonColorDialog.Cursor = System.Windows.Forms.Cursors.Hand;
        this.smallButtonColorDialog.Location = new System.Drawing.Point(126, 6);
        this.smallButtonColorDialog.Name = "smallButtonColorDialog";
        this.smallButtonColorDialog.Size = new System.Drawing.Size(10, 10);
        this.smallButtonColorDialog.TabIndex = 9;
        this.smallButtonColorDialog.Click += new System.EventHandler(this.smallButtonColorDialog_Click);
        // 
        // ColorSelectionControl
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(198, 147);
        this.ControlBox = false;
        this.Controls.Add(this.label4);
        this.Controls.Add(this.label3);
        this.Controls.Add(this.button1);
        this.Controls.Add(this.smallButtonColorDialog);
        this.Controls.Add(this.pictureBoxNewColor);
        this.Controls.Add(this.pictureBoxCurrentColor);
        this.Controls.Add(this.label2);
        this.Controls.Add(this.label1);
        this.Controls.Add(this.pictureBoxColor);
        this.Controls.Add(this.pictureBoxTransparency);
        this.DoubleBuffered = true;
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        this.Name = "ColorSelectionControl";
        this.ShowInTaskbar = false;
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
        this.TopMost = true;
        ((System.ComponentModel.ISupportInitialize)(this.pictureBoxTransparency)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.pictureBoxColor)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.pictureBoxCurrentColor)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.pictureBoxNewColor)).EndInit();
        this.ResumeLayout(false);
        this.PerformLayout();
    }
}
