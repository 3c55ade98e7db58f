/*
 * Edits one sub-array as a WinForms form: a two-column grid of fields, an optional input editor
 * below it, and a box list below that. The presenter writes values through the properties, and
 * each property setter goes through Set, so the updating flag stops the field's change handler
 * from reporting an edit. A change the user makes fires the handler that AddRow attached, which
 * raises PropertyEdited with the name that row was given. Numeric values are clamped into the
 * range of their control before they are assigned.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Geometry
{
    /// <summary>
    /// The sub-array editor: the label, the stacking (aligned or centred), the position (X, Y,
    /// Z), the horizontal angle, the number of boxes, the coverage angle, the spacing and total
    /// width, the stack, the frequency limit, the input editor and the list of boxes. An edit by
    /// the user raises PropertyEdited with the property's name; values set by the presenter do not.
    /// </summary>
    internal class ArrayEditorView : UserControl
    {
        /// <summary>
        /// Column 0 holds the captions and column 1 the fields; AutoSize lets the grid grow as
        /// AddRow appends rows.
        /// </summary>
        private readonly TableLayoutPanel layout = new TableLayoutPanel { ColumnCount = 2, Dock = DockStyle.Top, AutoSize = true };
        private readonly Label title = new Label { AutoSize = true, Font = new System.Drawing.Font(System.Drawing.SystemFonts.DefaultFont, System.Drawing.FontStyle.Bold) };
        private readonly TextBox label = new TextBox { Width = 160 };
        private readonly ComboBox setupType = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 160 };
        /// <summary>
        /// Number(decimals, minimum, maximum): positions take three decimals within ±100000.
        /// </summary>
        private readonly NumericUpDown x = Number(3, -100000, 100000);
        private readonly NumericUpDown y = Number(3, -100000, 100000);
        private readonly NumericUpDown z = Number(3, -100000, 100000);
        private readonly NumericUpDown horAngle = Number(1, -360, 360);
        /// <summary>
        /// Both this field and stack have a minimum of 1 and no decimals, so their int getters
        /// always return whole numbers of at least 1.
        /// </summary>
        private readonly NumericUpDown boxCount = Number(0, 1, 1000);
        private readonly NumericUpDown coverageAngle = Number(1, 0, 360);
        private readonly NumericUpDown spacing = Number(3, 0, 1000);
        private readonly NumericUpDown totalWidth = Number(3, 0, 100000);
        private readonly NumericUpDown stack = Number(0, 1, 100);
        private readonly Label frequencyLimit = new Label { AutoSize = true };
        private readonly Panel inputEditor = new Panel { Dock = DockStyle.Top, AutoSize = true };
        private readonly ListView boxes = new ListView { View = View.Details, FullRowSelect = true, Dock = DockStyle.Fill };
        /// <summary>
        /// True only while Set runs; the handlers attached in AddRow check it so that values the
        /// presenter sets are not reported as user edits.
        /// </summary>
        private bool updating;

        public ArrayEditorView()
        {
            // The items are the StackMode values themselves, so the SetupType getter can cast
            // SelectedItem directly; selecting index 0 starts the list on Aligned instead of on no
            // selection.
            setupType.Items.AddRange(new object[] { StackMode.Aligned, StackMode.Centered });
            setupType.SelectedIndex = 0;
            // The title spans both columns above the field rows.
            layout.Controls.Add(title, 0, 0);
            layout.SetColumnSpan(title, 2);
            AddRow("Label", label, "Label");
            AddRow("Stacking", setupType, "SetupType");
            // X, Y and Z all report "Position", so an edit to any one coordinate tells the
            // presenter to read the whole Point3D.
            AddRow("X", x, "Position");
            AddRow("Y", y, "Position");
            AddRow("Z", z, "Position");
            AddRow("Horizontal angle (°)", horAngle, "HorAngle");
            AddRow("Boxes", boxCount, "BoxCount");
            AddRow("Coverage angle (°)", coverageAngle, "CoverageAngle");
            AddRow("Spacing", spacing, "Spacing");
            AddRow("Total width", totalWidth, "TotalWidth");
            AddRow("Stack", stack, "Stack");
            // A null property name makes this row display-only, with no edit handler attached.
            AddRow("Frequency limit", frequencyLimit, null);
            boxes.Columns.Add("Box", 50);
            boxes.Columns.Add("Left", 80);
            boxes.Columns.Add("Top", 80);
            // Docked controls added later are docked first, so the grid ends up on top, the input
            // editor below it, and the box list fills what remains.
            Controls.Add(boxes);
            Controls.Add(inputEditor);
            Controls.Add(layout);
        }

        /// <summary>Raised with the name of the property the user edited.</summary>
        public event Action<string> PropertyEdited;

        public string Label { get => label.Text; set => Set(() => label.Text = value); }

        public StackMode SetupType { get => (StackMode)setupType.SelectedItem; set => Set(() => setupType.SelectedItem = value); }

        public Point3D Position
        {
            get => new Point3D((double)x.Value, (double)y.Value, (double)z.Value);
            // One Set call covers all three coordinates, so the programmatic ValueChanged of each
            // field raises no Position edit.
            set => Set(() => { x.Value = Clamp(x, value.X); y.Value = Clamp(y, value.Y); z.Value = Clamp(z, value.Z); });
        }

        public double HorAngle { get => (double)horAngle.Value; set => Set(() => horAngle.Value = Clamp(horAngle, value)); }

        /// <summary>
        /// The cast from decimal to int is exact because the field has no decimal places.
        /// </summary>
        public int BoxCount { get => (int)boxCount.Value; set => Set(() => boxCount.Value = Clamp(boxCount, value)); }

        public double CoverageAngle { get => (double)coverageAngle.Value; set => Set(() => coverageAngle.Value = Clamp(coverageAngle, value)); }

        public double Spacing { get => (double)spacing.Value; set => Set(() => spacing.Value = Clamp(spacing, value)); }

        public double TotalWidth { get => (double)totalWidth.Value; set => Set(() => totalWidth.Value = Clamp(totalWidth, value)); }

        public int Stack { get => (int)stack.Value; set => Set(() => stack.Value = Clamp(stack, value)); }

        public void SetTitle(string text)
        {
            title.Text = text;
        }

        /// <summary>Expert mode shows the spacing, total width and stack fields.</summary>
        public void SetExpertMode(bool expert)
        {
            spacing.Enabled = expert;
            totalWidth.Enabled = expert;
            stack.Enabled = expert;
        }

        /// <summary>Shows the frequency (Hz) up to which the sub-array works as a line source.</summary>
        public void SetFrequencyLimit(double frequency)
        {
            // NaN clears the text; any other value is rounded to whole hertz, so 1234.6 shows as
            // "1235 Hz".
            frequencyLimit.Text = double.IsNaN(frequency) ? "" : frequency.ToString("0") + " Hz";
        }

        /// <summary>Places the input editor (a control) above the box list.</summary>
        public void SetInputEditor(object editor)
        {
            // The previous editor is removed first. An object that is not a Control, or null,
            // leaves the panel empty.
            inputEditor.Controls.Clear();
            var control = editor as Control;
            if (control != null)
            {
                control.Dock = DockStyle.Top;
                inputEditor.Controls.Add(control);
            }
        }

        public void SetBoxes(List<BoxItem> items)
        {
            // BeginUpdate and EndUpdate make the list repaint once after all rows are replaced,
            // not once per row. Left and Top are shown with three decimals.
            boxes.BeginUpdate();
            boxes.Items.Clear();
            foreach (var item in items)
                boxes.Items.Add(new ListViewItem(new[] { item.Index.ToString(), item.Left.ToString("0.000"), item.Top.ToString("0.000") }));
            boxes.EndUpdate();
        }

        public void Redraw()
        {
            // Passing true also invalidates the child controls, so the grid, input editor and box
            // list are repainted too.
            Invalidate(true);
        }

        private void AddRow(string text, Control field, string property)
        {
            // RowCount++ returns the current count and then grows the grid, so each call places
            // its caption and field on a new row.
            int row = layout.RowCount++;
            layout.Controls.Add(new System.Windows.Forms.Label { Text = text, AutoSize = true, Anchor = AnchorStyles.Left }, 0, row);
            layout.Controls.Add(field, 1, row);
            if (property == null)
                return;
            // The lambda captures this row's property name, so each field reports its own name.
            EventHandler edited = (sender, e) =>
            {
                if (!updating)
                    PropertyEdited?.Invoke(property);
            };
            // The field type decides the event: value changes for numbers, selection changes for
            // combo boxes, and text changes for everything else, such as the label TextBox.
            if (field is NumericUpDown number)
                number.ValueChanged += edited;
            else if (field is ComboBox combo)
                combo.SelectedIndexChanged += edited;
            else
                field.TextChanged += edited;
        }

        /// <summary>Sets fields without reporting the change as an edit.</summary>
        private void Set(Action set)
        {
            // Because of the finally block, the flag is reset even when the action throws; if it
            // stayed true, every later user edit would be dropped.
            updating = true;
            try
            {
                set();
            }
            finally
            {
                updating = false;
            }
        }

        private static NumericUpDown Number(int decimals, decimal minimum, decimal maximum)
        {
            return new NumericUpDown { DecimalPlaces = decimals, Minimum = minimum, Maximum = maximum, Width = 100 };
        }

        private static decimal Clamp(NumericUpDown field, double value)
        {
            // A NaN cannot be cast to decimal, so it maps to the field's minimum. Other values are
            // clamped into range, for example a horizontal angle of 400 becomes 360.
            if (double.IsNaN(value))
                return field.Minimum;
            return Math.Max(field.Minimum, Math.Min(field.Maximum, (decimal)value));
        }
    }
}
