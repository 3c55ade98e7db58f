using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;

using System.Windows.Forms;
using ALSAZO.GUI;

using BRASATRA.Focus;
using BRASATRA.Focus.Model;
using WeifenLuo.WinFormsUI.Docking;

using Point = System.Drawing.Point;

namespace LineArrayPlugin
{
    /// <summary>
    /// Level view window.
    /// </summary>
    internal class LevelViewDockContent : DockContent, IImageSource
    {
        /// <summary>
        /// Source of the sections and of the ready state.
        /// </summary>
        private readonly ISectionSource sectionSource;

        /// <summary>
        /// Holder of the record that gives the length factor.
        /// </summary>
        private readonly IRecordHolder recordHolder;
        /// <summary>
        /// The single item placed in the primary bounds limits when the window loads.
        /// </summary>
        private readonly IItemMirror itemMirror;
        private readonly IRangeBuilder rangeBuilder;
        private readonly IRangeProvider rangeProvider;
        /// <summary>
        /// InitializeComponent passes this to the LevelView constructor, so it is assigned before
        /// that call.
        /// </summary>
        private readonly IChangeReceiver changeReceiver;
        private readonly IBoundsProvider primaryBounds;
        private readonly IBoundsProvider secondaryBounds;

        /// <summary>
        /// Objects highlighted while the mouse is over the object label.
        /// </summary>
        private readonly IObjectCollection highlightedObjects;

        /// <summary>
        /// Opens the notice of the selected object.
        /// </summary>
        private readonly IOpenerUntyped noticeOpener;

        /// <summary>
        /// Passed to the range builder when the secondary bounds item is made in OnLoaded.
        /// </summary>
        private readonly IDrawingListener drawingListener;

        /// <summary>
        /// Selected group members.
        /// </summary>
        private readonly IGroupSet groupSet;

        /// <summary>
        /// Only its Prepare method is used, when the object label is clicked.
        /// </summary>
        private readonly IPrepare2 preparer;

        /// <summary>
        /// Global selection service.
        /// </summary>
        private readonly IObjectCollection selection;

        private readonly IExtentSource extentSource;

        /// <summary>
        /// Section items of the project.
        /// </summary>
        private readonly IItemCollection2<ISectionItem> sectionItems;
        /// <summary>
        /// InitializeComponent passes this to the LevelView constructor and the lock button uses it
        /// afterwards, so it is assigned first.
        /// </summary>
        private readonly IDockPanel dockPanel;
        private readonly IChartContainer chartContainer;
        private readonly ElementVisu elementVisu;

        /// <summary>
        /// Notice of the selected object.
        /// </summary>
        private INotice notice;

        /// <summary>
        /// Control that fills the bulk of this window.
        /// </summary>
        private System.Windows.Forms.UserControl layoutControl;

        /// <summary>
        /// Called with an image when a picture is exported.
        /// </summary>
        private BitmapHandler imageHandler;

        /// <summary>
        /// Designer-generated component container.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private LevelView levelView;
        private System.Windows.Forms.Label labelNoAudienceZone;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem exportPictureMenuItem;
        private System.Windows.Forms.ToolStripMenuItem copyPictureMenuItem;
        private System.Windows.Forms.ToolStrip toolStripLockSideView;
        private System.Windows.Forms.ToolStripLabel toolStripLabelSelectedObject;
        private LockSideButton toolStripButtonLockSideView;

