/*
 * A passive view with two NumericUpDown fields exposed as Distance and Angle, plus one event per
 * button. A presenter subscribes to the events and reads the fields when one arrives. Each field's
 * ValueChanged is passed on as DistanceChanged or AngleChanged. Dispose disposes the panel along
 * with every control on it. The factory is a MEF export and builds a new view for each call.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows.Forms;

namespace LineArrayPlugin
{
    /// <summary>
    /// The move-sources tool window's content: a distance field with buttons that move the active
    /// sources right, left, up, down, far and near by it, an angle field with buttons that turn
    /// them by it (either way), and OK.
    /// </summary>
    internal class MoveSourcesView : IMoveSourcesView
    {
        private readonly TableLayoutPanel panel;
        private readonly NumericUpDown distance;
        private readonly NumericUpDown angle;

        public MoveSourcesView()
        {
            // The panel has four columns. Row 0 holds distance; row 1 right, left, up, down; row 2
            // far, near; row 3 angle with the two rotate buttons; row 4 has OK in the last column.
            panel = new TableLayoutPanel { ColumnCount = 4, AutoSize = true, Padding = new Padding(6) };
            // Distance runs from 0 to 100 in steps of 0.1, shown with two decimals. Angle runs
            // from -180 to 180, shown with one decimal, and uses the default step.
            distance = new NumericUpDown { DecimalPlaces = 2, Minimum = 0, Maximum = 100, Increment = 0.1m, Width = 80 };
            angle = new NumericUpDown { DecimalPlaces = 1, Minimum = -180, Maximum = 180, Width = 80 };
            // ValueChanged fires whenever Value changes, including through the Distance and Angle
            // setters, so setting a field from code also raises DistanceChanged or AngleChanged.
            distance.ValueChanged += (sender, e) => EventHelper.Raise(DistanceChanged);
            angle.ValueChanged += (sender, e) => EventHelper.Raise(AngleChanged);

            panel.Controls.Add(new Label { Text = "Distance", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 0);
            panel.Controls.Add(distance, 1, 0);
            // A lambda returning the event is passed instead of the event itself, because every
            // event field is still null while the constructor runs. Reading it at click time
            // reaches the handlers added later.
            panel.Controls.Add(Button("Right", () => MoveRightRequested), 0, 1);
            panel.Controls.Add(Button("Left", () => MoveLeftRequested), 1, 1);
            panel.Controls.Add(Button("Up", () => MoveUpRequested), 2, 1);
            panel.Controls.Add(Button("Down", () => MoveDownRequested), 3, 1);
            panel.Controls.Add(Button("Far", () => MoveFarRequested), 0, 2);
            panel.Controls.Add(Button("Near", () => MoveNearRequested), 1, 2);
            panel.Controls.Add(new Label { Text = "Angle", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 3);
            panel.Controls.Add(angle, 1, 3);
            panel.Controls.Add(Button("Rotate", () => RotateRequested), 2, 3);
            panel.Controls.Add(Button("Rotate back", () => RotateInvertedRequested), 3, 3);
            panel.Controls.Add(Button("OK", () => OkRequested), 3, 4);
        }

        public double Distance
        {
            get { return (double)distance.Value; }
            // The value is clamped into the field's range because NumericUpDown.Value throws
            // outside Minimum to Maximum. Distance = 150 becomes 100, and -5 becomes 0.
            set { distance.Value = Clamp(value, distance); }
        }

        public double Angle
        {
            get { return (double)angle.Value; }
            // The angle is clamped, not wrapped: 200 becomes 180 and -190 becomes -180.
            set { angle.Value = Clamp(value, angle); }
        }

        public event Action OkRequested;

        public event Action DistanceChanged;

        public event Action AngleChanged;

        public event Action MoveRightRequested;

        public event Action MoveLeftRequested;

        public event Action MoveUpRequested;

        public event Action MoveDownRequested;

        public event Action MoveFarRequested;

        public event Action MoveNearRequested;

        public event Action RotateRequested;

        public event Action RotateInvertedRequested;

        public object GetView()
        {
            return panel;
        }

        public void Dispose()
        {
            // Disposing the panel disposes every control it holds, so the view cannot be used
            // afterwards.
            panel.Dispose();
        }

        /// <summary>A button that raises the event the handler reads at click time.</summary>
        private static Button Button(string text, Func<Action> handler)
        {
            var button = new Button { Text = text, AutoSize = true };
            // handler() runs on every click, so the current set of subscribers is raised each
            // time.
            button.Click += (sender, e) => EventHelper.Raise(handler());
            return button;
        }

        private static decimal Clamp(double value, NumericUpDown field)
        {
            // The value must fit a decimal: a NaN or infinite double throws OverflowException at
            // the cast, before any clamping.
            return Math.Max(field.Minimum, Math.Min(field.Maximum, (decimal)value));
        }
    }

    /// <summary>
    /// MEF exports this factory under its own type.
    /// </summary>
    [Export]
    internal class MoveSourcesViewFactory : IMoveSourcesViewFactory
    {
        public IMoveSourcesView CreateView()
        {
            return new MoveSourcesView();
        }
    }
}
