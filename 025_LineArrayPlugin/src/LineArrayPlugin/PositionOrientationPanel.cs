using System;
using System.Windows.Forms;

namespace LineArrayPlugin
{
    /// <summary>
    /// The position (X, Y, Z in metres) and aiming (yaw and pitch in degrees) fields of the line
    /// array editor. Bind(workspace) shows a source's values and follows its changes; an edit (of a
    /// field, or a value set through its property) places the source's section there (its Owner,
    /// committed with Rebuild, as the move tool does) and then calls the handler given to
    /// Bind(handler).
    /// </summary>
    internal class PositionOrientationPanel : UserControl
    {
        private readonly NumericUpDown positionX = Field(3);
        private readonly NumericUpDown positionY = Field(3);
        private readonly NumericUpDown positionZ = Field(3);
        private readonly NumericUpDown yaw = Field(1);
        private readonly NumericUpDown pitch = Field(1);
        private Action changed;
        private bool loading;
        private IWorkspaceItem source;

        public PositionOrientationPanel()
        {
            var layout = new TableLayoutPanel { ColumnCount = 2, Dock = DockStyle.Fill, AutoSize = true };
            AddRow(layout, "X (m)", positionX);
            AddRow(layout, "Y (m)", positionY);
            AddRow(layout, "Z (m)", positionZ);
            AddRow(layout, "Yaw (°)", yaw);
            AddRow(layout, "Pitch (°)", pitch);
            Controls.Add(layout);
            AutoSize = true;
            foreach (var field in new[] { positionX, positionY, positionZ, yaw, pitch })
                field.ValueChanged += OnValueChanged;
        }

        public double PositionX { get => (double)positionX.Value; set => Set(positionX, value); }

        public double PositionY { get => (double)positionY.Value; set => Set(positionY, value); }

        public double PositionZ { get => (double)positionZ.Value; set => Set(positionZ, value); }

        public double OrientationYaw { get => (double)yaw.Value; set => Set(yaw, value); }

        public double OrientationPitch { get => (double)pitch.Value; set => Set(pitch, value); }

        /// <summary>The handler called after each edit by the user.</summary>
        public void Bind(Action onChanged)
        {
            changed = onChanged;
        }

        /// <summary>Shows the source's position and aiming; a workspace that is no source clears nothing.</summary>
        public void Bind(IToolWorkspace workspace)
        {
            if (source != null)
                source.Updated2 -= OnSourceUpdated;
            source = workspace;
            if (source == null)
                return;
            source.Updated2 += OnSourceUpdated;
            OnSourceUpdated(null, null);
        }

        /// <summary>Shows the source's values without reporting them as an edit.</summary>
        private void OnSourceUpdated(object sender, ProjectChangeArgs e)
        {
            loading = true;
            try
            {
                PositionX = source.Settings.X;
                PositionY = source.Settings.Y;
                PositionZ = source.Settings.Z;
                OrientationYaw = source.Mode.Azimuth.Degrees;
                OrientationPitch = source.Mode.Elevation.Degrees;
            }
            finally
            {
                loading = false;
            }
        }

        private void OnValueChanged(object sender, EventArgs e)
        {
            if (loading)
                return;
            ISectionItem section = source?.Controller;
            if (section != null)
            {
                section.Owner.Location.Position = new Point3D(PositionX, PositionY, PositionZ);
                section.Owner.Rotation.CopyFrom(new SoundSourceGeometryCalculator().FromEulerAngles(OrientationYaw * Math.PI / 180, OrientationPitch * Math.PI / 180, source.Mode.Roll.Radians));
                section.Rebuild();
            }
            changed?.Invoke();
        }

        private static void Set(NumericUpDown field, double value)
        {
            field.Value = Math.Max(field.Minimum, Math.Min(field.Maximum, (decimal)value));
        }

        private static NumericUpDown Field(int decimals)
        {
            return new NumericUpDown { DecimalPlaces = decimals, Minimum = -100000, Maximum = 100000, Width = 90 };
        }

        private static void AddRow(TableLayoutPanel layout, string label, Control field)
        {
            int row = layout.RowCount++;
            layout.Controls.Add(new Label { Text = label, AutoSize = true, Anchor = AnchorStyles.Left }, 0, row);
            layout.Controls.Add(field, 1, row);
        }
    }
}