        /// <summary>
        /// Initializes a new instance of the LevelViewDockContent class.
        /// </summary>
        /// <param name="dockPanel">Dock panel.</param>
        /// <param name="selection">Global selection service.</param>
        /// <param name="envelope">Viewport of the level view.</param>
        /// <param name="changeSource">Change source of the level view.</param>
        /// <param name="extentSource">Extent source of the level view.</param>
        /// <param name="axisLimits">Axis limits of the level view.</param>
        /// <param name="zoom">Zoom of the level view.</param>
        /// <param name="groupSet">Selected group members.</param>
        /// <param name="preparer">Called when the object label is clicked.</param>
        /// <param name="highlightedObjects">Objects highlighted from the object label.</param>
        /// <param name="sectionSource">Source of the sections and of the ready state.</param>
        /// <param name="sectionItems">Section items of the project.</param>
        /// <param name="noticeOpener">Opens the notice of the selected object.</param>
        /// <param name="drawingListener">Drawing listener.</param>
        /// <param name="recordHolder">Holder of the record that gives the length factor.</param>
        /// <param name="modeSource">View state of the level view.</param>
        /// <param name="origin">Model of the level view.</param>
        /// <param name="chartContainer">Chart container.</param>
        /// <param name="elementVisu">Chart element.</param>
        /// <param name="primaryBounds">First bounds provider.</param>
        /// <param name="secondaryBounds">Second bounds provider.</param>
        /// <param name="itemMirror">Item of the first bounds provider.</param>
        /// <param name="rangeBuilder">Builds the item of the second bounds provider.</param>
        /// <param name="rangeProvider">Gives the range of the level view.</param>
        /// <param name="changeReceiver">Change receiver of the level view.</param>
        public LevelViewDockContent(
            IDockPanel dockPanel,
            IObjectCollection selection,
            IEnvelope envelope,
            IChangeSource changeSource,
            IExtentSource extentSource,
            IDualRangeSource axisLimits,
            IBoundsSetting zoom,
            IGroupSet groupSet,
            IPrepare2 preparer,
            IObjectCollection highlightedObjects,
            ISectionSource sectionSource,
            IItemCollection2<ISectionItem> sectionItems,
            IOpenerUntyped noticeOpener,
            IDrawingListener drawingListener,
            IRecordHolder recordHolder,
            IModeSource modeSource,
            IOrigin origin,
            IChartContainer chartContainer,
            ElementVisu elementVisu,
            IBoundsProvider primaryBounds,
            IBoundsProvider secondaryBounds,
            IItemMirror itemMirror,
            IRangeBuilder rangeBuilder,
            IRangeProvider rangeProvider,
            IChangeReceiver changeReceiver)
        {
            // dockPanel and changeReceiver must be stored before InitializeComponent, which passes
            // both to the LevelView constructor. If these lines moved below it, the view would
            // receive nulls.
            this.dockPanel = dockPanel;
            this.changeReceiver = changeReceiver;
            this.InitializeComponent();
            this.Load += this.OnLoaded;
            this.selection = selection;
            this.extentSource = extentSource;
            this.selection.ValueChanged += this.OnSelectionChanged;
            // The level view exists only after InitializeComponent, so all of its bindings follow
            // that call.
            this.levelView.BindViewport(envelope);
            this.levelView.BindSource(changeSource);
            this.levelView.SetMapper(extentSource);
            this.levelView.BindAxisLimits(axisLimits);
            this.levelView.BindZoom(zoom);
            this.levelView.BindSignal(recordHolder);
            this.levelView.SetViewState(modeSource);
            this.levelView.SetModel(origin);
            this.groupSet = groupSet;
            this.preparer = preparer;
            this.highlightedObjects = highlightedObjects;
            this.sectionSource = sectionSource;
            this.sectionItems = sectionItems;
            this.noticeOpener = noticeOpener;
            this.drawingListener = drawingListener;
            this.recordHolder = recordHolder;
            this.chartContainer = chartContainer;
            this.elementVisu = elementVisu;
            this.primaryBounds = primaryBounds;
            this.secondaryBounds = secondaryBounds;
            this.itemMirror = itemMirror;
            this.rangeBuilder = rangeBuilder;
            this.rangeProvider = rangeProvider;
            // Adding or removing section items, changing sections and updating the group all
            // re-evaluate the hints and whether the label or the chart is shown.
            this.sectionItems.Added += this.OnSectionItemsChanged;
            this.sectionItems.Removed += this.OnSectionItemsChanged;
            this.sectionSource.SectionsChanged += this.OnSectionsChanged;
            this.groupSet.Updated += this.OnGroupUpdated;
            // The lock button is created in InitializeComponent, so it can only get the dock panel
            // after that call.
            this.toolStripButtonLockSideView.DockPanel = this.dockPanel;
            this.copyPictureMenuItem.Text = Strings.CopyPictureToClipboard;
            this.exportPictureMenuItem.Text = Strings.ExportPicture;
            // Pins the tool strip 9 pixels from the top and right edges. With a client width of
            // 400 and a strip width of 150, it sits at x = 241.
            this.toolStripLockSideView.Location = new Point(this.ClientSize.Width - this.toolStripLockSideView.Width - 9, 9);
            // notice is still null at this point, so the label keeps its designer text until a
            // selection arrives.
            this.UpdateSelectedObjectLabel();
            // Sets the first hint text and hides the chart unless the sections are ready and a
            // member is selected.
            this.UpdateHints();
        }

