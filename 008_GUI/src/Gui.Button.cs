/*
 * A button that shows SelectedColor as a swatch over a checkerboard, plus a drop-down arrow, and
 * opens ColorSelectionForm below itself when clicked. IsOpen is set on click and cleared by the
 * form when it closes, so the button stays drawn pushed while the popup is up. On OK the form
 * calls SetColor, which stores the color and raises ColorChanged. The caption is kept empty so
 * only the swatch and arrow are drawn.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

public class ColorButton : Button
{
    #region Events
    //Raised when the color value of the control changes
    public event EventHandler ColorChanged
    {
        // Synchronized accessors lock on the instance, so handlers added or removed from different
        // threads are not lost.
        [MethodImpl(MethodImplOptions.Synchronized)]
        add { colorChanged += value; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove { colorChanged -= value; }
    }
    //Change color
    private EventHandler colorChanged = null;
    #endregion
    #region Custom Window Changes
    private Color selectedColor = Color.Red;
    public ColorButton()
    {
        InitializeComponent();
    }

    public Color SelectedColor
    {
        get
        {
            return selectedColor;
        }
        set
        {
            // Assigning an equal color does nothing, and this setter never raises ColorChanged;
            // only SetColor does.
            if (selectedColor != value)
            {
                selectedColor = value;
                this.Invalidate();
            }
        }
    }
    internal void SetColor(Color color)
    {
        SelectedColor = color;

        // ColorChanged is raised even when the color is unchanged.
        if (colorChanged != null)
            colorChanged(this, new EventArgs());
    }
    internal bool IsOpen
    {
        get
        {
            return isOpen;
        }
        set
        {
            isOpen = value;
        }
    }
    /// <summary>
    /// Text always reads as empty, and any assignment stores an empty string so no caption is drawn
    /// over the swatch.
    /// </summary>
    public override string Text
    {
        get
        {
            return string.Empty;
        }
        set
        {
            base.Text = string.Empty;
        }
    }
    #endregion
    #region Overridden methods - handling button look
    protected override void OnMouseDown(MouseEventArgs mevent)
    {
        mousePressed = true;
        base.OnMouseDown(mevent);
    }

    protected override void OnMouseUp(MouseEventArgs mevent)
    {
        mousePressed = false;
        base.OnMouseUp(mevent);
    }
    protected override void OnClick(EventArgs e)
    {
        // isOpen is set and the button repainted before the popup opens, so it shows pushed at
        // once. The form is placed at the button's bottom-left corner in screen coordinates and
        // shown modeless.
        isOpen = true;
        Refresh();
        Parent.PointToScreen(new Point(Left, Bottom));
        ColorSelectionForm ccd = new ColorSelectionForm();
        ccd.CurrentColor = SelectedColor;
        ccd.NewColor = SelectedColor;
        ccd.OwnerButton = this;
        ccd.Location = Parent.PointToScreen(new Point(Left, Bottom));
        ccd.Show();
    }
    protected override void OnPaint(PaintEventArgs e)
    {
        base.OnPaint(e);
        int pd = 0;
        // The button is drawn pushed while the popup is open or while the mouse is held down over
        // it. pd then shifts the contents by one pixel.
        if (isOpen || ((mousePressed) && RectangleToScreen(ClientRectangle).Contains(Cursor.Position)))
        {
            ControlPaint.DrawButton(e.Graphics, e.ClipRectangle, ButtonState.Pushed);
            pd = 1;
        }
        // The swatch is inset 5 pixels and leaves 19 pixels on the right for the separator and
        // arrow. For a 75×23 button this gives a 51×12 swatch ending at x = 56.
        Rectangle rec = new Rectangle(ClientRectangle.Left + 5 + pd, ClientRectangle.Top + 5 + pd, ClientRectangle.Width - 24, ClientRectangle.Height - 11);
        using (Pen p = new Pen(System.Drawing.SystemColors.ControlDark))
        {
            if (Enabled)
            {
                ColorSelectionForm.DrawCheckerboard(e.Graphics, rec);
                //Paints color rectangle
                using (Brush brush = new SolidBrush(selectedColor))
                {
                    e.Graphics.FillRectangle(brush, rec);
                }
                //Paints borders
                e.Graphics.DrawRectangle(p, rec);
            }
            // The dark and light lines side by side make an etched separator; it is drawn even
            // when the button is disabled, while the swatch is not.
            e.Graphics.DrawLine(p, rec.Right + 4, rec.Top, rec.Right + 4, rec.Bottom);
        }
        using (Pen p2 = new Pen(System.Drawing.SystemColors.ControlLightLight))
        {
            e.Graphics.DrawLine(p2, rec.Right + 5, rec.Top, rec.Right + 5, rec.Bottom);
        }
        //Paints arrow
        using (Pen p1 = new Pen(Enabled ? System.Drawing.SystemColors.ControlText : System.Drawing.SystemColors.GrayText))
        {
            Point pt = new Point(rec.Right, (ClientRectangle.Height + pd) / 2);
            // Lines of 5, 3 and then 1 pixel stack into a small downward arrow, 9 to 13 pixels
            // right of the swatch.
            e.Graphics.DrawLine(p1, pt.X + 9, pt.Y - 1, pt.X + 13, pt.Y - 1);
            e.Graphics.DrawLine(p1, pt.X + 10, pt.Y, pt.X + 12, pt.Y);
            e.Graphics.DrawLine(p1, pt.X + 11, pt.Y, pt.X + 11, pt.Y + 1);
        }
    }
    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
            components.Dispose();
        base.Dispose(disposing);

    }

    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
    }

    bool mousePressed;
    bool isOpen = false;
    private System.ComponentModel.IContainer components;
    #endregion
}
