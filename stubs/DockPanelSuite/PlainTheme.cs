// Stand-in for a DockPanelSuite theme package (none is served for DockPanelSuite 3.1.1, whose
// DockPanel refuses to show a DockContent until DockPanel.Theme is set): a plain theme on
// ThemeBase with every part the library asks a theme for, drawn in the system colours. The tab
// strip of a dock pane is the program's own, handed to the constructor.
using System.Drawing;
using System.Windows.Forms;

namespace WeifenLuo.WinFormsUI.Docking
{
    /// <summary>
    /// A plain docking theme: captions, auto-hide tabs, splitters, dock windows, the drop
    /// indicators and the drop outline, in the system colours; the panes' tab strips come from the
    /// factory given. Set it as DockPanel.Theme before the first content is shown.
    /// </summary>
    public class PlainTheme : ThemeBase
    {
        public PlainTheme(DockPanelExtender.IDockPaneStripFactory dockPaneStripFactory)
        {
            Skin = new DockPanelSkin();
            Extender.DockPaneStripFactory = dockPaneStripFactory;
            Extender.DockPaneCaptionFactory = new CaptionFactory();
            Extender.AutoHideStripFactory = new AutoHideStripFactory();
            Extender.AutoHideWindowFactory = new AutoHideWindowFactory();
            Extender.DockPaneSplitterControlFactory = new PaneSplitterFactory();
            Extender.WindowSplitterControlFactory = new WindowSplitterFactory();
            Extender.DockWindowFactory = new DockWindowFactory();
            Extender.DockIndicatorFactory = new DockIndicatorFactory();
            Extender.DockOutlineFactory = new DockOutlineFactory();
            Extender.PaneIndicatorFactory = new PaneIndicatorFactory();
            Extender.PanelIndicatorFactory = new PanelIndicatorFactory();
        }

        private class CaptionFactory : DockPanelExtender.IDockPaneCaptionFactory
        {
            public DockPaneCaptionBase CreateDockPaneCaption(DockPane pane)
            {
                return new PlainDockPaneCaption(pane);
            }
        }

        private class AutoHideStripFactory : DockPanelExtender.IAutoHideStripFactory
        {
            public AutoHideStripBase CreateAutoHideStrip(DockPanel panel)
            {
                return new PlainAutoHideStrip(panel);
            }
        }

        private class AutoHideWindowFactory : DockPanelExtender.IAutoHideWindowFactory
        {
            public DockPanel.AutoHideWindowControl CreateAutoHideWindow(DockPanel panel)
            {
                return new DockPanel.AutoHideWindowControl(panel);
            }
        }

        private class PaneSplitterFactory : DockPanelExtender.IDockPaneSplitterControlFactory
        {
            public DockPane.SplitterControlBase CreateSplitterControl(DockPane pane)
            {
                return new DockPane.SplitterControlBase(pane);
            }
        }

        private class WindowSplitterFactory : DockPanelExtender.IWindowSplitterControlFactory
        {
            public SplitterBase CreateSplitterControl(ISplitterHost host)
            {
                return new WindowSplitter(host);
            }
        }

        private class DockWindowFactory : DockPanelExtender.IDockWindowFactory
        {
            public DockWindow CreateDockWindow(DockPanel dockPanel, DockState dockState)
            {
                return new PlainDockWindow(dockPanel, dockState);
            }
        }

        private class DockIndicatorFactory : DockPanelExtender.IDockIndicatorFactory
        {
            public DockPanel.DockDragHandler.DockIndicator CreateDockIndicator(DockPanel.DockDragHandler dockDragHandler)
            {
                return new DockPanel.DockDragHandler.DockIndicator(dockDragHandler);
            }
        }

        private class DockOutlineFactory : DockPanelExtender.IDockOutlineFactory
        {
            public DockOutlineBase CreateDockOutline()
            {
                return new PlainDockOutline();
            }
        }

        private class PaneIndicatorFactory : DockPanelExtender.IPaneIndicatorFactory
        {
            public DockPanel.IPaneIndicator CreatePaneIndicator(ThemeBase theme)
            {
                return new PlainPaneIndicator();
            }
        }

        private class PanelIndicatorFactory : DockPanelExtender.IPanelIndicatorFactory
        {
            public DockPanel.IPanelIndicator CreatePanelIndicator(DockStyle style, ThemeBase theme)
            {
                return new PlainPanelIndicator(style);
            }
        }

        /// <summary>
        /// A dock window of the panel (its sides and its document area), as the library lays it out.
        /// </summary>
        private class PlainDockWindow : DockWindow
        {
            public PlainDockWindow(DockPanel dockPanel, DockState dockState)
                : base(dockPanel, dockState)
            {
            }
        }

        /// <summary>
        /// The splitter between a dock window (or the auto-hide window) and the rest of the panel:
        /// a bar in the control colour that starts the library's splitter drag.
        /// </summary>
        private class WindowSplitter : SplitterBase
        {
            private readonly ISplitterHost host;

            public WindowSplitter(ISplitterHost host)
            {
                this.host = host;
                BackColor = SystemColors.Control;
            }

            protected override int SplitterSize
            {
                get
                {
                    Measures measures = host.DockPanel.Theme.Measures;
                    return host.IsDockWindow ? measures.SplitterSize : measures.AutoHideSplitterSize;
                }
            }

            protected override void StartDrag()
            {
                host.DockPanel.BeginDrag(host, RectangleToScreen(ClientRectangle));
            }
        }
    }
}
