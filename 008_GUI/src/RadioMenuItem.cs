/*
 * A menu item that acts as one radio button among all RadioMenuItem siblings of the same parent
 * strip. A click checks it through CheckOnClick. The check change then unchecks the sibling that
 * was checked before, and clicks on an item that is already checked are dropped, so a click never
 * unchecks an item. Without an image it paints a themed radio glyph in place of the check mark,
 * and it picks the glyph state from hover and press flags that the mouse handlers keep. Under a
 * check-on-click owner item it is enabled only while that owner is checked.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

public class RadioMenuItem : ToolStripMenuItem
{
    public RadioMenuItem()
    {
        Initialize();
    }

    public RadioMenuItem(string text) : base(text, null, (EventHandler)null)
    {
        Initialize();
    }

    public RadioMenuItem(Image image) : base(null, image, (EventHandler)null)
    {
        Initialize();
    }

    public RadioMenuItem(string text, Image image)
        : base(text, image, (EventHandler)null)
    {
        Initialize();
    }

    public RadioMenuItem(string text, Image image,
        EventHandler onClick) : base(text, image, onClick)
    {
        Initialize();
    }

    public RadioMenuItem(string text, Image image,
        EventHandler onClick, string name) : base(text, image, onClick, name)
    {
        Initialize();
    }

    public RadioMenuItem(string text, Image image,
        params ToolStripItem[] dropDownItems) : base(text, image, dropDownItems)
    {
        Initialize();
    }

    public RadioMenuItem(string text, Image image,
        EventHandler onClick, Keys shortcutKeys) : base(text, image, onClick)
    {
        Initialize();
        this.ShortcutKeys = shortcutKeys;
    }

    /// <summary>
    /// Every constructor calls this, so each item toggles its own Checked on click.
    /// </summary>
    private void Initialize()
    {
        this.CheckOnClick = true;
    }

    protected override void OnCheckedChanged(EventArgs e)
    {
        base.OnCheckedChanged(e);
        if (!this.Checked || Parent == null)
        { return; }

        // The loop stops at the first other checked sibling, since at most one should be checked.
        // Setting that sibling to false re-enters its OnCheckedChanged, which returns at once
        // because it is no longer checked.
        foreach (ToolStripItem item in Parent.Items)
        {
            RadioMenuItem radioItem = item as RadioMenuItem;
            if (radioItem != null && radioItem != this && radioItem.Checked)
            {
                radioItem.Checked = false;
                return;
            }
        }
    }

    protected override void OnClick(EventArgs e)
    {
        // Skipping base.OnClick stops CheckOnClick from toggling a checked item back off, and no
        // Click event is raised for it.
        if (this.Checked)
        { return; }
        base.OnClick(e);
    }
    protected override void OnPaint(PaintEventArgs e)
    {
        if (this.Image != null)
        {
            base.OnPaint(e);
            return;
        }
        // The check state is cleared only for the base paint, so the standard check mark is not
        // drawn under the radio glyph, and it is restored right after.
        CheckState savedState = this.CheckState;
        this.CheckState = CheckState.Unchecked;
        base.OnPaint(e);
        this.CheckState = savedState;
        // Pressed takes precedence over hovered; a disabled item looks only at Checked.
        RadioButtonState buttonState = RadioButtonState.UncheckedNormal;
        if (this.Enabled)
        {
            if (isPressed)
            {
                buttonState = this.Checked ? RadioButtonState.CheckedPressed : RadioButtonState.UncheckedPressed;
            }
            else if (isHovered)
            {
                buttonState = this.Checked ? RadioButtonState.CheckedHot : RadioButtonState.UncheckedHot;
            }
            else if (this.Checked)
            {
                buttonState = RadioButtonState.CheckedNormal;
            }
        }
        else if (this.Checked)
        {
            buttonState = RadioButtonState.CheckedDisabled;
        }
        else
        {
            buttonState = RadioButtonState.UncheckedDisabled;
        }
        int offset;
        Point glyphLocation;
        // Centres the glyph vertically. For example, content height 22 and glyph height 13 give
        // (22 - 13) / 2 = 4 after integer division, and the glyph sits 4 px in from the left edge.
        offset = (this.ContentRectangle.Height - RadioButtonRenderer.GetGlyphSize(e.Graphics, buttonState).Height) / 2;
        glyphLocation = new Point(this.ContentRectangle.Location.X + 4, this.ContentRectangle.Location.Y + offset);
        RadioButtonRenderer.DrawRadioButton(e.Graphics, glyphLocation, buttonState);
    }
    protected override void OnMouseEnter(EventArgs e)
    {
        isHovered = true;
        this.Invalidate();
        base.OnMouseEnter(e);
    }

    protected override void OnMouseLeave(EventArgs e)
    {
        isHovered = false;
        base.OnMouseLeave(e);
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
        isPressed = true;
        this.Invalidate();
        base.OnMouseDown(e);
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
        isPressed = false;
        base.OnMouseUp(e);
    }
    public override bool Enabled
    {
        get
        {
            ToolStripMenuItem owner = this.OwnerItem as ToolStripMenuItem;
            // In design mode the base value is returned unchanged, so the item is not shown
            // disabled in the designer.
            if (!this.DesignMode && owner != null && owner.CheckOnClick)
            {
                return base.Enabled && owner.Checked;
            }
            return base.Enabled;
        }
        set
        {
            base.Enabled = value;
        }
    }
    protected override void OnOwnerChanged(EventArgs e)
    {
        ToolStripMenuItem owner = this.OwnerItem as ToolStripMenuItem;
        if (owner != null && owner.CheckOnClick)
        {
            // Enabled depends on the owner's check, so the item must repaint whenever that check
            // changes.
            owner.CheckedChanged += new EventHandler(OwnerCheckedChanged);
        }
        base.OnOwnerChanged(e);
    }

    private void OwnerCheckedChanged(object sender, EventArgs e)
    {
        this.Invalidate();
    }

    private bool isHovered;
    private bool isPressed;
}
