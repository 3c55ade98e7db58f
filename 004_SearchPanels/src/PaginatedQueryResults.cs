/*
 * A result list that stacks caller-supplied row controls from the top and works out how many rows
 * fit in the results area. The count is reported through RowsPerPageChanged once a row height has
 * been set and after each resize. Arrow keys are turned into PreviousRequested and NextRequested.
 * A child view placed in the pagination strip receives forwarded key and mouse input. Each
 * SetResults call disposes the rows from the previous call, so row controls belong to this view
 * once passed in; an empty or null result shows a message label and hides the strip.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using BRASATRA.Sync.UI.WinForms.Properties;
using sui;

namespace SearchPanels
{
    public class PaginatedQueryResults : UserControl, IPaginationEvents, ScrollSelectionControl, IPaginatedResultsView, IInputForwarder
    {
        private const int LABEL_WIDTH = 200;
        private const int LABEL_HEIGHT = 50;
        private int _elementHeight;
        /// <summary>
        /// Starts at 1, so a first computed size of 1 raises no RowsPerPageChanged.
        /// </summary>
        private int _currentPageSize = 1;
        private IInputForwarder _control;
        private Action<int> _pageSizeObservers;
        private Action _leftArrowPressed;
        private Action _rightArrowPressed;
        private Panel _paginationControlArea;
        private Panel _results;
        private IContainer components = null;
        public PaginatedQueryResults()
        {
            _InitializeComponent();
            Resize += (sender, e) => _UpdatePageSize();
        }

        public object Self => this;

        public event Action<int> RowsPerPageChanged
        {
            add { _pageSizeObservers = (Action<int>) Delegate.Combine(_pageSizeObservers, value); }
            remove { _pageSizeObservers = (Action<int>) Delegate.Remove(_pageSizeObservers, value); }
        }

        public event Action PreviousRequested
        {
            add { _leftArrowPressed = (Action) Delegate.Combine(_leftArrowPressed, value); }
            remove { _leftArrowPressed = (Action) Delegate.Remove(_leftArrowPressed, value); }
        }

        public event Action NextRequested
        {
            add { _rightArrowPressed = (Action) Delegate.Combine(_rightArrowPressed, value); }
            remove { _rightArrowPressed = (Action) Delegate.Remove(_rightArrowPressed, value); }
        }


        public void SetRowHeight(int elementHeight)
        {
            _elementHeight = elementHeight;
            _UpdatePageSize();
        }


        public void SetChildView(object view)
        {
            // The view must be a Control. Input is forwarded only when it also implements
            // IInputForwarder; otherwise _control becomes null and forwarding does nothing.
            var control = (Control)view;
            control.Dock = DockStyle.Fill;
            _paginationControlArea.Controls.Add(control);
            _control = view as IInputForwarder;
        }

        public void SetResults(IEnumerable<IResultItem> items)
        {
            SuspendLayout();
            // A null sequence is treated as empty and leads to the no-results message.
            IEnumerable<object> results = items ?? Array.Empty<IResultItem>();
            _DisposeUIElements();
            // The pagination strip is visible only while there are rows to page through.
            if (results.Any())
            {
                _RefreshUIElements(results);
                _paginationControlArea.Visible = true;
            }
            else
            {
                ShowNoResultsMessage();
                _paginationControlArea.Visible = false;
            }
            ResumeLayout();
        }

        public void ShowNoResultsMessage()
        {
            _DisposeUIElements();
            Label label = new Label
            {
                Dock = DockStyle.Fill,
                Width = LABEL_WIDTH,
                Height = LABEL_HEIGHT,
                Text = Resources.otvn,
                TextAlign = System.Drawing.ContentAlignment.MiddleCenter
            };
            // The rows were already disposed above, so this Clear only removes what is left; the
            // label then fills the results area alone.
            _results.Controls.Clear();
            _results.Controls.Add(label);
            label.BringToFront();
        }

        public void ShowPlaceholderMessage()
        {
            _DisposeUIElements();
            Label label = new Label
            {
                Dock = DockStyle.Fill,
                Width = LABEL_WIDTH,
                Height = LABEL_HEIGHT,
                Text = Resources.otvm,
                TextAlign = System.Drawing.ContentAlignment.MiddleCenter
            };
            _results.Controls.Clear();
            _results.Controls.Add(label);
            label.BringToFront();
        }

        public void ForwardKeyEvent(KeyEventArgs e)
        {
            if (_control != null)
                _control.ForwardKeyEvent(e);
        }

        public void ForwardMouseEvent(MouseEventArgs e)
        {
            if (_control != null)
                _control.ForwardMouseEvent(e);
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Only a bare arrow key matches. Shift+Left carries a modifier flag, so it goes to the
            // base handler. Returning true consumes the key before a focused child can act on it.
            switch (keyData)
            {
                case Keys.Left:
                case Keys.Up:
                    EventRaiser.Raise(_leftArrowPressed);
                    return true;
                case Keys.Right:
                case Keys.Down:
                    EventRaiser.Raise(_rightArrowPressed);
                    return true;
                default:
                    return base.ProcessCmdKey(ref msg, keyData);
            }
        }

        private void _UpdatePageSize()
        {
            // Nothing is computed until SetRowHeight sets a non-zero _elementHeight. E.g. 259 / 24 = 10
            // rows; an area shorter than one row still gives 1.
            if (_elementHeight == 0)
                return;
            int newPageSize = _results.Height / _elementHeight;
            int currentPageSize = Math.Max(1, newPageSize);
            // Observers hear only of real changes, so a resize that keeps the same row count
            // raises nothing.
            if (currentPageSize != _currentPageSize)
            {
                _currentPageSize = currentPageSize;
                EventRaiser.Raise(_pageSizeObservers, _currentPageSize);
            }
        }

        private void _RefreshUIElements(IEnumerable<object> items)
        {
            // Each item must be a Control. WinForms docks the last-added control first, so adding
            // [A,B,C] as C, B, A stacks A at the top, then B, then C.
            foreach (Control control in items.Cast<Control>().Reverse().ToArray())
            {
                control.Dock = DockStyle.Top;
                control.TabStop = false;
                _results.Controls.Add(control);
            }
        }

        private void _DisposeUIElements()
        {
            // The children are copied out and the collection is cleared before disposal, so
            // disposing never changes the collection during the loop.
            var children = new Control[_results.Controls.Count];
            _results.Controls.CopyTo(children, 0);
            _results.Controls.Clear();
            foreach (Control child in children)
                child.Dispose();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// The results area spans 0 to 259 pixels and grows with the control, while the 35-pixel
        /// pagination strip stays anchored to the bottom; the results height is what
        /// _UpdatePageSize divides.
        /// </summary>
        private void _InitializeComponent()
        {
            _paginationControlArea = new Panel();
            _results = new Panel();
            SuspendLayout();
            // 
            // _paginationControlArea
            // 
            _paginationControlArea.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            _paginationControlArea.BackColor = System.Drawing.Color.Transparent;
            _paginationControlArea.Location = new System.Drawing.Point(0, 265);
            _paginationControlArea.Margin = new Padding(0);
            _paginationControlArea.Name = "_paginationControlArea";
            _paginationControlArea.Size = new System.Drawing.Size(378, 35);
            _paginationControlArea.TabIndex = 4;
            // 
            // _results
            // 
            _results.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            _results.Location = new System.Drawing.Point(0, 0);
            _results.Name = "_results";
            _results.Size = new System.Drawing.Size(378, 259);
            _results.TabIndex = 3;
            // 
            // PaginatedQueryResultView
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            Controls.Add(_results);
            Controls.Add(_paginationControlArea);
            DoubleBuffered = true;
            Margin = new Padding(0);
            Name = "PaginatedQueryResultView";
            Size = new System.Drawing.Size(378, 300);
            ResumeLayout(false);
        }
    }
}
