/*
 * A Windows Forms control that hands its painting to an injected IPainter and turns mouse, wheel,
 * keyboard, leave and resize events into its own events, with y flipped so that zero is the bottom
 * edge. Repaint requests arrive through IRedrawable.QueueRepainting: while IsAnimating is on they
 * only set a flag, and a timer running at FrameRate turns each tick's requests into at most one
 * Invalidate; otherwise they invalidate at once. BuildContextMenu rebuilds the context menu from a
 * menu definition, recursing into sub nodes, and each leaf raises ItemClicked with the context and
 * its MouseState. The menu can open only during BuildContextMenu's own Show call.
 */
using IMenuContext = DrawItem;
using MenuItemTag = ObjectIdentity;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

/// <summary>
/// Represent the base control for drawing 2D content on a windows form.
/// </summary>
[ToolboxItem(true)]
internal class Visualizer2DControl : UserControl, IRedrawable
{
    private readonly IPainter graphicsProcessor;
    private bool alwaysOnTop;
    /// <summary>
    /// Exists only while IsAnimating is true; the IsAnimating setter creates, starts, stops and
    /// disposes it.
    /// </summary>
    private Timer invalidatingTimer;
    private bool invalidationOperationPending;
    /// <summary>
    /// Set by QueueRepainting during animation and cleared by the timer tick, so several requests
    /// within one tick give a single repaint.
    /// </summary>
    private bool isInvalidating;
    /// <summary>
    /// True only around the Show call in BuildContextMenu; OpeningLayout cancels any opening while
    /// it is false, such as a plain right click.
    /// </summary>
    private bool readyForLayoutEvents = false;
    /// <summary>
    /// The default returns the pointer's screen position, which BuildContextMenu uses as the place
    /// to show the menu.
    /// </summary>
    private Func<Point> pointerPositionGetter = () => MousePosition;
    private Action resized;
    private Action<IMenuContext, MenuItemTag> itemClicked;
    private Action<Point2D> mouseMoved;
    private Action<MouseButtonIndex, Point2D> buttonPressed;
    private Action<MouseButtonIndex, Point2D> buttonReleased;
    private Action<Point2D> doubleClicked;
    private Action<MouseButtonIndex, Point2D> scrolled;
    private Action exited;
    private Action<Key> keyboardDown;
    private Action<Key> keyboardUp;
    private bool blockingClosing;
    private System.ComponentModel.IContainer components = null;
    private ContextMenuStrip mainContextMenu;
    /// <summary>
    /// Default of 20 frames per second gives a 50 ms timer interval.
    /// </summary>
    private int frameRate = 20;

    /// <summary>
    /// constructor
    /// </summary>
    /// <param name="graphicsProcessor"></param>
    public Visualizer2DControl(IPainter graphicsProcessor)
    {
        this.graphicsProcessor = graphicsProcessor;
        InitializeComponent();
        Dock = DockStyle.Fill;
        // InitializeComponent wires the other input handlers; the wheel and resize handlers are
        // attached here.
        MouseWheel += HandleMouseWheel;
        Resize += HandleResize;
    }

    /// <summary>
    /// allow others to intercept the mouse coordinates
    /// </summary>
    public Func<Point> PointerPositionSource
    {
        get => pointerPositionGetter;
        set => pointerPositionGetter = value;
    }

    /// <summary>
    /// set the minimum size of the control
    /// </summary>
    /// <param name="width"></param>
    /// <param name="height"></param>
    public void SetMinimumSize(int width, int height)
    {
        MinimumSize = new Size(width, height);
    }


    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Color Background
    {
        get => BackColor;
        set
        {
            // Compares only the ARGB channels, so a color with equal channels causes no repaint.
            if (IsSameColor(value)) return;
            BackColor = value;
            Invalidate();
        }
    }


    /// <summary>
    /// During animation the request is only recorded for the next timer tick; otherwise the control
    /// invalidates right away.
    /// </summary>
    void IRedrawable.QueueRepainting()
    {
        if (invalidationOperationPending)
        {
            isInvalidating = true;
            return;
        }

        Invalidate();
    }

    /// <summary>
    /// Notify that the control was resized.
    /// </summary>
    public event Action Resized
    {
        add { resized += value; }
        remove
        {
            if (resized == null) return;
            resized -= value;
        }
    }

    /// <summary>
    /// notify that an item of the context menu was clicked
    /// </summary>
    public event Action<IMenuContext, MenuItemTag> ItemClicked
    {
        add { itemClicked += value; }
        remove
        {
            if (itemClicked == null)
                return;
            itemClicked -= value;
        }
    }

