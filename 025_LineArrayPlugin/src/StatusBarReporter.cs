/*
 * Exported reporter that writes formatted coordinates, with or without a value, into one
 * status-strip label. Each Show method makes the label visible and replaces its text with the
 * formatter's output for a 3D or 2D point. ClearText empties the text but leaves the label's
 * visibility as it is.
 */
namespace LineArrayPlugin
{
    using System.ComponentModel.Composition;
    using System.Windows.Forms;

    [Export]
    internal class StatusBarReporter : IDrawingListener
    {
        private readonly ToolStripStatusLabel label;

        private readonly IFormatter formatter;

        public StatusBarReporter(
            ToolStripStatusLabel label,
            IFormatter formatter)
        {
            // A null argument throws ArgumentNullException whose ParamName is "obj", not the
            // constructor's own parameter name.
            this.EnsureNotNull(label);
            this.EnsureNotNull(formatter);
            this.label = label;
            this.formatter = formatter;
        }

        public void ShowPointWithValue(
            Point3D point,
            double value)
        {
            // Visibility is set on every call, so a label hidden elsewhere reappears with the next
            // report.
            this.label.Visible = true;
            this.label.Text = this.formatter.Format(point, value);
        }

        public void ShowPoint2DWithValue(
            Point2D point,
            double value)
        {
            this.label.Visible = true;
            this.label.Text = this.formatter.Format(point, value);
        }

        public void ShowPoint(Point3D point)
        {
            this.label.Visible = true;
            this.label.Text = this.formatter.Format(point);
        }

        public void ShowPoint2D(Point2D point)
        {
            this.label.Visible = true;
            this.label.Text = this.formatter.Format(point);
        }

        public void ClearText()
        {
            this.label.Text = string.Empty;
        }

        private void EnsureNotNull(object obj)
        {
            if (obj == null)
            {
                throw new System.ArgumentNullException("obj");
            }
        }
    }
}
