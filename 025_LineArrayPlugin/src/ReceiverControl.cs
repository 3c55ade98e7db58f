/*
 * Edits the project's current receiver through X, Y, Z and angle text boxes plus an anchored
 * checkbox. Whenever the project raises Reloaded, the receiver is taken from project.Stroke and
 * the control subscribes to that receiver's Changed event. Changed, display unit and conversion
 * events all refill every field through FillReceiver. Leaving a box or pressing Enter converts its
 * text back to model units and writes it only if it differs by more than 0.01, then calls Update
 * with a flag for the kind of change.
 */
namespace LineArrayPlugin
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;
    using BRASATRA.Focus;
    using BRASATRA.Focus.Model;

    /// <summary>
    /// GUI Class to enter/edit a receiver
    /// </summary>
    /// <seealso cref="System.Windows.Forms.UserControl" />
    internal class ReceiverControl : UserControl
    {
        private readonly IDocumentContext project;
        /// <summary>
        /// Null until the first Reloaded event supplies a Stroke. Handlers that read it return
        /// early while it is null, except the Apply methods, which need it set.
        /// </summary>
        private ReceiverModel receiver;
        private System.ComponentModel.IContainer components;
        private Label labelX;
        private Label labelY;
        private Label labelZ;
        private TextBox textBoxX;
        private TextBox textBoxY;
        private TextBox textBoxZ;
        private TextBox textBoxAngle;
        private Label labelAngle;
        private CheckBox checkBoxAnchored;
        private GroupBox groupBoxReceiver;
        private TableLayoutPanel tableLayoutPanel1;

        /// <summary>
        /// Initializes a new instance of the <see cref="ReceiverControl" /> class.
        /// </summary>
        /// <param name="project">The project.</param>
        /// <exception cref="System.ArgumentNullException">project</exception>
        public ReceiverControl(IDocumentContext project)
        {
            if (project == null)
            {
                throw new ArgumentNullException("project");
            }

            this.project = project;
            InitializeComponent();
            
            // DisplayUnits and ConversionMath raise static events, so these subscriptions keep the
            // control reachable until Dispose removes them.
            DisplayUnits.adwv += this.OnDisplayUnitsChanged;
            ConversionMath.lgbe += this.OnConversionChanged;
            // Nothing is filled here; the fields stay as laid out until Reloaded selects a
            // receiver.
            this.project.Reloaded += this.OnCurrentReceiverChanged;
}

		/// <summary>
		/// Gets or sets the X.
		/// </summary>
		/// <value>The X.</value>
		[Obsolete("Fitnesse Access")]
        public double XValue
        {
            // Reading parses the box text with the current culture and throws on non-numeric text.
            // Setting writes the text and applies it exactly as leaving the box would, so a
            // current receiver is required. YValue, ZValue and AngleValue follow the same pattern.
            get
            {
                return double.Parse(this.textBoxX.Text);
            }
            set
            {
                this.textBoxX.Text = value.ToString();
                this.ApplyX();
            }
        }

        /// <summary>
        /// Gets or sets the Y.
        /// </summary>
        /// <value>The Y.</value>
        [Obsolete("Fitnesse Access")]
        public double YValue
        {
            get
            {
                return double.Parse(this.textBoxY.Text);
            }
            set
            {
                this.textBoxY.Text = value.ToString();
                this.ApplyY();
            }
        }

        /// <summary>
        /// Gets or sets the Z.
        /// </summary>
        /// <value>The Z.</value>
        [Obsolete("Fitnesse Access")]
        public double ZValue
        {
            get
            {
                return double.Parse(this.textBoxZ.Text);
            }
            set
            {
                this.textBoxZ.Text = value.ToString();
                this.ApplyZ();
            }
        }

        /// <summary>
        /// Gets or sets the angle.
        /// </summary>
        /// <value>The angle.</value>
        [Obsolete("Fitnesse Access")]
        public double AngleValue
        {
            get
            {
                return double.Parse(this.textBoxAngle.Text);
            }
            set
            {
                this.textBoxAngle.Text = value.ToString();
                this.ApplyAngle();
            }
        }

        /// <summary>
        /// Handles the conversion changed event.
        /// </summary>
        private void OnConversionChanged()
        {
            this.FillReceiver();
        }

        private void OnDisplayUnitsChanged(bool is3D)
        {
            this.FillReceiver();
        }

        /// <summary>
        /// Handles the current receiver changed event.
        /// </summary>
        private void OnCurrentReceiverChanged(object sender, EventArgs e)
        {
            // Returns when Stroke is still the same object, so a repeated reload neither
            // re-subscribes Changed nor refills the fields.
            if (this.project.Stroke == this.receiver)
            {
                return;
            }

            // Moving the Changed subscription from the old receiver to the new one means only the
            // receiver on display can trigger FillReceiver.
            if (this.receiver != null)
            {
                this.receiver.Changed -= this.OnReceiverChanged;
            }

            this.receiver = this.project.Stroke;

            if (this.receiver != null)
            {
                this.receiver.Changed += this.OnReceiverChanged;
            }

            this.FillReceiver();
        }

        /// <summary>
        /// Handles the receiver position changed event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ChangeArgs"/> instance containing the event data.</param>
        private void OnReceiverChanged(object sender, ChangeArgs e)
        {
            this.FillReceiver();
        }

        /// <summary>
        /// Fills the receiver.
        /// </summary>
        private void FillReceiver()
        {
            if (this.receiver == null)
            {
                return;
            }

            // The group box title is the Strings.segr format filled with the receiver number, and
            // it is only assigned when it differs.
            string text = string.Format(Strings.segr, this.receiver.Number); 
            if (this.groupBoxReceiver.Text != text)
            {
                this.groupBoxReceiver.Text = text;
            }

            // Model X and Y pass through ConversionMath and then the distance unit conversion, the
            // reverse of the order used in ApplyX and ApplyY. Z skips ConversionMath. All values
            // show two decimals.
            this.textBoxX.Text = DisplayUnits.ConvertDistanceToDisplay(ConversionMath.ToDisplayX(this.receiver.Width)).ToString("0.00");
            this.textBoxY.Text = DisplayUnits.ConvertDistanceToDisplay(ConversionMath.ToDisplayY(this.receiver.Height)).ToString("0.00");
            this.textBoxZ.Text = DisplayUnits.ConvertDistanceToDisplay(this.receiver.Z).ToString("0.00");
            // Shows the model angle shifted by 180, minus one full turn when that exceeds 180.
            // Example: oela 90 gives 270, shown as −90; oela 0 gives exactly 180, which is not
            // above 180 and stays 180.
            double angle = this.receiver.Fill.oela + 180;
            if (angle > 180)
            {
                angle -= 360;
            }

            this.textBoxAngle.Text = angle.ToString("0.00");
            this.labelX.Text = string.Format("X [{0}]:", DisplayUnits.DistanceUnitLabel);
            this.labelY.Text = string.Format("Y [{0}]:", DisplayUnits.DistanceUnitLabel);
            this.labelZ.Text = string.Format("Z [{0}]:", DisplayUnits.DistanceUnitLabel);

            this.checkBoxAnchored.Checked = this.receiver.IsAnchored;
            // Anchoring can only be toggled when at least one node finds a zone near the
            // receiver's position and Z. The checked state still mirrors IsAnchored even while
            // disabled.
            var any = this.project.Nodes.Any(this.HasZoneNearReceiver);
            this.checkBoxAnchored.Enabled = any;
        }

        /// <summary>
        /// Applies the value of the text box that was left.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void OnTextBoxLeave(object sender, EventArgs e)
        {
            if (this.receiver == null)
            {
                return;
            }

            // Maps each text box to its Apply method; any other sender is ignored.
            var actions = new Dictionary<object, Action>
            {
                { this.textBoxX, this.ApplyX },
                { this.textBoxY, this.ApplyY },
                { this.textBoxZ, this.ApplyZ },
                { this.textBoxAngle, this.ApplyAngle }
            };

            if (!actions.ContainsKey(sender))
            {
                return;
            }

            actions[sender]();
        }

        /// <summary>
        /// Handles the leave top view X event.
        /// </summary>
        private void ApplyX()
        {
            // The text goes through ValueParser.scoz, with the current Width as its second
            // argument, and then back to model units. A result within 0.01 of Width counts as
            // unchanged and sends no Update, which absorbs small differences left by the
            // two-decimal text.
            double x = ConversionMath.FromDisplayX(DisplayUnits.ConvertDistanceFromDisplay(ValueParser.scoz(this.textBoxX.Text, this.receiver.Width)));
            if (Math.Abs(x - this.receiver.Width) <= 0.01)
            {
                return;
            }

            this.receiver.Width = x;
            this.receiver.Update(this, (int)AccessFlags.pcam, ProjectChangedStage.FromGUI);
        }

        /// <summary>
        /// Handles the leave top view Y event.
        /// </summary>
        private void ApplyY()
        {
            // Same steps as ApplyX, for Height through ConversionMath.FromDisplayY.
            double y = ConversionMath.FromDisplayY(DisplayUnits.ConvertDistanceFromDisplay(ValueParser.scoz(this.textBoxY.Text, this.receiver.Height)));
            if (Math.Abs(y - this.receiver.Height) <= 0.01)
            {
                return;
            }

            this.receiver.Height = y;
            this.receiver.Update(this, (int)AccessFlags.pcam, ProjectChangedStage.FromGUI);
        }

        /// <summary>
        /// Handles the leave front view Z event.
        /// </summary>
        private void ApplyZ()
        {
            double z = DisplayUnits.ConvertDistanceFromDisplay(ValueParser.scoz(this.textBoxZ.Text, this.receiver.Z));
            if (Math.Abs(this.receiver.Z - z) <= 0.01)
            {
                return;
            }

            // Typing a Z clears the anchor before the new Z is stored. The change is reported with
            // pcan, the flag the anchored checkbox also uses, while X and Y use pcam.
            this.receiver.Anchor = null;
            this.receiver.Z = z;
            this.receiver.Update(this, (int)AccessFlags.pcan, ProjectChangedStage.FromGUI);
        }

        /// <summary>
        /// Handles the leave top view angle.
        /// </summary>
        private void ApplyAngle()
        {
            // Undoes the +180 shift made in FillReceiver without wrapping, so a display of 180
            // becomes 360.
            double angle = ValueParser.scoz(this.textBoxAngle.Text, this.receiver.Fill.oela) + 180;

            // A value equal to the current one, or a full turn away from it, within 0.01 counts as
            // unchanged. Example: oela 0 is shown as 180 and parses back to 360; 0 − 360 + 360 = 0
            // passes the third test, so no Update is sent.
            if (Math.Abs(this.receiver.Fill.oela - angle) <= 0.01 ||
                Math.Abs(this.receiver.Fill.oela - angle - 360) <= 0.01 ||
                Math.Abs(this.receiver.Fill.oela - angle + 360) <= 0.01)
            {
                return;

            }

            this.receiver.Fill.oela = angle;
            // Angle changes are reported with AccessFlags.Execute, unlike the position changes.
            this.receiver.Update(this, (int)AccessFlags.Execute, ProjectChangedStage.FromGUI);
        }

        /// <summary>
        /// Callback for checking or unchecking the anchored checkbox.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void OnAnchoredClick(object sender, System.EventArgs e)
        {
            if (this.receiver == null)
            {
                return;
            }

            // Unchecking clears Anchor and sets hogp. When checking, if no zone contains the
            // receiver or none is found near it, Anchor becomes null and hogp keeps its value.
            // Otherwise hogp is cleared.
            if (!this.checkBoxAnchored.Checked)
            {
                this.receiver.Anchor = null;
                this.receiver.hogp = true;
            }
            else
            {
                // Only the first node whose ContainsPoint accepts the receiver's position is
                // searched for a nearby zone.
                var surface = this.project.Nodes.FirstOrDefault(this.ContainsReceiver);
                var z = surface == null ? null : surface.FindZoneNear(this.receiver.Position, this.receiver.Z);
                this.receiver.Anchor = z;
                this.receiver.hogp = this.receiver.hogp && z == null;
            }

            this.receiver.Update(this, (int)AccessFlags.pcan, ProjectChangedStage.FromGUI);
        }

        /// <summary>
        /// Handles the KeyPress event of the numerical textboxes
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.KeyPressEventArgs" /> instance containing the event data.</param>
        private void OnTextBoxKeyPress(object sender, KeyPressEventArgs e)
        {
            // Enter applies the box at once, as leaving it would. Handled stops the text box from
            // processing the carriage return any further.
            if (e.KeyChar == '\r')
            {
                this.OnTextBoxLeave(sender, e);
                e.Handled = true;
            }
        }

        /// <summary>
        /// In order to allow to delete the input box content - we cause a second event upon Key down
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="KeyEventArgs" /> instance containing the event data.</param>
        private void OnTextBoxKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete) { ((TextBox)sender).Tag = true; }
        }

        /// <summary>
        /// Releases the resources used by the control.
        /// </summary>
        /// <param name="disposing"><c>true</c> to release managed resources.</param>
        protected override void Dispose(bool disposing)
        {
            // Removing the static event handlers is what lets the control be collected after
            // disposal.
            DisplayUnits.adwv -= this.OnDisplayUnitsChanged;
            ConversionMath.lgbe -= this.OnConversionChanged;
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout from resources. The four text boxes share the KeyDown, Leave and
        /// KeyPress handlers. The checkbox reacts to Click, by which time Checked already holds the
        /// new state.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReceiverControl));
            this.labelX = new Label();
            this.labelY = new Label();
            this.labelZ = new Label();
            this.textBoxX = new TextBox();
            this.textBoxY = new TextBox();
            this.textBoxZ = new TextBox();
            this.checkBoxAnchored = new CheckBox();
            this.textBoxAngle = new TextBox();
            this.labelAngle = new Label();
            this.groupBoxReceiver = new GroupBox();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.groupBoxReceiver.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            resources.ApplyResources(this.labelX, "labelX");
            this.labelX.Name = "labelX";
            resources.ApplyResources(this.labelY, "labelY");
            this.labelY.Name = "labelY";
            resources.ApplyResources(this.labelZ, "labelZ");
            this.labelZ.Name = "labelZ";
            resources.ApplyResources(this.textBoxX, "textBoxX");
            this.textBoxX.Name = "textBoxX";
            this.textBoxX.KeyDown += new KeyEventHandler(this.OnTextBoxKeyDown);
            this.textBoxX.Leave += new EventHandler(this.OnTextBoxLeave);
            this.textBoxX.KeyPress += new KeyPressEventHandler(this.OnTextBoxKeyPress);
            resources.ApplyResources(this.textBoxY, "textBoxY");
            this.textBoxY.Name = "textBoxY";
            this.textBoxY.KeyDown += new KeyEventHandler(this.OnTextBoxKeyDown);
            this.textBoxY.Leave += new EventHandler(this.OnTextBoxLeave);
            this.textBoxY.KeyPress += new KeyPressEventHandler(this.OnTextBoxKeyPress);
            resources.ApplyResources(this.textBoxZ, "textBoxZ");
            this.textBoxZ.Name = "textBoxZ";
            this.textBoxZ.KeyDown += new KeyEventHandler(this.OnTextBoxKeyDown);
            this.textBoxZ.Leave += new EventHandler(this.OnTextBoxLeave);
            this.textBoxZ.KeyPress += new KeyPressEventHandler(this.OnTextBoxKeyPress);
            resources.ApplyResources(this.checkBoxAnchored, "checkBoxAnchored");
            this.tableLayoutPanel1.SetColumnSpan(this.checkBoxAnchored, 2);
            this.checkBoxAnchored.Name = "checkBoxAnchored";
            this.checkBoxAnchored.UseVisualStyleBackColor = true;
            this.checkBoxAnchored.Click += new EventHandler(this.OnAnchoredClick);
            resources.ApplyResources(this.textBoxAngle, "textBoxAngle");
            this.textBoxAngle.Name = "textBoxAngle";
            this.textBoxAngle.KeyDown += new KeyEventHandler(this.OnTextBoxKeyDown);
            this.textBoxAngle.Leave += new EventHandler(this.OnTextBoxLeave);
            this.textBoxAngle.KeyPress += new KeyPressEventHandler(this.OnTextBoxKeyPress);
            resources.ApplyResources(this.labelAngle, "labelAngle");
            this.labelAngle.Name = "labelAngle";
            this.groupBoxReceiver.Controls.Add(this.tableLayoutPanel1);
            resources.ApplyResources(this.groupBoxReceiver, "groupBoxReceiver");
            this.groupBoxReceiver.Name = "groupBoxReceiver";
            this.groupBoxReceiver.TabStop = false;
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.labelX, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.checkBoxAnchored, 2, 2);
            this.tableLayoutPanel1.Controls.Add(this.textBoxX, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.textBoxZ, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.labelZ, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.textBoxAngle, 3, 0);
            this.tableLayoutPanel1.Controls.Add(this.textBoxY, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.labelAngle, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.labelY, 0, 1);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.AutoScaleMode = AutoScaleMode.None;
            this.Controls.Add(this.groupBoxReceiver);
            this.Name = "ControlReceiver";
            resources.ApplyResources(this, "$this");
            this.groupBoxReceiver.ResumeLayout(false);
            this.groupBoxReceiver.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Predicate for the Any in FillReceiver: true when the zone finds a zone near the
        /// receiver's position and Z.
        /// </summary>
        private bool HasZoneNearReceiver(AudienceZoneBase zone)
        {
            return zone.FindZoneNear(this.receiver.Position, this.receiver.Z) != null;
        }

        /// <summary>
        /// Predicate for the FirstOrDefault in OnAnchoredClick. It tests only the position, not Z.
        /// </summary>
        private bool ContainsReceiver(AudienceZoneBase zone)
        {
            return zone.ContainsPoint(this.receiver.Position);
        }
    }
}
