/*
 * Lays out and paints a dock pane's tab strip itself. LayoutTabs rebuilds tabBounds from scratch.
 * It first places the close button when the active content allows closing, then gives each tab its
 * text width plus padding from the left, clamped to the room left. Painting, hit testing, drag
 * outlines and tab bounds all read that dictionary, and layout runs again on every layout pass,
 * refresh and paint. A left mouse-up over a tab makes its content active.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace LineArrayPlugin
{
    /// <summary>
    /// The tab strip of a dock pane: one tab a content, left to right, the active one raised, and
    /// a close button (CloseButton, with the theme's DockPane_Close image) at the right for the
    /// active content. Tabs that do not fit are cut off at the close button.
    /// </summary>
    internal class DockPaneStrip : DockPaneStripBase
    {
        /// <summary>
        /// Space on each side of a tab's text.
        /// </summary>
        private const int TabPadding = 6;
        /// <summary>
        /// Gap at the ends of the strip and beside the close button.
        /// </summary>
        private const int StripPadding = 2;

        private readonly CloseButton closeButton;
        /// <summary>
        /// Keyed by content and rebuilt on every LayoutTabs call; a tab with no entry is neither
        /// drawn nor hit.
        /// </summary>
        private readonly Dictionary<IDockContent, Rectangle> tabBounds = new Dictionary<IDockContent, Rectangle>();

        public DockPaneStrip(DockPane pane)
            : base(pane)
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            closeButton = new CloseButton(ThemeManager.ActiveTheme.GetImage("DockPane_Close"));
            closeButton.Click += OnCloseButtonClick;
            Controls.Add(closeButton);
        }

        protected override int MeasureHeight()
        {
            // Tall enough for one line of text with tab padding, or for the close button with
            // strip padding, whichever is more. For example, a 13-pixel font gives 25 and a
            // 16-pixel button gives 20, so the height is 25.
            return Math.Max(Font.Height + 2 * TabPadding, closeButton.Height + 2 * StripPadding);
        }

        protected override void EnsureTabVisible(IDockContent content)
        {
            // Every tab starts at a fixed place; a new layout shows the active one.
            Invalidate();
        }

        /// <summary>
        /// The index counts tabs in Tabs order, the same order the other loops use. It is -1 when
        /// no tab rectangle holds the point, for example in the space after the last tab.
        /// </summary>
        protected override int HitTest(Point point)
        {
            int index = 0;
            foreach (Tab tab in Tabs)
            {
                Rectangle bounds;
                if (tabBounds.TryGetValue(tab.Content, out bounds) && bounds.Contains(point))
                {
                    return index;
                }
                index++;
            }
            return -1;
        }

        public override GraphicsPath GetOutline(int index)
        {
            // The pane's outline with the tab: used to draw where a dragged content would go.
            GraphicsPath path = new GraphicsPath();
            // The pane outline is in screen coordinates; the tab rectangle is relative to this
            // strip, so it goes through the strip's own RectangleToScreen.
            Rectangle paneBounds = DockPane.RectangleToScreen(DockPane.ClientRectangle);
            path.AddRectangle(paneBounds);
            int position = 0;
            foreach (Tab tab in Tabs)
            {
                Rectangle bounds;
                // An out-of-range index, or a tab with no bounds, adds no tab rectangle and leaves
                // only the pane rectangle.
                if (position == index && tabBounds.TryGetValue(tab.Content, out bounds))
                {
                    path.AddRectangle(RectangleToScreen(bounds));
                }
                position++;
            }
            return path;
        }

        protected override Rectangle GetTabBounds(Tab tab)
        {
            Rectangle bounds;
            // Empty for a tab that has not been laid out yet.
            return tabBounds.TryGetValue(tab.Content, out bounds) ? bounds : Rectangle.Empty;
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            LayoutTabs();
            base.OnLayout(levent);
        }

        protected override void OnRefreshChanges()
        {
            LayoutTabs();
            Invalidate();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            // The hit test runs after the base handling, on the bounds from the last layout.
            int index = HitTest(e.Location);
            if (e.Button == MouseButtons.Left && index >= 0)
            {
                // The tab is found by walking Tabs in the same order HitTest counted.
                int position = 0;
                foreach (Tab tab in Tabs)
                {
                    if (position++ == index)
                    {
                        DockPane.ActiveContent = tab.Content;
                        break;
                    }
                }
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Laid out again before drawing, so the rectangles match the current width and tab
            // texts.
            LayoutTabs();
            Color back = SystemColors.Control;
            Color activeBack = SystemColors.Window;
            Color text = SystemColors.ControlText;
            e.Graphics.Clear(back);
            foreach (Tab tab in Tabs)
            {
                Rectangle bounds;
                if (!tabBounds.TryGetValue(tab.Content, out bounds))
                {
                    continue;
                }
                // Only the active tab gets a window-coloured fill; the others stay on the
                // control-coloured background.
                bool active = tab.Content == DockPane.ActiveContent;
                if (active)
                {
                    using (SolidBrush brush = new SolidBrush(activeBack))
                    {
                        e.Graphics.FillRectangle(brush, bounds);
                    }
                }
                // Text longer than its clamped rectangle stays on one line and ends in an
                // ellipsis.
                TextRenderer.DrawText(e.Graphics, tab.Content.DockHandler.TabText, Font, bounds, text,
                    TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine);
            }
            closeButton.ForeColor = text;
        }

        private void LayoutTabs()
        {
            tabBounds.Clear();
            int right = Width - StripPadding;
            // Hidden when there is no active content or when that content does not allow closing;
            // tabs can then run to the right edge.
            closeButton.Visible = DockPane.ActiveContent != null && DockPane.ActiveContent.DockHandler.CloseButtonVisible;
            if (closeButton.Visible)
            {
                // Placed at the right end and centred vertically; the tabs must end one padding
                // short of it.
                closeButton.Location = new Point(Width - closeButton.Width - StripPadding, (Height - closeButton.Height) / 2);
                right = closeButton.Left - StripPadding;
            }
            int left = StripPadding;
            foreach (Tab tab in Tabs)
            {
                // Null tab text measures as empty, so such a tab is just 2 * TabPadding wide,
                // which is 12.
                int width = TextRenderer.MeasureText(tab.Content.DockHandler.TabText ?? string.Empty, Font).Width + 2 * TabPadding;
                // Clamped to the room left and never below zero, so once the row is full, later
                // tabs get zero width. For example, with 100 pixels of room and tabs of 70 and 60,
                // the second gets 30 and a third gets 0.
                width = Math.Max(0, Math.Min(width, right - left));
                tabBounds[tab.Content] = new Rectangle(left, 0, width, Height);
                left += width;
            }
        }

        private void OnCloseButtonClick(object sender, EventArgs e)
        {
            // A click with no active content does nothing.
            if (DockPane.ActiveContent != null)
            {
                DockPane.CloseActiveContent();
            }
        }
    }
}