    /// <summary>
    /// notify that the mouse was moved to the given point
    /// </summary>
    public event Action<Point2D> MouseMoved
    {
        add { mouseMoved += value; }
        remove
        {
            if (mouseMoved == null)
                return;
            mouseMoved -= value;
        }
    }

    /// <summary>
    /// notify that the mouse button was pressed
    /// </summary>
    public event Action<MouseButtonIndex, Point2D> ButtonPressed
    {
        add { buttonPressed += value; }
        remove
        {
            if (buttonPressed == null) return;
            buttonPressed -= value;
        }
    }

    /// <summary>
    /// notify the upping of a button
    /// </summary>
    public event Action<MouseButtonIndex, Point2D> ButtonReleased
    {
        add { buttonReleased += value; }
        remove
        {
            if (buttonReleased == null) return;
            buttonReleased -= value;
        }
    }


    /// <summary>
    /// notify double clicking of the button
    /// </summary>
    public event Action<Point2D> DoubleClicked
    {
        add { doubleClicked += value; }
        remove { doubleClicked -= value; }
    }


    /// <summary>
    /// notify that the mouse is being wheeled
    /// </summary>
    public event Action<MouseButtonIndex, Point2D> Scrolled
    {
        add { scrolled += value; }
        remove { scrolled -= value; }
    }


    /// <summary>
    /// notify that the mouse left the control
    /// </summary>
    public event Action Exited
    {
        add { exited += value; }
        remove { exited -= value; }
    }


    /// <summary>
    /// notify that a key was pressed
    /// </summary>
    public event Action<Key> KeyboardDown
    {
        add { keyboardDown += value; }
        remove { keyboardDown -= value; }
    }


    /// <summary>
    /// notify that a key was taken up
    /// </summary>
    public event Action<Key> KeyboardUp
    {
        add { keyboardUp += value; }
        remove { keyboardUp -= value; }
    }

    /// <summary>
    /// adjust the cursor
    /// </summary>
    /// <param name="newCursor"></param>
    public void ApplyCursor(CursorKind newCursor)
        => Cursor = Visualization.Drawing.TwoD.WinFormsGui.CursorConverter.ToCursor(newCursor);


    /// <summary>
    /// build and show the context menu
    /// </summary>
    public void BuildContextMenu(IMenuContext context, MenuDefinition menu)
    {
        mainContextMenu.SuspendLayout();
        // One slot per top-level node, filled in the order the nodes are listed.
        var commands = new ToolStripItem[menu.DescriptionNodes.Count];

        var index = 0;
        foreach (var node in menu.DescriptionNodes)
        {
            var part = new ToolStripMenuItem(node.CommandName);
            // A node without sub nodes is a clickable command; any other node becomes a dropdown
            // built by CreateSubMenu.
            if (node.SubNodes.Count == 0)
            {
                // HandleClickOnCommand reads this tuple back to raise ItemClicked.
                part.Tag = new Tuple<IMenuContext, MenuItemTag>(context, node.MouseState);
                part.Click += HandleClickOnCommand;
            }
            else
            {
                // Keeps this dropdown open when one of its items is clicked.
                part.DropDown.Closing += HandleDropdownClosingUserRequest;
                var subMenu = CreateSubMenu(context, node);
                part.DropDownItems.AddRange(subMenu);
            }

            commands[index] = part;
            index++;
        }

        // ContextMenuStrip is mainContextMenu, set in InitializeComponent; the old items are
        // cleared before the new ones are added.
        var itemCollection = new ToolStripItemCollection(ContextMenuStrip, commands);
        mainContextMenu.Items.Clear();
        mainContextMenu.Items.AddRange(itemCollection);
        mainContextMenu.ResumeLayout();

        // The flag is set only for the Show call, so OpeningLayout lets this opening through and
        // cancels the others.
        readyForLayoutEvents = true;
        ContextMenuStrip.Show(pointerPositionGetter());
        readyForLayoutEvents = false;
    }


    /// <summary>
    /// Stores the value and turns the transparent back color style on or off; UpdateStyles applies
    /// the change.
    /// </summary>
    public bool SupportsTransparency
    {
        get => alwaysOnTop;
        set
        {
            alwaysOnTop = value;

            SetStyle(ControlStyles.SupportsTransparentBackColor, value);
            UpdateStyles();
        }
    }

    /// <summary>
    /// Read by WndProc to decide whether hit tests pass through.
    /// </summary>
    public bool SuppressHitTest
    {
        get => blockingClosing;
        set => blockingClosing = value;
    }

    public object AsObject()
    {
        return this;
    }

