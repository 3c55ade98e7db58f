/*
 * Covers the screen area of a target with a frozen snapshot of what lies beneath it, then fades or
 * removes that cover through an IProgressListener driven by a timer. ShowCurtain or ShowOver first
 * conceals any earlier run. ShowOver can also attach to a control's screen bounds. Either one then
 * copies the screen into the buffer built in OnResize and shows the form without activating it.
 * BeginProgress starts the timer, and each tick passes step and stepCount to the listener until
 * End is called and the curtain is concealed. While an animation runs, mouse hits fall through to
 * the windows below.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.ComponentModel;
using System.Runtime.InteropServices;
public class CurtainForm : Form
{
    private delegate void CloseInvoker();
    private const int SW_SHOWNOACTIVATE = 4;
    private const int WM_ACTIVATE = 6;
    private const int WA_INACTIVE = 0;
    private const int WM_NCHITTEST = 0x84;
    private IProgressListener listener;
    /// <summary>
    /// Current tick index. BeginProgress and CaptureScreen reset it to 0, and OnPaint treats step 0
    /// as a fresh capture.
    /// </summary>
    private int step;
    private int stepCount;
    private int duration;
    private int stepInterval;
    private bool passClicksThrough;
    /// <summary>
    /// True from BeginProgress until ConcealCurtain. It blocks a second start and enables
    /// click-through in WndProc.
    /// </summary>
    private bool running;
    /// <summary>
    /// Control whose screen bounds the curtain covers. AttachTo sets it and Detach clears it.
    /// </summary>
    private global::System.Windows.Forms.Control target;
    [global::System.Diagnostics.DebuggerNonUserCode, global::System.CodeDom.Compiler.GeneratedCode("System.Windows.Forms.Design", "2.0.0.0")]
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        // Releases the snapshot bitmap and its Graphics whether or not disposing is true.
        this.DisposeBuffer();
        base.Dispose(disposing);
    }
    private Bitmap buffer;
    private Graphics bufferGraphics;
    private IContainer components;
    private const int HTTRANSPARENT = -1;
    public bool PassClicksThrough
    {
        set
        {
            passClicksThrough =  value;
        }
        get
        {
            return passClicksThrough;
        }
    }
    private Timer timer;
    [global::System.Diagnostics.DebuggerStepThrough, global::System.CodeDom.Compiler.GeneratedCode("System.Windows.Forms.Design", "2.0.0.0")]
    private void InitializeComponent()
    {
        base.SuspendLayout();
        AutoScaleDimensions =  new SizeF((float) (6f), (float) (13f));
        base.AutoScaleMode =  global::System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize =  new Size((int) (0x124), (int) (0x10a));
        ControlBox =  false;
        FormBorderStyle =  global::System.Windows.Forms.FormBorderStyle.None;
        base.Name =  "LoadingCurtainForm";
        CurtainOpacity =  0.99;
        ShowIcon =  false;
        ShowInTaskbar =  false;
        this.Text =  "LoadingCurtainForm";
        base.ResumeLayout(false);
    }
    [DllImport("user32.dll")]
    private static extern bool ShowWindow(IntPtr window, int command);
    public CurtainForm()
    {
        this.timer =  new System.Windows.Forms.Timer();
        stepInterval =  50;
        this.InitializeComponent();
        stepInterval =  50;
        timer.Interval =  stepInterval;
        this.timer.Tick +=  new EventHandler(this.OnTimerTick);
        // A non-selectable form cannot take focus, so the covered window keeps the input focus.
        this.SetStyle(global::System.Windows.Forms.ControlStyles.Selectable, false);
        this.UpdateStyles();
        this.CurtainOpacity =  0d;
        // This must run after stepInterval is set, because the Duration setter raises values below
        // the interval up to it. 250 ms at 50 ms later gives stepCount 6.
        this.Duration =  250;
        this.PassClicksThrough =  true;
    }
    public int StepInterval
    {
        set
        {
            // Zero or negative intervals become 1 ms, which keeps the divisor in BeginProgress
            // non-zero.
            if (value <= 0)
            {
                value =  1;
            }
            stepInterval =  value;
            timer.Interval =  value;
            // Reassigning Duration re-runs its clamp against the new interval. For example,
            // Duration 250 with a new interval of 300 becomes 300.
            Duration =  Duration;
        }
        get
        {
            return stepInterval;
        }
    }
    public int Duration
    {
        set
        {
            // Duration is never shorter than one interval, so Duration / StepInterval + 1 is at
            // least 2.
            if (value < stepInterval)
            {
                value =  stepInterval;
            }
            duration =  value;
        }
        get
        {
            return duration;
        }
    }
    public double CurtainOpacity
    {
        set
        {
            // Opacity is capped just below 1, so 1.0 becomes 0.999.
            if (value > 0.999)
            {
                value =  0.999;
            }
            Opacity =  value;
        }
        get
        {
            return Opacity;
        }
    }
    public void ShowCurtain()
    {
        this.ConcealCurtain();
        this.CaptureScreen(null);
    }
    public void ShowOver(IWin32Window owner)
    {
        this.ConcealCurtain();
        // Control.FromHandle returns null for a handle that is not a WinForms control in this
        // process. In that case the curtain keeps its current bounds.
        global::System.Windows.Forms.Control control = global::System.Windows.Forms.Control.FromHandle(owner.Handle);
        if (control != null)
        {
            this.AttachTo(control);
        }
        this.CaptureScreen(owner);
    }
    public void BeginProgress(IProgressListener progressListener)
    {
        // A call made while running is ignored, so the first listener keeps control.
        if (running)
        {
            return;
        }
        listener =  progressListener;
        progressListener.Start(this);
        step =  0;
        // With the defaults, 250 / 50 + 1 = 6. Ticks then report steps 0 to 5 before End runs at
        // step 6.
        stepCount =  Duration / StepInterval + 1;
        running =  true;
        timer.Start();
    }
    public void ConcealCurtain()
    {
        this.CurtainOpacity =  0d;
        // Stopping the timer here means no later tick reaches the listener once the curtain is
        // hidden.
        timer.Stop();
        running =  false;
        this.Detach();
        this.Hide();
    }
    public void ShowWithDefaultProgress()
    {
        this.BeginProgress(new FadeProgressSink());
    }
    public void CloseCurtain()
    {
        // Calls from another thread, such as the CurtainHolder finalizer, are marshalled onto the
        // form's UI thread.
        if (InvokeRequired)
        {
            object[] arguments = new object[] { };
            Invoke(new CurtainForm.CloseInvoker(this.CloseCurtain), arguments);
            return;
        }
        this.ConcealCurtain();
        Close();
    }
    private void AttachTo(global::System.Windows.Forms.Control control)
    {
        // Only one target is tracked, so the handlers on the previous target are removed first.
        if (target != null)
        {
            this.Detach();
        }
        global::System.Drawing.Rectangle bounds = this.GetScreenBounds(control);
        // Bounds is written only when it changes, because a new size raises OnResize, which
        // conceals the curtain and rebuilds the buffer.
        if (Bounds != bounds)
        {
            Bounds =  bounds;
        }
        // The handlers go on the top-level form, because moving that form moves the control
        // without changing the control's own Location.
        control.TopLevelControl.LocationChanged +=  new EventHandler(this.OnTargetLocationChanged);
        control.TopLevelControl.HandleDestroyed +=  new EventHandler(this.OnTargetHandleDestroyed);
        // An owned form stays above its owner, which keeps the curtain over the covered form. An
        // existing Owner is left unchanged.
        if ((Owner == null))
        {
            this.Owner =  control.TopLevelControl as Form;
            this.BringToFront();
        }
        target =  control;
    }
    private global::System.Drawing.Rectangle GetScreenBounds(global::System.Windows.Forms.Control control)
    {
        // A top-level window's Bounds are already in screen coordinates. For a child, a rectangle
        // of its size at 0,0 is mapped from its client coordinates to the screen.
        if (((object) (control.TopLevelControl) == (object) control))
        {
            return control.Bounds;
        }
        global::System.Drawing.Rectangle bounds = control.Bounds;
        bounds.X =  0;
        bounds.Y =  0;
        return control.RectangleToScreen(bounds);
    }
    private void Detach()
    {
        if (((target != null) && (target.TopLevelControl != null)))
        {
            target.TopLevelControl.LocationChanged -=  new EventHandler(this.OnTargetLocationChanged);
            target.TopLevelControl.HandleDestroyed -=  new EventHandler(this.OnTargetHandleDestroyed);
        }
        target =  null;
    }
    private void OnTargetLocationChanged(object sender, EventArgs e)
    {
        // Only the position follows the moved form. The size stays as AttachTo set it.
        global::System.Drawing.Rectangle bounds = this.GetScreenBounds(target);
        Left =  bounds.X;
        Top =  bounds.Y;
        Refresh();
    }
    private void OnTargetHandleDestroyed(object sender, EventArgs e)
    {
        this.CloseCurtain();
    }
    protected override void OnResize(EventArgs e)
    {
        // Any resize ends a running animation and replaces the snapshot bitmap with one that
        // matches the new Bounds. CaptureScreen depends on this buffer.
        this.ConcealCurtain();
        this.DisposeBuffer();
        global::System.Drawing.Graphics graphics = this.CreateGraphics();
        buffer =  new Bitmap((int) (Bounds.Width), (int) (Bounds.Height), graphics);
        bufferGraphics =  Graphics.FromImage(buffer);
        graphics.Dispose();
        base.OnResize(e);
    }
    private void CaptureScreen(IWin32Window owner)
    {
        global::System.Drawing.Graphics graphics = this.CreateGraphics();
        // Copies the screen area under the curtain into the buffer. Used as the background image,
        // it makes the form look identical to what it hides.
        this.bufferGraphics.CopyFromScreen(Bounds.Left, Bounds.Top, 0, 0, Bounds.Size);
        this.BackgroundImage =  buffer;
        // Opacity 0 together with step 0 tells OnPaint to raise the opacity on the next paint.
        CurtainOpacity =  0d;
        step =  0;
        graphics.Dispose();
        // Command 4 is SW_SHOWNOACTIVATE, so the window appears without taking activation from the
        // covered window.
        ShowWindow(this.Handle, 4);
        Refresh();
    }
    private void OnTimerTick(object sender, EventArgs e)
    {
        // Once step reaches stepCount, the listener's End runs and ConcealCurtain stops the timer.
        if (((step >= stepCount)))
        {
            listener.End(this);
            this.ConcealCurtain();
        }
        listener.Update(this, (int) (step), (int) (stepCount));
        step++;
    }
    protected override void OnPaint(global::System.Windows.Forms.PaintEventArgs e)
    {
        if (buffer != null)
        {
            // On the first paint after a capture the snapshot is now drawn, so the curtain is made
            // visible at 0.999.
            if (((CurtainOpacity == 0d) && (step == 0)))
            {
                this.CurtainOpacity =  0.999;
            }
            base.OnPaint(e);
        }
    }
    protected override void WndProc(ref Message m)
    {
        switch (m.Msg)
        {
            case 6:
                // For WM_ACTIVATE, a non-zero low word means this form is being activated, and
                // LParam is then the window losing activation. Focus is handed back to that
                // window.
                if ((((int) (m.WParam) & 0xffff) != 0) && (m.LParam != IntPtr.Zero))
                {
                    global::System.Windows.Forms.Control control = global::System.Windows.Forms.Control.FromHandle(m.LParam);
                    if ((control != null))
                    {
                        control.Focus();
                    }
                }
                break;
            case 0x84:
                // Returning HTTRANSPARENT (-1) sends mouse input to the window underneath, but
                // only while an animation is running.
                if ((passClicksThrough && running))
                {
                    m.Result = (IntPtr)  (-1);
                    return;
                }
                break;
        }
        base.WndProc(ref m);
    }
    private void DisposeBuffer()
    {
        if ((this.bufferGraphics != null))
        {
            this.bufferGraphics.Dispose();
        }
        if (((this.buffer != null)))
        {
            this.buffer.Dispose();
        }
        // Nulling the fields lets DisposeBuffer run repeatedly, from both OnResize and Dispose.
        this.bufferGraphics =  null;
        buffer =  null;
    }
}
