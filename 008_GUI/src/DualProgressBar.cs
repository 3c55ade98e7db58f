/*
 * Draws two progress scales in one control as nested bars: an outer bar at full client height and
 * an inner bar drawn on top, inset vertically by a margin. Normally the outer bar shows the
 * secondary scale and the inner bar the primary one. ExchangeScales swaps them, and
 * KeepColorsOnExchangedScales decides whether colors follow the scales or stay with the layers.
 * Every setter acts only on a real change: it invalidates the control and raises PropertyChanged
 * through NotifyPropertyChanged. Widths are computed in integer pixels from each scale's minimum
 * and maximum at paint time.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Diagnostics;
public class DualProgressBar : UserControl
{
    /// <summary>
    /// Both scales default to 0..100. No setter checks that minimum is below maximum or that values
    /// lie between them, so callers must keep values in range.
    /// </summary>
    private int primaryMinimum = 0;
    private int primaryMaximum = 100;
    private int secondaryMaximum = 100;
    private int secondaryMinimum = 0;
    private int primaryValue = 0;
    private int secondaryValue = 0;
    /// <summary>
    /// When true, the outer bar shows the primary scale and the inner bar shows the secondary
    /// scale.
    /// </summary>
    private bool exchangeScales = false;
    /// <summary>
    /// Pixels left above and below the inner bar. The inner height is ClientSize.Height minus twice
    /// this value, so 18 px with margin 2 gives 14 px.
    /// </summary>
    private int primaryScaleMargin = 2;
    private Color borderColor = Color.Black;
    private Color primaryColor = Color.DarkGreen;
    private Color secondaryColor = Color.LightGreen;
    /// <summary>
    /// With scales exchanged, true keeps the primary color on the primary scale. False leaves each
    /// color on its layer.
    /// </summary>
    private bool keepColorsOnExchangedScales;
    [global::System.Diagnostics.DebuggerNonUserCode, global::System.CodeDom.Compiler.GeneratedCode("System.Windows.Forms.Design", "2.0.0.0")]
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }
    /// <summary>
    /// Backing delegate for PropertyChanged. The event accessors combine and remove handlers on it
    /// explicitly.
    /// </summary>
    private PropertyChangedEventHandler propertyChanged;
    private IContainer components;
    [Description("Informiert über Änderungen an den Properties dieser Klasse"), Category("DualProgressBar")]
    public event  PropertyChangedEventHandler PropertyChanged
    {
        add
        {
            this.propertyChanged =  (PropertyChangedEventHandler)System.Delegate.Combine(this.propertyChanged, value);
        }
        remove
        {
            this.propertyChanged =  (PropertyChangedEventHandler)System.Delegate.Remove(this.propertyChanged, value);
        }
    }
    public DualProgressBar()
    {
        // Double buffering with all painting done in WM_PAINT avoids flicker from the full repaint
        // that each property change triggers.
        this.SetStyle(global::System.Windows.Forms.ControlStyles.OptimizedDoubleBuffer, true);
        this.SetStyle(global::System.Windows.Forms.ControlStyles.UserPaint, true);
        this.SetStyle(global::System.Windows.Forms.ControlStyles.AllPaintingInWmPaint, true);
        this.InitializeComponent();
    }
    [Category("DualProgressBar"), Description("The current Value for the primary scale."), DefaultValue(0)]
    public int PrimaryValue
    {
        set
        {
            // The value is compared first, so assigning the same value neither repaints nor raises
            // PropertyChanged. Every property below follows the same pattern.
            if (primaryValue != value)
            {
                primaryValue =  value;
                this.NotifyPropertyChanged("PrimaryValue");
            }
        }
        get
        {
            return this.primaryValue;
        }
    }
    [Category("DualProgressBar"), Description("The current Value for the secondary scale."), DefaultValue(0)]
    public int SecondaryValue
    {
        set
        {
            if (secondaryValue != value)
            {
                secondaryValue =  value;
                this.NotifyPropertyChanged("SecondaryValue");
            }
        }
        get
        {
            return this.secondaryValue;
        }
    }
    [Category("DualProgressBar"), Description("The Maximum Value for the primary scale."), DefaultValue(100)]
    public int PrimaryMaximum
    {
        set
        {
            if ((primaryMaximum != value))
            {
                primaryMaximum =  value;
                this.NotifyPropertyChanged("PrimaryMaximum");
            }
        }
        get
        {
            return this.primaryMaximum;
        }
    }
    [Category("DualProgressBar"), Description("The Minimum Value for the primary scale."), DefaultValue(0)]
    public int PrimaryMinimum
    {
        set
        {
            if ((this.primaryMinimum != value))
            {
                this.primaryMinimum =  value;
                this.NotifyPropertyChanged("PrimaryMinimum");
            }
        }
        get
        {
            return this.primaryMinimum;
        }
    }
    [Category("DualProgressBar"), Description("The Maximum Value for the secondary scale."), DefaultValue(100)]
    public int SecondaryMaximum
    {
        set
        {
            if ((this.secondaryMaximum != value))
            {
                this.secondaryMaximum =  value;
                this.NotifyPropertyChanged("SecondaryMaximum");
            }
        }
        get
        {
            return this.secondaryMaximum;
        }
    }
    [Category("DualProgressBar"), Description("The Minimum Value for the secondary scale."), DefaultValue(0)]
    public int SecondaryMinimum
    {
        set
        {
            if ((this.secondaryMinimum != value))
            {
                this.secondaryMinimum =  value;
                this.NotifyPropertyChanged("SecondaryMinimum");
            }
        }
        get
        {
            return this.secondaryMinimum;
        }
    }
    public bool ExchangeScales
    {
        set
        {
            if (exchangeScales != value)
            {
                exchangeScales =  value;
                this.NotifyPropertyChanged("ExchangeScales");
            }
        }
        get
        {
            return this.exchangeScales;
        }
    }
    public int PrimaryScaleMargin
    {
        set
        {
            if ((this.primaryScaleMargin != value))
            {
                this.primaryScaleMargin =  value;
                this.NotifyPropertyChanged("PrimaryScaleMargin");
            }
        }
        get
        {
            return this.primaryScaleMargin;
        }
    }
    protected override void OnPaint(PaintEventArgs e)
    {
        if (BorderStyle == global::System.Windows.Forms.BorderStyle.FixedSingle)
        {
            ControlPaint.DrawBorder(e.Graphics, this.ClientRectangle, this.BorderColor, ButtonBorderStyle.Solid);
        }
        base.OnPaint(e);
        // The width is scaled to Width - 2 pixels with integer division. A 150 px control at value
        // 50 on 0..100 gives 148 * 50 / 100 = 74 px. Maximum must differ from Minimum because
        // their difference is the divisor, and a large Width times a large value range can
        // overflow int.
        int primaryWidth = ((this.Width - 2) *(this.PrimaryValue - this.PrimaryMinimum)) / (this.PrimaryMaximum - this.PrimaryMinimum);
        int secondaryWidth = ((this.Width - 2) *(this.SecondaryValue - this.SecondaryMinimum)) / (this.SecondaryMaximum - this.SecondaryMinimum);
        using (SolidBrush brush = new SolidBrush(Color.White))
        {
            // The white fill clears the whole control before either bar is drawn.
            e.Graphics.FillRectangle(brush, 0, 0, this.Width, this.Height);
            // The outer bar uses primaryColor only when scales are exchanged and colors are kept.
            // Otherwise it uses secondaryColor.
            brush.Color =  ((this.exchangeScales && this.keepColorsOnExchangedScales) ? this.primaryColor : this.secondaryColor);
            // The outer bar shows the secondary width normally and the primary width when scales
            // are exchanged. It starts at x 0 and spans the full client height.
            e.Graphics.FillRectangle(brush, 0, 0, ((this.exchangeScales) ? primaryWidth : secondaryWidth), this.ClientSize.Height);
            // This is the mirror of the outer bar's choice, so the two bars never share a color.
            brush.Color =  ((this.exchangeScales && this.keepColorsOnExchangedScales) ? this.secondaryColor : this.primaryColor);
            // The inner bar is drawn last so it sits on top, starting primaryScaleMargin pixels
            // from the top edge.
            e.Graphics.FillRectangle(brush, 0, this.primaryScaleMargin, ((this.exchangeScales) ? secondaryWidth : primaryWidth), this.ClientSize.Height - (2 *this.primaryScaleMargin));
        }
    }
    public Color BorderColor
    {
        set
        {
            if ((this.borderColor != value))
            {
                this.borderColor =  value;
                this.NotifyPropertyChanged("BorderColor");
            }
        }
        get
        {
            return this.borderColor;
        }
    }
    public Color PrimaryColor
    {
        set
        {
            if ((this.primaryColor != value))
            {
                this.primaryColor =  value;
                this.NotifyPropertyChanged("PrimaryColor");
            }
        }
        get
        {
            return this.primaryColor;
        }
    }
    public Color SecondaryColor
    {
        set
        {
            if ((this.secondaryColor != value))
            {
                this.secondaryColor =  value;
                this.NotifyPropertyChanged("SecondaryColor");
            }
        }
        get
        {
            return this.secondaryColor;
        }
    }
    public bool KeepColorsOnExchangedScales
    {
        set
        {
            if (keepColorsOnExchangedScales != value)
            {
                keepColorsOnExchangedScales =  value;
                this.NotifyPropertyChanged("KeepColorsOnExchangedScales");
            }
        }
        get
        {
            return this.keepColorsOnExchangedScales;
        }
    }
    private void NotifyPropertyChanged(string propertyName)
    {
        // Invalidate runs first, so the control repaints even with no subscribers. Handlers are
        // then invoked synchronously on the calling thread.
        this.Invalidate();
        if (this.propertyChanged != null)
        {
            this.propertyChanged.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
    private void InitializeComponent()
    {
        this.SuspendLayout();
        this.AutoScaleDimensions =  new SizeF(6f, 13f);
        this.AutoScaleMode =  global::System.Windows.Forms.AutoScaleMode.Font;
        this.Name =  "DualProgressBar";
        this.Size =  new Size(150, 18);
        this.ResumeLayout(false);
    }
}
