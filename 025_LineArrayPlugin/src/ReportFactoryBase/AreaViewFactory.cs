/*
 * Builds the editing panel for one audience area and turns the user's typing into events in model
 * units. Each number box shows a model value converted to display units at two decimals and
 * remembers that value. On leave or Enter it parses the text, records a FieldEdit and raises the
 * matching event through a converter back to model units. Undo and Redo move those records between
 * two stacks and replay the old or new value through the same event. Setters called by the owner
 * only change what is shown, and raise nothing; the check boxes reach the owner as observables
 * through Toggle and Subscription.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using LineArrayPlugin;

namespace ReportFactoryBase
{
    /// <summary>Makes the edit view of an audience area (a new one each call).</summary>
    [Export]
    internal class AreaViewFactory : Geometry.IAreaViewFactory
    {
        /// <summary>
        /// Every call builds a fresh view with its own undo history, so no edit stack is shared
        /// between areas.
        /// </summary>
        public Geometry.IAreaEditView CreateView()
        {
            return new AreaEditView();
        }
    }

    /// <summary>
    /// The edit view of one audience area in the zone's properties panel: its name, its start and
    /// end (distance along the zone and height, in the chosen length unit), the ear height it
    /// follows, its length and slope (degrees), a delete button and its guide toggles. A field
    /// tells its edit when it is left or Enter is pressed; text that is no number puts the shown
    /// value back. The edits are kept in order, so Undo tells the field's value before the last
    /// edit again and Redo the edit undone last.
    /// </summary>
    internal class AreaEditView : UserControl, Geometry.IAreaEditView
    {
        private readonly Label title = new Label { AutoSize = true, Font = new Font(SystemFonts.DefaultFont, FontStyle.Bold) };
        private readonly Label subtitle = new Label { AutoSize = true };
        private readonly TextBox name = new TextBox { Width = 120 };
        private readonly TextBox backgroundX = NumberBox();
        private readonly TextBox backgroundY = NumberBox();
        private readonly TextBox foregroundX = NumberBox();
        private readonly TextBox foregroundY = NumberBox();
        private readonly TextBox length = NumberBox();
        private readonly TextBox angle = NumberBox();
        private readonly ComboBox alignment = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 100 };
        /// <summary>
        /// For each number box, the display-unit value last put there by Show. A commit compares
        /// the typed number with it, uses it as the edit's Before value, or writes it back as text
        /// when parsing fails.
        /// </summary>
        private readonly Dictionary<TextBox, double> shown = new Dictionary<TextBox, double>();
        /// <summary>
        /// Edits taken back by Undo, newest on top. A newly committed edit empties it, so Redo only
        /// replays the chain that Undo just walked back.
        /// </summary>
        private readonly Stack<FieldEdit> undone = new Stack<FieldEdit>();
        /// <summary>
        /// Committed edits, newest on top; Undo pops from here and Redo pushes back.
        /// </summary>
        private readonly Stack<FieldEdit> done = new Stack<FieldEdit>();
        /// <summary>
        /// True while SetAlignment changes the selection, so the SelectedIndexChanged handler can
        /// tell that change from the user's.
        /// </summary>
        private bool updating;

        public AreaEditView()
        {
            AutoSize = true;
            // Two columns, a label and its field a row, so that the view fits the narrow docked
            // properties panel.
            var layout = new TableLayoutPanel { AutoSize = true, ColumnCount = 2, RowCount = 1, Dock = DockStyle.Fill };
            // Title and subtitle share row 0, which the initial RowCount of 1 reserves; every
            // later AddRow takes RowCount as its next free row.
            layout.Controls.Add(title, 0, 0);
            layout.Controls.Add(subtitle, 1, 0);
            AddRow(layout, "Name", name, null, null);
            AddRow(layout, "Start X [" + DisplayUnits.DistanceUnitLabel + "]", backgroundX, "Start Y [" + DisplayUnits.DistanceUnitLabel + "]", backgroundY);
            AddRow(layout, "End X [" + DisplayUnits.DistanceUnitLabel + "]", foregroundX, "End Y [" + DisplayUnits.DistanceUnitLabel + "]", foregroundY);
            AddRow(layout, "Length [" + DisplayUnits.DistanceUnitLabel + "]", length, "Angle [°]", angle);
            // The list style is DropDownList, so the user can only pick one of these three
            // alignments.
            alignment.Items.AddRange(new object[] { Geometry.AreaAlignment.Left, Geometry.AreaAlignment.Center, Geometry.AreaAlignment.Right });
            var delete = new Button { Text = "Delete", AutoSize = true };
            // Delete only raises DeleteRequested; removing the area is up to its subscriber.
            delete.Click += (sender, e) => DeleteRequested?.Invoke();
            AddRow(layout, "Ear height", alignment, null, delete);
            var toggles = new FlowLayoutPanel { AutoSize = true };
            VisibleChanges = AddToggle(toggles, "Visible");
            EnabledChanges = AddToggle(toggles, "Enabled");
            HiddenChanges = AddToggle(toggles, "Hidden");
            GroupedChanges = AddToggle(toggles, "Grouped");
            PinnedChanges = AddToggle(toggles, "Pinned");
            ExpandedChanges = AddToggle(toggles, "Expanded");
            // The toggles take the next free row and span both columns, so the check boxes can
            // flow side by side.
            layout.Controls.Add(toggles, 0, layout.RowCount++);
            layout.SetColumnSpan(toggles, 2);
            Controls.Add(layout);

            // The name is told as typed, on leave or Enter, with no parsing, no change check and
            // no undo record.
            name.Leave += (sender, e) => CommitName();
            name.KeyDown += (sender, e) => { if (e.KeyCode == Keys.Enter) CommitName(); };
            // Each number box gets its own event and converter; distances go back to model units
            // through DisplayUnits.
            Hook(backgroundX, value => BackgroundXEdited?.Invoke(value), DisplayUnits.ConvertDistanceFromDisplay);
            Hook(backgroundY, value => BackgroundYEdited?.Invoke(value), DisplayUnits.ConvertDistanceFromDisplay);
            Hook(foregroundX, value => ForegroundXEdited?.Invoke(value), DisplayUnits.ConvertDistanceFromDisplay);
            Hook(foregroundY, value => ForegroundYEdited?.Invoke(value), DisplayUnits.ConvertDistanceFromDisplay);
            Hook(length, value => LengthEdited?.Invoke(value), DisplayUnits.ConvertDistanceFromDisplay);
            // Angles are typed in degrees and told in radians: 30 becomes 30 · π / 180 ≈ 0.5236.
            Hook(angle, value => AngleEdited?.Invoke(value), degrees => degrees * Math.PI / 180.0);
            alignment.SelectedIndexChanged += (sender, e) =>
            {
                // Ignores changes made by SetAlignment and the moment when nothing is selected.
                if (!updating && alignment.SelectedItem != null)
                {
                    AlignmentEdited?.Invoke((Geometry.AreaAlignment)alignment.SelectedItem);
                }
            };
        }

        public event Action<string> TextEdited;

        public event Action<double> BackgroundXEdited;

        public event Action<double> BackgroundYEdited;

        public event Action<double> ForegroundXEdited;

        public event Action<double> ForegroundYEdited;

        public event Action<Geometry.AreaAlignment> AlignmentEdited;

        public event Action<double> LengthEdited;

        public event Action<double> AngleEdited;

        public event Action DeleteRequested;

        public IObservable<bool> VisibleChanges { get; }

        public IObservable<bool> EnabledChanges { get; }

        public IObservable<bool> HiddenChanges { get; }

        public IObservable<bool> GroupedChanges { get; }

        public IObservable<bool> PinnedChanges { get; }

        public IObservable<bool> ExpandedChanges { get; }

        /// <summary>
        /// Sets the text only; TextEdited comes from leave or Enter, not from here.
        /// </summary>
        public void SetText(string text)
        {
            name.Text = text;
        }

        public void SetTitle(string text)
        {
            title.Text = text;
        }

        public void SetSubtitle(string text)
        {
            subtitle.Text = text;
        }

        public void SetBackgroundX(double value)
        {
            // The model value is converted to the display unit before Show stores and formats it.
            Show(backgroundX, DisplayUnits.ConvertDistanceToDisplay(value));
        }

        public void SetBackgroundY(double value)
        {
            Show(backgroundY, DisplayUnits.ConvertDistanceToDisplay(value));
        }

        public void SetForegroundX(double value)
        {
            Show(foregroundX, DisplayUnits.ConvertDistanceToDisplay(value));
        }

        public void SetForegroundY(double value)
        {
            Show(foregroundY, DisplayUnits.ConvertDistanceToDisplay(value));
        }

        public void SetAlignment(Geometry.AreaAlignment value)
        {
            // The flag wraps the assignment because SelectedIndexChanged runs synchronously inside
            // it.
            updating = true;
            alignment.SelectedItem = value;
            updating = false;
        }

        public void SetLength(double value)
        {
            Show(length, DisplayUnits.ConvertDistanceToDisplay(value));
        }

        public void SetAngle(double value)
        {
            // Radians back to degrees: 0.5236 shows as 30.00.
            Show(angle, value * 180.0 / Math.PI);
        }

        public void Highlight()
        {
            BackColor = SystemColors.Info;
        }

        public void Unhighlight()
        {
            BackColor = SystemColors.Control;
        }

        /// <summary>
        /// Tells the field's Before value through the edit's own converter and event, so the owner
        /// hears it like any field edit. After an edit from 2.00 to 3.50, Undo tells 2.00. With
        /// nothing done, it does nothing.
        /// </summary>
        public void Undo()
        {
            if (done.Count == 0)
            {
                return;
            }
            FieldEdit edit = done.Pop();
            undone.Push(edit);
            edit.Apply(edit.Before);
        }

        /// <summary>
        /// Moves the edit back onto done and tells its After value again, 3.50 in the example
        /// above; with nothing undone, it does nothing.
        /// </summary>
        public void Redo()
        {
            if (undone.Count == 0)
            {
                return;
            }
            FieldEdit edit = undone.Pop();
            done.Push(edit);
            edit.Apply(edit.After);
        }

        private static TextBox NumberBox()
        {
            return new TextBox { Width = 70, TextAlign = System.Windows.Forms.HorizontalAlignment.Right };
        }

        /// <summary>Adds a row of the first label and field, and one of the second (a field without
        /// a label stands under the first).</summary>
        private static void AddRow(TableLayoutPanel layout, string firstLabel, Control first, string secondLabel, Control second)
        {
            // RowCount is both the next free row and the count, and it grows by one for each row
            // added.
            int row = layout.RowCount++;
            layout.Controls.Add(new Label { Text = firstLabel, AutoSize = true, Anchor = AnchorStyles.Left }, 0, row);
            layout.Controls.Add(first, 1, row);
            // A second control goes to column 1 of a new row, under the first field.
            if (second != null)
            {
                row = layout.RowCount++;
                layout.Controls.Add(second, 1, row);
            }
            // The second label, when given, goes into column 0 of that same row.
            if (secondLabel != null)
            {
                layout.Controls.Add(new Label { Text = secondLabel, AutoSize = true, Anchor = AnchorStyles.Left }, 0, row);
            }
        }

        private static IObservable<bool> AddToggle(FlowLayoutPanel panel, string text)
        {
            var box = new CheckBox { Text = text, AutoSize = true };
            // The Toggle hooks the box's CheckedChanged itself, so only the box needs adding to
            // the panel.
            var toggle = new Toggle(box);
            panel.Controls.Add(box);
            return toggle;
        }

        private void Show(TextBox box, double value)
        {
            // Stores the unrounded value, though the text shows only two decimals.
            shown[box] = value;
            // F2 in the current culture: 12.5 shows as 12.50, or as 12,50 where the decimal
            // separator is a comma.
            box.Text = value.ToString("F2", CultureInfo.CurrentCulture);
        }

        /// <summary>The box tells its value (taken to the model by toModel) when left or on Enter.</summary>
        private void Hook(TextBox box, Action<double> edited, Func<double, double> toModel)
        {
            Action commit = () =>
            {
                double before;
                // A box that was never shown has no entry, so before stays 0.
                shown.TryGetValue(box, out before);
                double value;
                // Parsed with the current culture, the same one Show formats with, so the shown
                // text reads back.
                if (!double.TryParse(box.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out value))
                {
                    // Text that is no number puts the stored value back and tells nothing.
                    Show(box, before);
                    return;
                }
                // A number equal to the stored one makes no edit and no event.
                if (value == before)
                {
                    return;
                }
                // The callback takes a display value and converts it when called, so undo and redo
                // replay through the same converter and event.
                var edit = new FieldEdit(before, value, shownValue => edited(toModel(shownValue)));
                done.Push(edit);
                // A fresh edit ends the redo chain.
                undone.Clear();
                // The edit is pushed before it is told, so a handler that calls Undo already finds
                // it.
                edit.Apply(value);
            };
            box.Leave += (sender, e) => commit();
            box.KeyDown += (sender, e) =>
            {
                if (e.KeyCode == Keys.Enter)
                {
                    commit();
                }
            };
        }

        private void CommitName()
        {
            TextEdited?.Invoke(name.Text);
        }

        /// <summary>One field's edit: the shown value before and after, and how it is told.</summary>
        private class FieldEdit
        {
            private readonly Action<double> tell;

            public FieldEdit(double before, double after, Action<double> tell)
            {
                Before = before;
                After = after;
                this.tell = tell;
            }

            public double Before { get; }

            public double After { get; }

            public void Apply(double value)
            {
                tell(value);
            }
        }

        /// <summary>A check box's state as it changes, to every observer subscribed.</summary>
        private class Toggle : IObservable<bool>
        {
            private readonly List<IObserver<bool>> observers = new List<IObserver<bool>>();

            public Toggle(CheckBox box)
            {
                box.CheckedChanged += (sender, e) =>
                {
                    // A copy is walked, so an observer can dispose its subscription while being
                    // told without breaking the loop.
                    foreach (IObserver<bool> observer in observers.ToArray())
                    {
                        observer.OnNext(box.Checked);
                    }
                };
            }

            public IDisposable Subscribe(IObserver<bool> observer)
            {
                // Subscribing one observer twice makes it hear each change twice; each disposal
                // removes one entry.
                observers.Add(observer);
                return new Subscription(() => observers.Remove(observer));
            }
        }

        private class Subscription : IDisposable
        {
            private Action release;

            public Subscription(Action release)
            {
                this.release = release;
            }

            public void Dispose()
            {
                release?.Invoke();
                // Cleared after the first call, so disposing twice removes the observer only once.
                release = null;
            }
        }
    }
}
