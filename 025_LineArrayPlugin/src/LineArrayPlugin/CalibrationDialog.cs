using System;
using System.Drawing;
using System.Windows.Forms;

namespace LineArrayPlugin
{
    /// <summary>
    /// The background image calibration of the selected audience zone or line (its
    /// PlacementOptions): the image (from a file), the share of its width shown, and its scale,
    /// given by two image points (in pixels) and the real length between them (in the display
    /// unit). OK writes them to the object's placement and tells the views to redraw it
    /// (RefreshSelected); Cancel leaves it as it was. With no zone or line selected it offers
    /// nothing to edit. The window carries the product's icon and name.
    /// </summary>
    internal class CalibrationDialog : Form
    {
        private readonly object selected;
        private readonly PlacementOptions options;
        private readonly IMessageSink views;
        private readonly Label imageName = new Label { AutoSize = true, Dock = DockStyle.Fill };
        private readonly NumericUpDown widthPercent = Number(0, 1000, 0);
        private readonly NumericUpDown startX = Number(0, 100000, 0);
        private readonly NumericUpDown startY = Number(0, 100000, 0);
        private readonly NumericUpDown endX = Number(0, 100000, 0);
        private readonly NumericUpDown endY = Number(0, 100000, 0);
        private readonly NumericUpDown length = Number(0, 100000, 3);
        private Bitmap image;

        public CalibrationDialog(ProjectModel project, IProjectInfo projectInfo, IMessageSink views)
        {
            Guard.NotNull(project, "project");
            Guard.NotNull(views, "views");
            this.views = views;
            selected = project.Parameters;
            options = selected is AudienceZoneBase ? ((AudienceZoneBase)selected).Placement : (selected as LineSegment)?.Placement;
            Text = "Background Image";
            if (projectInfo != null)
            {
                // The product's icon and name, as its other windows show them.
                Icon = projectInfo.Icon;
                Text = projectInfo.Title + " - " + Text;
            }
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = false;
            MaximizeBox = false;
            ClientSize = new Size(380, 290);

            TableLayoutPanel table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, Padding = new Padding(6) };
            Button browse = new Button { Text = "Image...", AutoSize = true };
            browse.Click += (sender, e) => ChooseImage();
            AddRow(table, browse, imageName);
            AddRow(table, new Label { Text = "Width [%]", AutoSize = true }, widthPercent);
            AddRow(table, new Label { Text = "First point X [px]", AutoSize = true }, startX);
            AddRow(table, new Label { Text = "First point Y [px]", AutoSize = true }, startY);
            AddRow(table, new Label { Text = "Second point X [px]", AutoSize = true }, endX);
            AddRow(table, new Label { Text = "Second point Y [px]", AutoSize = true }, endY);
            AddRow(table, new Label { Text = "Distance [" + DisplayUnits.LengthUnit + "]", AutoSize = true }, length);

            Button ok = DialogControls.AddOkCancel(this, table, Apply);

            if (options == null)
            {
                table.Enabled = false;
                ok.Enabled = false;
                return;
            }
            image = options.Image;
            imageName.Text = image == null ? string.Empty : image.Width + " x " + image.Height;
            widthPercent.Value = DialogControls.Clamp(widthPercent, options.WidthPercent);
            startX.Value = DialogControls.Clamp(startX, options.StartPoint.X);
            startY.Value = DialogControls.Clamp(startY, options.StartPoint.Y);
            endX.Value = DialogControls.Clamp(endX, options.EndPoint.X);
            endY.Value = DialogControls.Clamp(endY, options.EndPoint.Y);
            length.Value = DialogControls.Clamp(length, DisplayUnits.ToDisplayLength((double)options.CalibrationLength));
        }

        private void ChooseImage()
        {
            using (OpenFileDialog dialog = new OpenFileDialog { Filter = "Images|*.bmp;*.gif;*.jpg;*.jpeg;*.png;*.tif;*.tiff" })
            {
                if (dialog.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }
                image = new Bitmap(dialog.FileName);
                imageName.Text = System.IO.Path.GetFileName(dialog.FileName);
                endX.Value = DialogControls.Clamp(endX, image.Width);
                endY.Value = DialogControls.Clamp(endY, 0);
            }
        }

        private void Apply()
        {
            if (image == null)
            {
                return;
            }
            Point2D start = new Point2D((double)startX.Value, (double)startY.Value);
            Point2D end = new Point2D((double)endX.Value, (double)endY.Value);
            double metres = DisplayUnits.FromDisplayLength((double)length.Value);
            // The image's height in metres follows from its pixels per metre between the points.
            double pixels = (end - start).Length;
            if (!(metres > 0) || !(pixels > 0))
            {
                DialogResult = DialogResult.None;
                return;
            }
            double height = image.Height / (pixels / metres);
            new BitmapCalibration(options).Draw(image, (double)widthPercent.Value / 100.0, height, new Point2D(options.OffsetX, options.OffsetY), start, end);
            views.RefreshSelected(selected);
        }

        private static void AddRow(TableLayoutPanel table, Control label, Control field)
        {
            table.Controls.Add(label);
            table.Controls.Add(field);
        }

        private static NumericUpDown Number(int minimum, int maximum, int decimals)
        {
            return new NumericUpDown { Minimum = minimum, Maximum = maximum, DecimalPlaces = decimals, Dock = DockStyle.Fill };
        }
    }
}
