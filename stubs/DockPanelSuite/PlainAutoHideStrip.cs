// Part of the stand-in DockPanelSuite theme (PlainTheme): the tabs of auto-hidden contents.
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace WeifenLuo.WinFormsUI.Docking
{
    /// <summary>
    /// The strips along the panel's edges that hold one tab for each auto-hidden content, panes
    /// one after the other; the tabs on the left and right edges run downwards with their text
    /// turned. Pointing at or clicking a tab shows its content (the library's part). The panel
    /// gives the strip control its whole area and clips it to the edges with a region; where a
    /// region does not clip child windows (Mono), the strip stays behind the dock windows, which
    /// leave the edges free, and paints the panel's background between them.
    /// </summary>
    internal class PlainAutoHideStrip : AutoHideStripBase
    {
        private const int TextPadding = 4;
        private const int TabGap = 2;
        private const int PaneGap = 8;

        private readonly Dictionary<IDockContent, Rectangle> tabBounds = new Dictionary<IDockContent, Rectangle>();

        public PlainAutoHideStrip(DockPanel panel)
            : base(panel)
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            panel.ControlAdded += delegate { KeepBehindDockWindows(); };
            panel.Layout += delegate { KeepBehindDockWindows(); };
        }

        private void KeepBehindDockWindows()
        {
            if (Parent != null && Parent.Controls.GetChildIndex(this) != Parent.Controls.Count - 1)
            {
                Parent.Controls.SetChildIndex(this, Parent.Controls.Count - 1);
            }
        }

        protected override int MeasureHeight()
        {
            return Font.Height + 2 * TextPadding;
        }

        protected override Rectangle GetTabBounds(Tab tab)
        {
            LayoutTabs();
            Rectangle bounds;
            return tabBounds.TryGetValue(tab.Content, out bounds) ? bounds : Rectangle.Empty;
        }

        protected override IDockContent HitTest(Point point)
        {
            LayoutTabs();
            foreach (KeyValuePair<IDockContent, Rectangle> tab in tabBounds)
            {
                if (tab.Value.Contains(point))
                {
                    return tab.Key;
                }
            }
            return null;
        }

        protected override void OnRefreshChanges()
        {
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            LayoutTabs();
            using (SolidBrush background = new SolidBrush(DockPanel.DockBackColor))
            {
                e.Graphics.FillRectangle(background, ClientRectangle);
            }
            using (SolidBrush strip = new SolidBrush(SystemColors.ControlLight))
            {
                foreach (DockState state in new[] { DockState.DockTopAutoHide, DockState.DockBottomAutoHide, DockState.DockLeftAutoHide, DockState.DockRightAutoHide })
                {
                    e.Graphics.FillRectangle(strip, StripBounds(state));
                }
            }
            using (StringFormat centred = new StringFormat())
            using (SolidBrush text = new SolidBrush(SystemColors.ControlText))
            {
                centred.LineAlignment = StringAlignment.Center;
                centred.Alignment = StringAlignment.Center;
                foreach (KeyValuePair<IDockContent, Rectangle> tab in tabBounds)
                {
                    Rectangle bounds = tab.Value;
                    e.Graphics.FillRectangle(SystemBrushes.Control, bounds);
                    e.Graphics.DrawRectangle(SystemPens.ControlDark, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
                    if (bounds.Height > bounds.Width)
                    {
                        // The text runs downwards: drawn in a frame turned a quarter clockwise.
                        GraphicsState state = e.Graphics.Save();
                        e.Graphics.TranslateTransform(bounds.Right, bounds.Top);
                        e.Graphics.RotateTransform(90);
                        e.Graphics.DrawString(TabText(tab.Key), Font, text, new RectangleF(0, 0, bounds.Height, bounds.Width), centred);
                        e.Graphics.Restore(state);
                    }
                    else
                    {
                        TextRenderer.DrawText(e.Graphics, TabText(tab.Key), Font, bounds, SystemColors.ControlText,
                            TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter | TextFormatFlags.SingleLine);
                    }
                }
            }
            base.OnPaint(e);
        }

        private static string TabText(IDockContent content)
        {
            return content.DockHandler.TabText ?? string.Empty;
        }

        /// <summary>
        /// The strip along one edge, between the corners the other strips take (an edge without
        /// auto-hidden panes has an empty strip).
        /// </summary>
        private Rectangle StripBounds(DockState state)
        {
            Rectangle topLeft = RectangleTopLeft;
            Rectangle topRight = RectangleTopRight;
            Rectangle bottomLeft = RectangleBottomLeft;
            Rectangle bottomRight = RectangleBottomRight;
            switch (state)
            {
                case DockState.DockTopAutoHide:
                    return new Rectangle(topLeft.Width, 0, Width - topLeft.Width - topRight.Width, topLeft.Height);
                case DockState.DockBottomAutoHide:
                    return new Rectangle(bottomLeft.Width, Height - bottomLeft.Height, Width - bottomLeft.Width - bottomRight.Width, bottomLeft.Height);
                case DockState.DockLeftAutoHide:
                    return new Rectangle(0, topLeft.Height, topLeft.Width, Height - topLeft.Height - bottomLeft.Height);
                case DockState.DockRightAutoHide:
                    return new Rectangle(Width - topRight.Width, topRight.Height, topRight.Width, Height - topRight.Height - bottomRight.Height);
                default:
                    return Rectangle.Empty;
            }
        }

        /// <summary>
        /// Places the tabs of the panes that are auto-hidden now.
        /// </summary>
        private void LayoutTabs()
        {
            tabBounds.Clear();
            LayoutStrip(StripBounds(DockState.DockTopAutoHide), PanesTop, false);
            LayoutStrip(StripBounds(DockState.DockBottomAutoHide), PanesBottom, false);
            LayoutStrip(StripBounds(DockState.DockLeftAutoHide), PanesLeft, true);
            LayoutStrip(StripBounds(DockState.DockRightAutoHide), PanesRight, true);
        }

        private void LayoutStrip(Rectangle strip, PaneCollection panes, bool vertical)
        {
            if (strip.Width <= 0 || strip.Height <= 0)
            {
                return;
            }
            int position = vertical ? strip.Top : strip.Left;
            foreach (Pane pane in panes)
            {
                foreach (Tab tab in pane.AutoHideTabs)
                {
                    int length = TextRenderer.MeasureText(TabText(tab.Content), Font).Width + 2 * TextPadding;
                    tabBounds[tab.Content] = vertical
                        ? new Rectangle(strip.Left, position, strip.Width, length)
                        : new Rectangle(position, strip.Top, length, strip.Height);
                    position += length + TabGap;
                }
                position += PaneGap;
            }
        }
    }
}