    /// <summary>
    /// Setting the current value does nothing; true builds a timer with the FrameRate interval,
    /// false stops and disposes it.
    /// </summary>
    public bool IsAnimating
    {
        get => invalidationOperationPending;
        set
        {
            if (invalidationOperationPending == value) return;
            invalidationOperationPending = value;

            if (invalidationOperationPending)
            {
                invalidatingTimer = new Timer();
                InitTimerInterval();
                invalidatingTimer.Tick += HandleInvalidatingTimerTick;
                invalidatingTimer.Start();
            }
            else
            {
                invalidatingTimer.Stop();
                invalidatingTimer.Dispose();
                invalidatingTimer = null;
            }
        }
    }

    public int FrameRate
    {
        get => frameRate;
        set
        {
            // Clamps to 1..100: 0 becomes 1 (1000 ms interval), 250 becomes 100 (10 ms).
            frameRate = Math.Min(100, Math.Max(value, 1));
            InitTimerInterval();
        }
    }

    /// <summary>
    /// lets hit tests pass through the control when hit testing is suppressed
    /// </summary>
    /// <param name="message"></param>
    protected override void WndProc(ref Message message)
    {
        // 0x84 is the Windows hit-test message (WM_NCHITTEST); answering -1 (HTTRANSPARENT) makes
        // the control transparent to the pointer.
        if (message.Msg == 0x84 && SuppressHitTest)
        {
            message.Result = (IntPtr)(-1);
            return;
        }

        base.WndProc(ref message);
    }

    /// <summary>
    /// Lets other code route a message through the same hit-test handling.
    /// </summary>
    internal void ProcessMessage(ref Message message) => WndProc(ref message);


    /// <summary>
    /// Color equality in .NET also compares names, so channels are compared one by one instead.
    /// </summary>
    private bool IsSameColor(Color c2) => new[]
    {
        BackColor.A == c2.A,
        BackColor.R == c2.R,
        BackColor.G == c2.G,
        BackColor.B == c2.B
    }.All(s => s);

    /// <summary>
    /// Invalidates only if a request arrived since the last tick.
    /// </summary>
    private void HandleInvalidatingTimerTick(object sender, EventArgs e)
    {
        if (isInvalidating == false) return;
        isInvalidating = false;
        Invalidate();
    }

    private void InitTimerInterval()
    {
        // Integer division: 20 gives 50 ms, 30 gives 33 ms. Without a timer the value is applied
        // once IsAnimating creates one.
        if (invalidatingTimer != null)
            invalidatingTimer.Interval = 1000 / FrameRate;
    }


    /// <summary>
    /// Repeats BuildContextMenu's leaf-or-branch logic for one level and recurses, so the nesting
    /// depth follows the definition.
    /// </summary>
    private ToolStripItemCollection CreateSubMenu(IMenuContext context, MenuItemDefinition rootCommand)
    {
        var stripCollection = new ToolStripItemCollection(ContextMenuStrip, new ToolStripItem[0]);

        foreach (var node in rootCommand.SubNodes)
        {
            var part = new ToolStripMenuItem(node.CommandName);
            if (node.SubNodes.Count == 0)
            {
                part.Tag = new Tuple<IMenuContext, MenuItemTag>(context, node.MouseState);
                part.Click += HandleClickOnCommand;
            }
            else
            {
                part.DropDown.Closing += HandleDropdownClosingUserRequest;
                var subMenu = CreateSubMenu(context, node);
                part.DropDownItems.AddRange(subMenu);
            }

            stripCollection.Add(part);
        }

        return stripCollection;
    }

    private void HandleClickOnCommand(object sender, EventArgs e)
    {
        // Only leaves subscribe to Click, and each leaf's Tag holds this tuple.
        var data = (sender as ToolStripMenuItem).Tag as Tuple<IMenuContext, MenuItemTag>;
        EventRaiser.Call(itemClicked, data.Item1, data.Item2);
    }

    /// <summary>
    /// Only a close caused by clicking an item is cancelled; other reasons close the dropdown
    /// normally.
    /// </summary>
    private static void HandleDropdownClosingUserRequest(object sender, ToolStripDropDownClosingEventArgs e)
    {
        if (e.CloseReason != ToolStripDropDownCloseReason.ItemClicked) return;
        e.Cancel = true;
    }

    private void HandleMouseMove(object sender, MouseEventArgs e)
    {
        // Points outside the control are dropped. y is flipped: with Height 200, e.Y 50 becomes
        // 150.
        if (e.X < 0 || e.X > Width || e.Y < 0 || e.Y > Height) return;

        EventRaiser.Call(mouseMoved, new Point2D(e.X, Height - e.Y));
    }

