/*
 * The import dialog's view: the factory builds a fresh view from the offered items, and the view
 * lays them out as rows of a six-column table with Import all and Close below. It only raises
 * events (ImportRequested with the item's name and version, ImportAllRequested, CloseRequested).
 * Whoever listens does the importing and closing, and may turn Import all off through
 * DisableImportAll. View hands the control itself to the host.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Drawing;
using System.Windows.Forms;

namespace LineArrayPlugin
{
    /// <summary>Makes the import dialog's view (a new one each call).</summary>
    [Export]
    internal class ImportViewFactory : IImportViewFactory
    {
        public IImportView CreateImportView(IEnumerable<ImportItemModel> items)
        {
            return new ImportView(items);
        }
    }

    /// <summary>
    /// The system definitions offered for import, one row each (picture, name and version,
    /// maker, type, kind of source, and an Import button that only an importable and compatible
    /// item has), with Import all and Close below. A row's button is disabled once its import
    /// was asked for, as the item is then no longer offered.
    /// </summary>
    internal class ImportView : UserControl, IImportView
    {
        private readonly Button importAll = new Button { Text = "Import all", AutoSize = true };

        public ImportView(IEnumerable<ImportItemModel> items)
        {
            Size = new Size(640, 360);
            // Column 0 is a fixed 56-pixel picture column, columns 1 to 4 share the remaining
            // width equally, and column 5 sizes itself to the Import button.
            var rows = new TableLayoutPanel { Dock = DockStyle.Fill, AutoScroll = true, ColumnCount = 6 };
            rows.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 56));
            for (int i = 0; i < 4; i++)
            {
                rows.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25));
            }
            rows.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            foreach (ImportItemModel item in items)
            {
                AddRow(rows, item);
            }

            var close = new Button { Text = "Close", AutoSize = true };
            importAll.Click += (sender, e) => ImportAllRequested?.Invoke();
            close.Click += (sender, e) => CloseRequested?.Invoke();
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
            buttons.Controls.Add(close);
            // With right-to-left flow the first control added sits rightmost, so Close ends up to
            // the right of Import all.
            buttons.Controls.Add(importAll);
            // The Fill table is added before the Bottom panel, so the panel takes its strip and
            // the table fills what is left.
            Controls.Add(rows);
            Controls.Add(buttons);
        }

        public event Action<string> ImportRequested;

        public event Action ImportAllRequested;

        public event Action CloseRequested;

        public object View => this;

        public void DisableImportAll()
        {
            importAll.Enabled = false;
        }

        private void AddRow(TableLayoutPanel rows, ImportItemModel item)
        {
            // RowCount++ yields the old count, so the first item lands in row 0, the second in row
            // 1, and so on.
            int row = rows.RowCount++;
            rows.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            rows.Controls.Add(new PictureBox { Image = item.Picture, SizeMode = PictureBoxSizeMode.Zoom, Size = new Size(48, 48) }, 0, row);
            rows.Controls.Add(Cell(item.NameWithVersion, item.IsCompatible), 1, row);
            rows.Controls.Add(Cell(item.Manufacturer, item.IsCompatible), 2, row);
            rows.Controls.Add(Cell(item.TypeName, item.IsCompatible), 3, row);
            rows.Controls.Add(Cell(item.SoundSourceType, item.IsCompatible), 4, row);
            // The button is enabled only when the item can be imported and is also compatible;
            // otherwise the row shows no usable button.
            var import = new Button { Text = BRASATRA.Focus.Strings.ImportCaption, AutoSize = true, Enabled = item.CanBeImported && item.IsCompatible };
            import.Click += (sender, e) =>
            {
                import.Enabled = false;
                // Listeners identify the item only by this name-and-version text. The button was
                // disabled just before this, so a second click cannot ask for the same item again.
                ImportRequested?.Invoke(item.NameWithVersion);
            };
            rows.Controls.Add(import, 5, row);
        }

        private static Label Cell(string text, bool compatible)
        {
            // Texts of incompatible items are drawn in the system's grey text colour.
            return new Label { Text = text, AutoSize = true, Anchor = AnchorStyles.Left, ForeColor = compatible ? SystemColors.ControlText : SystemColors.GrayText };
        }
    }
}