        /// <summary>
        /// Sets the handler that receives exported pictures.
        /// </summary>
        public BitmapHandler ViewHost
        {
            // Only this class reads the handler; outside code can only set it.
            private get
            {
                return this.imageHandler;
            }

            set
            {
                this.imageHandler = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether there is data to draw, i.e. whether the 
        /// level chart is shown.
        /// </summary>
        /// <returns>If there is data to draw.</returns>
        public bool HasImage()
        {
            // The level view is visible exactly when ShowChart ran last. This reports whether a
            // chart is shown, not whether it holds values.
            return this.levelView.Visible;
        }

        /// <summary>
        /// Gets an image of the current diagram.
        /// </summary>
        /// <returns>An image.</returns>
        public Bitmap GetImage()
        {
            // Captures the image at the level view's current pixel size.
            return this.CaptureImage(this.levelView.Width, this.levelView.Height);
        }

        /// <summary>
        /// Gets an image of the current diagram.
        /// </summary>
        /// <param name="width">Target width.</param>
        /// <param name="height">Target height.</param>
        /// <returns>An image.</returns>
        public Bitmap CaptureImage(int width, int height)
        {
            return this.levelView.RenderBitmap(width, height);
        }

        /// <summary>
        /// Handles the window's Load event to set up the level chart.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event data.</param>
        public void OnLoaded(object sender, EventArgs e)
        {
            // The container gets its element and both bounds items before the bounds and the level
            // view are attached. It is enabled last.
            this.chartContainer.AddElements(new ElementVisu[] {
               this.elementVisu,
            });
            this.primaryBounds.GetLimits().SetItems(new IItemMirror[] {
               this.itemMirror
            });
            // The secondary bounds item is built from the level view's range as it is at load
            // time.
            this.secondaryBounds.GetLimits().SetItems(new IItemMirror[] {
               this.rangeBuilder.BuildRange(
                  this.drawingListener,
                  this.extentSource,
                  this.rangeProvider.GetRange(this.levelView))
            });
            this.chartContainer.Attach(this.primaryBounds.GetBounds());
            this.chartContainer.Attach(this.secondaryBounds.GetBounds());
            this.chartContainer.Attach(this.levelView);
            this.chartContainer.Enabled = true;
            // Pushes the current axis range once; later changes arrive through OnValuesChanged.
            this.UpdateAxisRange();
            // The layout control is created only here, after the container has been configured.
            this.AttachLayoutControl();
            this.FitLayoutControl();
            // Both handlers rely on the layout control or the container. They are hooked only
            // after these exist, because FitLayoutControl would fail on a null layoutControl if
            // Paint fired earlier.
            this.levelView.Paint += this.OnLevelViewPaint;
            this.levelView.ValuesChanged += this.OnValuesChanged;
            // AttachLayoutControl brought the layout control in front. This puts the tool strip,
            // which is also a child of the level view, back on top of it.
            this.toolStripLockSideView.BringToFront();
        }

        /// <summary>
        /// Passes the distance axis range of the level view to the chart container.
        /// </summary>
        private void UpdateAxisRange()
        {
            // Axis values are divided by this factor before they go to the container. For example,
            // an axis from 0 to 50 with a factor of 2 gives a range from 0 to 25.
            double lengthFactor = this.recordHolder.Record.GetFactor(
               "Length",
               1);
            // The vertical part of the range is always 0 to 1; only the distance comes from the
            // level view.
            this.chartContainer.Range.Start = new Point2D(
               this.levelView.XAxis.Minimum / lengthFactor,
               0);
            this.chartContainer.Range.End = new Point2D(
               this.levelView.XAxis.Maximum / lengthFactor,
               1);
        }

        /// <summary>
        /// Creates the chart container's control and places it on the level view.
        /// </summary>
        private void AttachLayoutControl()
        {
            // The cast requires CreateView to return a UserControl; any other type throws
            // InvalidCastException.
            this.layoutControl = (UserControl)this.chartContainer.CreateView();
            this.levelView.Controls.Add(this.layoutControl);
            this.layoutControl.BringToFront();
            // Shares the level view's context menu, so export and copy also work when the pointer
            // is over the chart.
            this.layoutControl.ContextMenuStrip = this.contextMenuStrip;
        }

        /// <summary>
        /// Refits.
        /// </summary>
        private void FitLayoutControl()
        {
            // Covers only the plot area, so the axes and titles of the level view stay visible.
            // Anchoring on all sides keeps it in step with resizes between paints.
            this.layoutControl.Size = this.levelView.PlotArea.Size;
            this.layoutControl.Location = this.levelView.PlotArea.Location;
            this.layoutControl.Anchor = AnchorStyles.Top |
              AnchorStyles.Bottom |
              AnchorStyles.Left |
              AnchorStyles.Right;
        }

        /// <summary>
        /// Gets what to store.
        /// </summary>
        /// <returns>What to store.</returns>
        protected override string GetPersistString()
        {
            // DockPanel Suite matches saved layouts to windows by this string. Changing it loses
            // the saved placement of this window.
            return "Levels";
        }

        /// <summary>
        /// Listens to the level view being painted to refit the chart container's control.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event data.</param>
        private void OnLevelViewPaint(object sender, EventArgs e)
        {
            // Refits on every paint so the layout control follows any change of the plot area.
            this.FitLayoutControl();
        }

        /// <summary>
        /// Listens to changed values of the level view.
        /// </summary>
        private void OnValuesChanged()
        {
            this.UpdateAxisRange();
        }

        /// <summary>
        /// Listens to the selected object changing to update the level view title.
        /// </summary>
        /// <param name="value">Event data.</param>
        private void OnSelectionChanged(object value)
        {
            // The notice is swapped synchronously, and the label is then updated from the new
            // notice through the dispatcher.
            this.UpdateNotice();
            ResourceLoader.Dispatch(this.UpdateSelectedObjectLabel);
        }

        /// <summary>
        /// Listens to the sections changing to update the hints.
        /// </summary>
        /// <param name="items">Event data.</param>
        private void OnSectionsChanged(System.Collections.Generic.IEnumerable<ISectionItem> items)
        {
            ResourceLoader.Dispatch(this.UpdateHints);
        }

        /// <summary>
        /// Listens to the selection changing to update the hints.
        /// </summary>
        private void OnGroupUpdated()
        {
            ResourceLoader.Dispatch(this.UpdateHints);
        }

        /// <summary>
        /// Listens to the section items changing to update the hints.
        /// </summary>
        /// <param name="items">Event data.</param>
        private void OnSectionItemsChanged(System.Collections.Generic.IEnumerable<ISectionItem> items)
        {
            ResourceLoader.Dispatch(this.UpdateHints);
        }

        /// <summary>
        /// Listens to the notice of the selected object to update the title.
        /// </summary>
        /// <param name="message">Event data.</param>
        private void OnNoticeMessage(string message)
        {
            ResourceLoader.Dispatch(this.UpdateSelectedObjectLabel);
        }

        /// <summary>
        /// Opens the notice of the selected object.
        /// </summary>
        private void UpdateNotice()
        {
            if (this.notice != null)
            {
                // Detaches the previous notice so that a former selection no longer rewrites the
                // label.
                this.notice.Message -= this.OnNoticeMessage;
            }

            if (this.selection.Value != null)
            {
                // The returned notice's Message event drives the label from now on.
                this.notice = this.noticeOpener.Open(this.selection.Value);
                this.notice.Message += this.OnNoticeMessage;
            }
        }

        /// <summary>
        /// Updates the object name to reflect the currently focussed item.
        /// </summary>
        private void UpdateSelectedObjectLabel()
        {
            if (this.notice != null)
            {
                this.toolStripLabelSelectedObject.Text = this.notice.Label;
            }
        }

        /// <summary>
        /// Updates hints about the stuff required to show the level chart.
        /// </summary>
        private void UpdateHints()
        {
            // All three conditions are read once, so the visibility and the text are based on the
            // same snapshot.
            bool hasSectionItems = this.sectionItems.Items.Any();
            bool isReady = this.sectionSource.IsReady;
            bool hasMembers = this.groupSet.Members.Any();

            // Visibility ignores whether section items exist; only readiness and selected members
            // decide it.
            this.UpdateChartVisibility(isReady, hasMembers);
            this.UpdateHintText(hasSectionItems, isReady, hasMembers);
        }

        /// <summary>
        /// Shows either the hint label or the diagram.
        /// </summary>
        /// <param name="isReady">Are the sections ready?</param>
        /// <param name="hasMembers">Is there anything selected?</param>
        private void UpdateChartVisibility(bool isReady, bool hasMembers)
        {
            if (isReady && hasMembers)
            {
                ResourceLoader.Dispatch(this.ShowChart);
            }
            else
            {
                ResourceLoader.Dispatch(this.ShowHint);
            }
        }

        /// <summary>
        /// Updates the hint label text.
        /// </summary>
        /// <param name="hasSectionItems">Are there any section items?</param>
        /// <param name="isReady">Are the sections ready?</param>
        /// <param name="hasMembers">Is there anything selected?</param>
        private void UpdateHintText(
            bool hasSectionItems,
            bool isReady,
            bool hasMembers)
        {
            // The first missing condition wins: no section items, then not ready, then nothing
            // selected. When all three hold, the text is left as it was and the label is hidden.
            if (!hasSectionItems)
            {
                this.labelNoAudienceZone.Text = Strings.HintNoSectionItems;
            }
            else if (!isReady)
            {
                this.labelNoAudienceZone.Text = Strings.HintNotReady;
            }
            else if (!hasMembers)
            {
                this.labelNoAudienceZone.Text = Strings.HintNoSelection;
            }
        }

        /// <summary>
        /// Shows the hint label instead of the diagram.
        /// </summary>
        private void ShowHint()
        {
            this.labelNoAudienceZone.Visible = true;
            this.levelView.Visible = false;
        }

        /// <summary>
        /// Shows the diagram instead of the hint label.
        /// </summary>
        private void ShowChart()
        {
            this.labelNoAudienceZone.Visible = false;
            this.levelView.Visible = true;
        }

        /// <summary>
        /// Handles a click on the object label.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event data.</param>
        private void OnSelectedObjectLabelClick(object sender, EventArgs e)
        {
            this.preparer.Prepare();
        }

        /// <summary>
        /// Sets the "Hand" cursor and highlights the selected object when the mouse enters.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event data.</param>
        private void OnSelectedObjectLabelMouseEnter(object sender, EventArgs e)
        {
            // ToolStripItem has no Cursor property, so the cursor is set on the owning tool strip.
            this.toolStripLockSideView.Cursor = Cursors.Hand;
            // Enter and leave add and remove the current selection value in the highlighted set.
            this.highlightedObjects.Add(this.selection.Value);
        }

        /// <summary>
        /// Sets the "Default" cursor and removes the highlight when the mouse leaves.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event data.</param>
        private void OnSelectedObjectLabelMouseLeave(object sender, EventArgs e)
        {
            this.toolStripLockSideView.Cursor = Cursors.Default;
            this.highlightedObjects.Remove(this.selection.Value);
        }

        /// <summary>
        /// Exports the image of the level chart.
        /// </summary>
        /// <param name="sender">Event sender, which is ignored.</param>
        /// <param name="e">Event arguments, which are ignored.</param>
        private void OnExportPictureClick(object sender, EventArgs e)
        {
            // Without a handler, export does nothing.
            if (this.ViewHost != null)
            {
                this.ViewHost(this.GetImage());
            }
        }

        /// <summary>
        /// Copies the image of the level chart to the clipboard.
        /// </summary>
        /// <param name="sender">Event sender, which is ignored.</param>
        /// <param name="e">Event arguments, which are ignored.</param>
        private void OnCopyPictureClick(object sender, EventArgs e)
        {
            Bitmap image = this.GetImage();
            // The watermark goes only on the clipboard copy; exported images reach the handler
            // without it.
            MainWindow.DrawWatermark(image);
            Clipboard.SetImage(image);
        }

        /// <summary>
        /// Releases the unmanaged resources used by this window and 
        /// optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">
        /// true to release both managed and unmanaged resources;
        /// false to release only unmanaged resources.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify the contents of This 
        /// method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();

            ComponentResourceManager resources = new ComponentResourceManager(typeof(LevelViewDockContent));

            AxisOptions xAxis = new AxisOptions();
            AxisOptions yAxis = new AxisOptions();

            this.contextMenuStrip = new ContextMenuStrip(this.components);
            this.exportPictureMenuItem = new ToolStripMenuItem();
            this.copyPictureMenuItem = new ToolStripMenuItem();
            this.levelView = new LevelView(this.dockPanel, this.changeReceiver);
            this.labelNoAudienceZone = new Label();
            this.toolStripLockSideView = new ToolStrip();
            this.toolStripLabelSelectedObject = new ToolStripLabel();
            this.toolStripButtonLockSideView = new LockSideButton();

            this.contextMenuStrip.SuspendLayout();
            this.levelView.SuspendLayout();
            this.toolStripLockSideView.SuspendLayout();

            this.SuspendLayout();

            // _contextMenuStrip1
            // 
            this.contextMenuStrip.Items.AddRange(new ToolStripItem[] {
            this.exportPictureMenuItem,
            this.copyPictureMenuItem});
            this.contextMenuStrip.Name = "contextMenuStrip1";
            resources.ApplyResources(this.contextMenuStrip,
              "contextMenuStrip1");

            // _exportPictureToolStripMenuItem
            // 
            this.exportPictureMenuItem.Name = "_exportPictureToolStripMenuItem";
            resources.ApplyResources(this.exportPictureMenuItem,
              "_exportPictureToolStripMenuItem");
            this.exportPictureMenuItem.Click += this.OnExportPictureClick;

            // _copyPictureToClipboardToolStripMenuItem
            // 
            this.copyPictureMenuItem.Name = "_copyPictureToClipboardToolStripMenuItem";
            resources.ApplyResources(this.copyPictureMenuItem,
              "_copyPictureToClipboardToolStripMenuItem");
            this.copyPictureMenuItem.Click += this.OnCopyPictureClick;

            // _levelView1
            // 
            this.levelView.FrameColor = Color.FromArgb(0, 0, 0);
            this.levelView.TextColor = Color.FromArgb(0, 0, 0);

            xAxis.Title = "D [m]";
            xAxis.TitleColor = Color.Black;
            xAxis.ShowLabels = true;
            this.levelView.XAxis = xAxis;

            yAxis.Title = "Level [dB]";
            yAxis.TitleColor = Color.Black;
            yAxis.ShowLabels = true;
            this.levelView.YAxis = yAxis;

            this.levelView.ChartBackColor = Color.White;
            this.levelView.ChartPadding = new Padding(0, 5, 5, 0);
            this.levelView.ContextMenuStrip = this.contextMenuStrip;
            this.levelView.Controls.Add(this.toolStripLockSideView);
            resources.ApplyResources(this.levelView,
              "_levelView1");

            this.levelView.ForeColor = Color.FromArgb(0, 0, 0);
            this.levelView.GridColor = Color.FromArgb(192, 192, 192);
            this.levelView.Name = "_levelView1";

            // _labelNoAudienceZone
            // 
            resources.ApplyResources(this.labelNoAudienceZone,
              "_labelNoAudienceZone");
            this.labelNoAudienceZone.Name = "_labelNoAudienceZone";

            // _toolStripLockSideView
            // 
            resources.ApplyResources(this.toolStripLockSideView,
              "_toolStripLockSideView");
            this.toolStripLockSideView.GripStyle = ToolStripGripStyle.Hidden;
            this.toolStripLockSideView.Items.AddRange(new ToolStripItem[] {
            this.toolStripLabelSelectedObject,
            this.toolStripButtonLockSideView});
            this.toolStripLockSideView.Name = "_toolStripLockSideView";

            // _toolStripLabelSelectedObject
            // 
            this.toolStripLabelSelectedObject.Name = "_toolStripLabelSelectedObject";
            resources.ApplyResources(this.toolStripLabelSelectedObject,
              "_toolStripLabelSelectedObject");
            this.toolStripLabelSelectedObject.Click += this.OnSelectedObjectLabelClick;
            this.toolStripLabelSelectedObject.MouseEnter += this.OnSelectedObjectLabelMouseEnter;
            this.toolStripLabelSelectedObject.MouseLeave += this.OnSelectedObjectLabelMouseLeave;

            // _toolStripButtonLockSideView
            // 
            this.toolStripButtonLockSideView.CheckOnClick = true;
            this.toolStripButtonLockSideView.DisplayStyle = ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonLockSideView,
              "_toolStripButtonLockSideView");
            this.toolStripButtonLockSideView.Name = "_toolStripButtonLockSideView";
            this.toolStripButtonLockSideView.ImageKey = "lock";
            this.toolStripButtonLockSideView.LockEnabled = true;

            // DockContentLevelView
            // 
            resources.ApplyResources(this,
              "$this");
            this.Controls.Add(this.levelView);
            this.Controls.Add(this.labelNoAudienceZone);
            this.HideOnClose = true;
            this.Name = "DockContentLevelView";

            this.contextMenuStrip.ResumeLayout(false);
            this.levelView.ResumeLayout(false);
            this.levelView.PerformLayout();
            this.toolStripLockSideView.ResumeLayout(false);
            this.toolStripLockSideView.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