    private void HandleMouseDown(object sender, MouseEventArgs e)
    {
        if (e.X < 0 || e.X > Width || e.Y < 0 || e.Y > Height) return;
        var button = MouseButtonMap.GetButtonCode(e.Button);
        // Buttons mapped to none are not reported.
        if (button == MouseButtonIndex.none) return;
        EventRaiser.Call(buttonPressed, button, new Point2D(e.X, Height - e.Y));
    }

    private void HandleMouseUp(object sender, MouseEventArgs e)
    {
        // Unlike press, release has no bounds check, so its point may lie outside the control,
        // including negative y after flipping.
        var button = MouseButtonMap.GetButtonCode(e.Button);
        if (button == MouseButtonIndex.none) return;

        EventRaiser.Call(buttonReleased, button, new Point2D(e.X, Height - e.Y));
    }

    private void HandleMouseWheel(object sender, MouseEventArgs e)
    {
        if (e.X < 0 || e.X > Width || e.Y < 0 || e.Y > Height) return;
        // A positive Delta is wheel_up; zero or negative is wheel_down.
        EventRaiser.Call(scrolled, e.Delta > 0 ? MouseButtonIndex.wheel_up : MouseButtonIndex.wheel_down,
            new Point2D(e.X, Height - e.Y));
    }

    private void HandleDoubleClick(object sender, MouseEventArgs e)
    {
        if (e.X < 0 || e.X > Width || e.Y < 0 || e.Y > Height) return;
        EventRaiser.Call(doubleClicked, new Point2D(e.X, Height - e.Y));
    }

    private void HandleKeyDown(object sender, KeyEventArgs e)
    {
        // Keys without a binding in KeyMap are not reported.
        var key = KeyMap.GetKeyBinding((Keys)e.KeyValue);
        if (!key.IsValid) return;
        EventRaiser.Call(keyboardDown, key.Value);
    }

    private void HandleKeyUp(object sender, KeyEventArgs e)
    {
        var key = KeyMap.GetKeyBinding((Keys)e.KeyValue);
        if (key.IsValid == false) return;

        EventRaiser.Call(keyboardUp, key.Value);
    }

    /// <summary>
    /// Wired to MouseLeave, so it fires when the pointer leaves the control.
    /// </summary>
    private void HandleLeave(object sender, EventArgs e) => EventRaiser.Call(exited);

    private void OnPaintSurface(object sender, PaintEventArgs e)
    {
        // In the designer the painter is not called.
        if (DesignMode) return;
        graphicsProcessor.Paint(e.Graphics);
    }

    private void HandleResize(object sender, EventArgs e) => EventRaiser.Call(resized);

    // the context menu opens only while it is shown from code
    private void OpeningLayout(object sender, System.ComponentModel.CancelEventArgs e)
    {
        if (readyForLayoutEvents) return;
        e.Cancel = true;
    }

    /// <summary>
    /// After base disposal, IsAnimating is set to false so a running timer is stopped and disposed.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }

        base.Dispose(disposing);
        IsAnimating = false;
    }

    /// <summary>
    /// The same Width and Height used to flip y for the input events.
    /// </summary>
    int IRedrawable.ViewWidth => Width;
    int IRedrawable.ViewHeight => Height;

    #region InitializeComponent

    /// <summary>
    /// Sets mainContextMenu as the control's ContextMenuStrip, turns on double buffering and wires
    /// the paint, key, mouse and leave handlers.
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        this.mainContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
        this.SuspendLayout();
        // 
        // contextMenuStrip1
        // 
        this.mainContextMenu.Name = "contextMenuStrip1";
        this.mainContextMenu.Size = new System.Drawing.Size(61, 4);
        this.mainContextMenu.Opening +=
            new System.ComponentModel.CancelEventHandler(this.OpeningLayout);
        // 
        // Visualizer2DControl
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ContextMenuStrip = this.mainContextMenu;
        this.DoubleBuffered = true;
        this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
        this.Name = "Visualizer2DControl";
        this.Size = new System.Drawing.Size(225, 231);
        this.Paint += new System.Windows.Forms.PaintEventHandler(this.OnPaintSurface);
        this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.HandleKeyDown);
        this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.HandleKeyUp);
        this.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.HandleDoubleClick);
        this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.HandleMouseDown);
        this.MouseLeave += new System.EventHandler(this.HandleLeave);
        this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.HandleMouseMove);
        this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.HandleMouseUp);
        this.ResumeLayout(false);
    }

    #endregion
}
