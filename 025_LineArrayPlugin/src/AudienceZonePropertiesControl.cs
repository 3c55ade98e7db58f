/*
 * Shows and edits the zone held in project.Root inside a WinForms user control. Model values go
 * out through updateDataEntries. Positions pass through ConversionMath.ToDisplayX/Y and
 * DisplayUnits and become two-decimal text. Edits come back through textbox_Leave, which parses
 * the text, reverses the conversion, writes the zone and raises ZoneChanged with this control as
 * the source. Which rows are visible depends on the zone's runtime type and on the corner toggle.
 * Zone events and the unit, scaling and theme events refresh the fields, the warning list and the
 * sub-control that ISourceRefProvider supplies for the matching item.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using BRASATRA.Focus;
using BRASATRA.Focus.Model;

namespace LineArrayPlugin
{
	internal partial class AudienceZonePropertiesControl : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Supplies the ISourceRef whose Source control UpdateSwitchUI docks inside
		/// _panelAudienceAreas.
		/// </summary>
		private readonly ISourceRefProvider controllerFactory;
		/// <summary>
		/// Icons for warning rows; DisplayWarnings picks one per row from ValidationItem.IsWarning.
		/// </summary>
		private readonly ResourceImage errorImage;
		private readonly IDocumentContext project;
		/// <summary>
		/// UpdateSwitchUI searches this collection for the item whose Payload is the same object as
		/// zone.
		/// </summary>
		private readonly IItemCollection2<IItemContainer> allAudienceZones;
		private readonly ResourceImage warningImage;

		/// <summary>
		/// True while updateDataEntries sets comboBoxRectSide.SelectedIndex, so that
		/// comboBoxRectSide_SelectedIndexChanged does not write the value back to the zone and
		/// raise a change.
		/// </summary>
		private bool updatingCombobox;
		/// <summary>
		/// Controller for the embedded sub-control; UpdateSwitchUI disposes it before it gets a new
		/// one.
		/// </summary>
		private ISourceRef sourceRef;
		/// <summary>
		/// Zone being edited, taken from project.Root; most methods return early while it is null.
		/// </summary>
		private AudienceZoneBase zone;

		public AudienceZonePropertiesControl(IDocumentContext project, IItemCollection2<IItemContainer> allAudienceZones, IObjectCollection highlightedObject, ISourceRefProvider controllerFactory)
		{
			errorImage = ThemeManager.ActiveTheme.GetImage("error");
			warningImage = ThemeManager.ActiveTheme.GetImage("warning");

			if (project == null)
				throw new ArgumentNullException("project");
			if (allAudienceZones == null)
				throw new ArgumentNullException("allAudienceZones");
			if (highlightedObject == null)
				throw new ArgumentNullException("highlightedObject");
			if (controllerFactory == null)
				throw new ArgumentNullException("controllerFactory");

			this.project = project;
			this.allAudienceZones = allAudienceZones;
			this.controllerFactory = controllerFactory;

			// Designer controls must exist before InitializeData fills them. InitializeData also
			// sets zone before InitializeEvents runs, so the zone event subscriptions there attach
			// to the initial zone.
			this.InitializeComponent();

			InitializeData();
			InitializeCaptions();
			InitializeEvents();
		}

		[Obsolete("Use only for FitNesse access!")]
		internal ulong ZoneType
		{
			get
			{
				// Needs zone to be set; with no zone this throws NullReferenceException.
				return zone.Content.Id;
			}
		}

		[Obsolete("Use only for FitNesse access!")]
		internal string LabelText
		{
			get { return this.tbAliasPerformance.Text; }
			// Setting Tag marks the box as edited; without it textbox_Leave would ignore the new
			// text. Calling textbox_Leave runs the same commit path as a user edit, so zone.Label
			// changes and a Metadata change is raised.
			set { this.tbAliasPerformance.Text = value; this.tbAliasPerformance.Tag = true; this.textbox_Leave(tbAliasPerformance, new EventArgs()); }
		}

		/// <summary>
		/// Runs on project.Reloaded. The pending edit is committed while zone still refers to the
		/// old zone. If the commit ran after the reassignment below, the typed text would land in
		/// the new zone.
		/// </summary>
		private void AudienceZones_SelectedSoundSourcesChanged(object sender, EventArgs e)
		{
			if (zone != null)
			{
				zone.ZoneChanged -= this.AudienceZone_Changed;
				zone.DataChanged -= AudienceZone_Changing;
			}

			UpdateAlwaysVisibleFieldsData();

			// Root may be null. Then no events are attached, and InitializeData returns without
			// touching the fields.
			zone = project.Root;
			if (zone != null)
			{
				zone.ZoneChanged += this.AudienceZone_Changed;
				zone.DataChanged += AudienceZone_Changing;
			}

			InitializeData();
			UpdateSwitchUI();
		}

		private void UpdateSwitchUI()
		{
			if (sourceRef != null)
			{
				// The panel is cleared before Dispose, so it no longer holds the control of the
				// old controller.
				_panelAudienceAreas.Controls.Clear();
				sourceRef.Dispose();
			}

			// SingleOrDefault throws InvalidOperationException if more than one item carries this
			// zone. If none does, the panel stays empty.
			IItemContainer item = allAudienceZones.Items.SingleOrDefault(IsCurrentZone);
			if (item == null)
			{
				return;
			}

			sourceRef = controllerFactory.GetSourceRef(item);
			// Source must be a Control, or the cast throws InvalidCastException.
			Control control = (Control)sourceRef.Source;
			control.Dock = DockStyle.Fill;
			_panelAudienceAreas.Controls.Add(control);
		}

		private bool IsCurrentZone(IItemContainer item)
		{
			// Compares by reference, not by Equals, so only the very same zone object matches.
			return ReferenceEquals(item.Payload, zone);
		}

		private void AudienceZone_Changing(object sender, ConnectionList e)
		{
			// DataChanged only rebuilds the warnings list; the field values are not re-read here.
			DisplayWarnings();
		}

		private void AudienceZone_Changed(object sender, AudienceZoneChangedEventArgs2 e)
		{
			// Hover stages are ignored, so mouse-move previews do not rewrite the text boxes.
			if (e.Stage != ProjectChangedStage.MouseMove && e.Stage != ProjectChangedStage.MouseLeave)
			{
				// Geometry changes refresh only the values, even when this control raised them.
				// For example, a Position change committed from a text box re-reads "1.5" as
				// "1.50".
				if ((e.ChangeType & (AudienceZoneChangedTypes.Position | AudienceZoneChangedTypes.Orientation | AudienceZoneChangedTypes.Size)) != 0)
				{
					updateDataEntries();
					return;
				}

				// Other change types, such as Metadata, rebuild everything, but only when another
				// sender raised them. The label commit from this control therefore does not reload
				// its own fields.
				if (e.Source != this)
				{
					InitializeData();
				}
			}
		}

		private void InitializeEvents()
		{
			// Dispose removes the three unit, scaling and theme subscriptions that follow.
			project.Reloaded += this.AudienceZones_SelectedSoundSourcesChanged;
			DisplayUnits.adwv += this.OnUnitChanged;
			ConversionMath.lgbe += this.OnScalingFactorChanged;
			ThemeManager.ActiveTheme.laxy += this.Language_LanguageChanged;
			if (zone != null)
			{
				zone.ZoneChanged += this.AudienceZone_Changed;
				zone.DataChanged += AudienceZone_Changing;
			}
		}

		private void updateDialogItems()
		{
			// Layout is suspended so that the many visibility changes cause one layout pass.
			panelAudienceZone.SuspendLayout();
			tableLayoutPanelZoneData.SuspendLayout();

			bool isTrapez = zone is TrapezoidZone;
			bool isRectangle = zone is RectangularZone;
			bool isAnnulus = zone is Annulus;
			bool isArc = zone is ArcShape;

			labelWidth.Visible = isRectangle;
			tbCircleRadiusPerformance.Visible = isRectangle;
			labelInnerRadius.Visible = isArc;
			tbArcInnerRadiusPerformance.Visible = isArc;
			labelSweepAngleArc.Visible = isArc;
			tbArcSweepAnglePerformance.Visible = isArc;
			labelInnerRadius.Visible = isAnnulus;
			tbArcInnerRadiusPerformance.Visible = isAnnulus;
			tbTrapezBackEdgePerformance.Visible = isTrapez;
			labelBackEdgeTrapez.Visible = isTrapez;
			labelFrontEdgeTrapez.Visible = isTrapez;
			tbTrapezFrontEdgePerformance.Visible = isTrapez;
			// The rectangle-side choice is offered only for RightTrapezoid zones.
			comboBoxRectSide.Visible = zone is RightTrapezoid;
			labelOrthogonalSide.Visible = zone is RightTrapezoid;

			tableLayoutPanelZoneData.ResumeLayout();
			panelAudienceZone.ResumeLayout();

			// The advanced corner rows depend on the zone type as well, so they are re-applied
			// after every type change.
			UpdateMode();
		}

		private void InitializeCaptions()
		{
			// Each caption is a localized template filled with the current distance unit label.
			// OnUnitChanged re-runs this method; if the label is "m", the X caption reads "X [m]".
			labelWidth.Text = string.Format(BRASATRA.Focus.Strings.seqj, DisplayUnits.DistanceUnitLabel);
			labelDepth.Text = string.Format(BRASATRA.Focus.Strings.seox, DisplayUnits.DistanceUnitLabel);
			labelInnerRadius.Text = string.Format(BRASATRA.Focus.Strings.sepc, DisplayUnits.DistanceUnitLabel);
			labelBackEdgeTrapez.Text = string.Format(BRASATRA.Focus.Strings.sepg, DisplayUnits.DistanceUnitLabel);
			labelFrontEdgeTrapez.Text = string.Format(BRASATRA.Focus.Strings.seph, DisplayUnits.DistanceUnitLabel);
			labelXCaption.Text = string.Format("X [{0}]", DisplayUnits.DistanceUnitLabel);
			labelYCaption.Text = string.Format("Y [{0}]", DisplayUnits.DistanceUnitLabel);
		}

		/// <summary>
		/// Position values go model → ToDisplayX/Y → ConvertDistanceToDisplay → "{0:F2}". Lengths
		/// skip the ToDisplay step, and angles skip both conversions. Text is rounded to two
		/// decimals, so a stored 1.234 shows as "1.23".
		/// </summary>
		private void updateDataEntries()
		{
			if (zone == null)
				return;

			// Each as-cast yields null for other zone types, so only the blocks for the zone's own
			// type run below.
			RectangularZone rectangle = zone as RectangularZone;
			ArcShape arc = zone as ArcShape;
			Annulus annulus = zone as Annulus;
			TrapezoidZone trapez = zone as TrapezoidZone;
			RightTrapezoid rightTrapez = zone as RightTrapezoid;

			tbAliasPerformance.Text = zone.Label;
			tbOrientationPerformance.Text = string.Format("{0:F2}", zone.Orientation.oela);
			tbDepthPerformance.Text = string.Format("{0:F2}", DisplayUnits.ConvertDistanceToDisplay(zone.Size));
			tbArcCenterXPerformance.Text = string.Format("{0:F2}", DisplayUnits.ConvertDistanceToDisplay(ConversionMath.ToDisplayX(zone.Left)));
			tbArcCenterYPerformance.Text = string.Format("{0:F2}", DisplayUnits.ConvertDistanceToDisplay(ConversionMath.ToDisplayY(zone.Top)));
			tbTrapezBackLeftXPerformnace.Text = string.Format("{0:F2}", DisplayUnits.ConvertDistanceToDisplay(ConversionMath.ToDisplayX(zone.Distance)));
			tbTrapezBackLeftYPerformnace.Text = string.Format("{0:F2}", DisplayUnits.ConvertDistanceToDisplay(ConversionMath.ToDisplayY(zone.Spread)));
			tbTrapezBackRightXPerformance.Text = string.Format("{0:F2}", DisplayUnits.ConvertDistanceToDisplay(ConversionMath.ToDisplayX(zone.Weight)));
			tbTrapezBackRightYPerformance.Text = string.Format("{0:F2}", DisplayUnits.ConvertDistanceToDisplay(ConversionMath.ToDisplayY(zone.Length)));
			tbRectBottomLeftXPerformance.Text = string.Format("{0:F2}", DisplayUnits.ConvertDistanceToDisplay(ConversionMath.ToDisplayX(zone.Tilt)));
			tbRectBottomLeftYPerformance.Text = string.Format("{0:F2}", DisplayUnits.ConvertDistanceToDisplay(ConversionMath.ToDisplayY(zone.Offset)));
			tbRectBottomRightXPerformance.Text = string.Format("{0:F2}", DisplayUnits.ConvertDistanceToDisplay(ConversionMath.ToDisplayX(zone.Scale)));
			tbRectBottomRightYPerformance.Text = string.Format("{0:F2}", DisplayUnits.ConvertDistanceToDisplay(ConversionMath.ToDisplayY(zone.Opacity)));

			if (rectangle != null)
			{
				tbCircleRadiusPerformance.Text = string.Format("{0:F2}", DisplayUnits.ConvertDistanceToDisplay(rectangle.SideALength));
			}

			if (arc != null)
			{
				tbArcSweepAnglePerformance.Text = string.Format("{0:F2}", arc.SweepAngle.oela);
			}

			if (annulus != null)
			{
				tbArcInnerRadiusPerformance.Text = string.Format("{0:F2}", DisplayUnits.ConvertDistanceToDisplay(annulus.Thickness));
			}

			if (trapez != null)
			{
				tbTrapezBackEdgePerformance.Text = string.Format("{0:F2}", DisplayUnits.ConvertDistanceToDisplay(trapez.SideBLength));
				tbTrapezFrontEdgePerformance.Text = string.Format("{0:F2}", DisplayUnits.ConvertDistanceToDisplay(trapez.SideALength));

				if (rightTrapez != null)
				{
					updatingCombobox = true;
					// Index 0 means RightAngleLeft is true and index 1 means false. This must
					// match the item order in comboBoxRectSide and the reverse mapping in
					// comboBoxRectSide_SelectedIndexChanged.
					comboBoxRectSide.SelectedIndex = rightTrapez.RightAngleLeft ? 0 : 1;
					updatingCombobox = false;
				}
			}
		}

		private void InitializeData()
		{
			// With no root, zone keeps its previous value and the fields are left as they are.
			if (project.Root == null)
			{
				return;
			}

			zone = project.Root;
			updateDialogItems();

			if (zone != null)
			{
				updateDataEntries();
			}

			// Warnings are rebuilt last, after zone holds the current root.
			DisplayWarnings();
		}

		private void UpdateAlwaysVisibleFieldsData()
		{
			// Commits an edit still pending in the focused text box. Boxes without the Tag mark
			// are skipped inside textbox_Leave.
			if (zone != null && this.ActiveControl is TextBox)
				textbox_Leave(ActiveControl, new EventArgs());
		}

		/// <summary>
		/// One handler serves Leave for every text box, Enter in textbox_KeyPress, LabelText and
		/// UpdateAlwaysVisibleFieldsData. sender must be a TextBox. Tag is the dirty mark: a box
		/// with no edit is skipped, so its rounded display text is never parsed back into the
		/// model.
		/// </summary>
		private void textbox_Leave(object sender, EventArgs e)
		{
			if (zone == null)
				return;

			TextBox tb = sender as TextBox;
			if (tb.Tag == null)
				return;
			// The mark is cleared before writing, so Enter followed by Leave commits only once.
			tb.Tag = null;

			// The box is identified by reference. The designer Name property, such as
			// "textBoxLabel", plays no part here.
			if (tbAliasPerformance.Equals(tb))
			{
				zone.Label = tbAliasPerformance.Text;
				zone.RaiseZoneChanged(this, AudienceZoneChangedTypes.Metadata, ProjectChangedStage.FromGUI);
			}
			else if (tbOrientationPerformance.Equals(tb))
			{
				// ValueParser.scoz gets the current model value as its second argument. Angles are
				// stored as typed, with no unit or display conversion.
				zone.Orientation.oela = ValueParser.scoz(tb.Text, zone.Orientation.oela);
				zone.GetChildren();
				zone.RaiseZoneChanged(this, AudienceZoneChangedTypes.Orientation, ProjectChangedStage.FromGUI);
			}
			else if (tbDepthPerformance.Equals(tb))
			{
				// Position is saved and written back after Size is set, so the zone keeps its
				// Position across the depth change.
				PointF anchor = zone.Position;
				zone.Size = DisplayUnits.ConvertDistanceFromDisplay(ValueParser.scoz(tb.Text, zone.Size));
				zone.Position = anchor;
				zone.RaiseZoneChanged(this, AudienceZoneChangedTypes.Size, ProjectChangedStage.FromGUI);
			}
			else if (tbRectBottomLeftXPerformance.Equals(tb))
			{
				// X coordinates go through FromDisplayX and Y through FromDisplayY, matching ToDisplayX and ToDisplayY in
				// updateDataEntries. Lengths and angles skip this step.
				zone.Tilt = ConversionMath.FromDisplayX(DisplayUnits.ConvertDistanceFromDisplay(ValueParser.scoz(tb.Text, zone.Tilt)));
				zone.RaiseZoneChanged(this, AudienceZoneChangedTypes.Position, ProjectChangedStage.FromGUI);
			}
			else if (tbRectBottomLeftYPerformance.Equals(tb))
			{
				zone.Offset = ConversionMath.FromDisplayY(DisplayUnits.ConvertDistanceFromDisplay(ValueParser.scoz(tb.Text, zone.Offset)));
				zone.RaiseZoneChanged(this, AudienceZoneChangedTypes.Position, ProjectChangedStage.FromGUI);
			}
			else if (tbRectBottomRightXPerformance.Equals(tb))
			{
				zone.Scale = ConversionMath.FromDisplayX(DisplayUnits.ConvertDistanceFromDisplay(ValueParser.scoz(tb.Text, zone.Scale)));
				zone.RaiseZoneChanged(this, AudienceZoneChangedTypes.Position, ProjectChangedStage.FromGUI);
			}
			else if (tbRectBottomRightYPerformance.Equals(tb))
			{
				zone.Opacity = ConversionMath.FromDisplayY(DisplayUnits.ConvertDistanceFromDisplay(ValueParser.scoz(tb.Text, zone.Opacity)));
				zone.RaiseZoneChanged(this, AudienceZoneChangedTypes.Position, ProjectChangedStage.FromGUI);
			}
			else if (tbArcCenterXPerformance.Equals(tb))
			{
				zone.Left = ConversionMath.FromDisplayX(DisplayUnits.ConvertDistanceFromDisplay(ValueParser.scoz(tb.Text, zone.Left)));
				zone.RaiseZoneChanged(this, AudienceZoneChangedTypes.Position, ProjectChangedStage.FromGUI);
			}
			else if (tbArcCenterYPerformance.Equals(tb))
			{
				zone.Top = ConversionMath.FromDisplayY(DisplayUnits.ConvertDistanceFromDisplay(ValueParser.scoz(tb.Text, zone.Top)));
				zone.RaiseZoneChanged(this, AudienceZoneChangedTypes.Position, ProjectChangedStage.FromGUI);
			}
			else if (tbTrapezBackLeftXPerformnace.Equals(tb))
			{
				zone.Distance = ConversionMath.FromDisplayX(DisplayUnits.ConvertDistanceFromDisplay(ValueParser.scoz(tb.Text, zone.Distance)));
				zone.RaiseZoneChanged(this, AudienceZoneChangedTypes.Position, ProjectChangedStage.FromGUI);
			}
			else if (tbTrapezBackLeftYPerformnace.Equals(tb))
			{
				zone.Spread = ConversionMath.FromDisplayY(DisplayUnits.ConvertDistanceFromDisplay(ValueParser.scoz(tb.Text, zone.Spread)));
				zone.RaiseZoneChanged(this, AudienceZoneChangedTypes.Position, ProjectChangedStage.FromGUI);
			}
			else if (tbTrapezBackRightXPerformance.Equals(tb))
			{
				zone.Weight = ConversionMath.FromDisplayX(DisplayUnits.ConvertDistanceFromDisplay(ValueParser.scoz(tb.Text, zone.Weight)));
				zone.RaiseZoneChanged(this, AudienceZoneChangedTypes.Position, ProjectChangedStage.FromGUI);
			}
			else if (tbTrapezBackRightYPerformance.Equals(tb))
			{
				zone.Length = ConversionMath.FromDisplayY(DisplayUnits.ConvertDistanceFromDisplay(ValueParser.scoz(tb.Text, zone.Length)));
				zone.RaiseZoneChanged(this, AudienceZoneChangedTypes.Position, ProjectChangedStage.FromGUI);
			}
			else if (tbCircleRadiusPerformance.Equals(tb))
			{
				// Shape-specific boxes write only when the zone has that type. Otherwise nothing
				// is stored and no change is raised, although Tag is already cleared.
				RectangularZone circle = zone as RectangularZone;
				if (circle != null)
				{
					circle.SideALength = DisplayUnits.ConvertDistanceFromDisplay(ValueParser.scoz(tb.Text, circle.SideALength));
					zone.RaiseZoneChanged(this, AudienceZoneChangedTypes.Size, ProjectChangedStage.FromGUI);
				}
			}
			else if (tbArcSweepAnglePerformance.Equals(tb))
			{
				ArcShape zoneArc = zone as ArcShape;
				if (zoneArc != null)
				{
					zoneArc.SweepAngle.oela = ValueParser.scoz(tb.Text, zoneArc.SweepAngle.oela);
					zone.RaiseZoneChanged(this, AudienceZoneChangedTypes.Size, ProjectChangedStage.FromGUI);
				}
			}
			else if (tbArcInnerRadiusPerformance.Equals(tb))
			{
				Annulus zoneArc = zone as Annulus;
				if (zoneArc != null)
				{
					zoneArc.Thickness = DisplayUnits.ConvertDistanceFromDisplay(ValueParser.scoz(tb.Text, zoneArc.Thickness));
					zone.RaiseZoneChanged(this, AudienceZoneChangedTypes.Size, ProjectChangedStage.FromGUI);
				}
			}
			else if (tbTrapezBackEdgePerformance.Equals(tb))
			{
				TrapezoidZone zoneTrapez = zone as TrapezoidZone;
				if (zoneTrapez != null)
				{
					zoneTrapez.SideBLength = DisplayUnits.ConvertDistanceFromDisplay(ValueParser.scoz(tb.Text, zoneTrapez.SideBLength));
					zone.RaiseZoneChanged(this, AudienceZoneChangedTypes.Size, ProjectChangedStage.FromGUI);
				}
			}
			else if (tbTrapezFrontEdgePerformance.Equals(tb))
			{
				TrapezoidZone zoneTrapez = zone as TrapezoidZone;
				if (zoneTrapez != null)
				{
					zoneTrapez.SideALength = DisplayUnits.ConvertDistanceFromDisplay(ValueParser.scoz(tb.Text, zoneTrapez.SideALength));
					zone.RaiseZoneChanged(this, AudienceZoneChangedTypes.Size, ProjectChangedStage.FromGUI);
				}
			}
		}

		private void textbox_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Enter commits at once. Handled stops the TextBox from processing the key any
			// further.
			if (e.KeyChar == '\r')
			{
				textbox_Leave(sender, e);
				e.Handled = true;
			}
			else
			{
				// Remember to entry fields have changed
				((TextBox)sender).Tag = true;
			}
		}

		/// <summary>
		/// Advanced mode means the corner toggle is Expanded.
		/// </summary>
		private void UpdateMode()
		{
			bool advanced = smallButtonToggleCorners.State == CornerState.Expanded;

			panelAudienceZone.SuspendLayout();

			// The first corner pair appears only for RectangularZone, Annulus and TrapezoidZone
			// zones in advanced mode. A zone of none of these types shows only the second pair
			// below.
			bool isVirtualSSinAdvancedMode = (zone is RectangularZone || zone is Annulus || zone is TrapezoidZone) && advanced;

			labelFrontLeft.Visible = isVirtualSSinAdvancedMode;
			tbTrapezBackLeftXPerformnace.Visible = isVirtualSSinAdvancedMode;
			tbTrapezBackLeftYPerformnace.Visible = isVirtualSSinAdvancedMode;
			labelFrontRight.Visible = isVirtualSSinAdvancedMode;
			tbTrapezBackRightXPerformance.Visible = isVirtualSSinAdvancedMode;
			tbTrapezBackRightYPerformance.Visible = isVirtualSSinAdvancedMode;

			// The second corner pair appears for any zone in advanced mode.
			bool isZoneInAdvancedMode = zone != null && advanced;

			labelBackLeft.Visible = isZoneInAdvancedMode;
			tbRectBottomLeftXPerformance.Visible = isZoneInAdvancedMode;
			tbRectBottomRightYPerformance.Visible = isZoneInAdvancedMode;
			labelBackRight.Visible = isZoneInAdvancedMode;
			tbRectBottomRightXPerformance.Visible = isZoneInAdvancedMode;
			tbRectBottomLeftYPerformance.Visible = isZoneInAdvancedMode;

			panelAudienceZone.ResumeLayout();
		}

		private void OnToggleCornersButtonClicked(object sender, EventArgs e)
		{
			// Flips the toggle by hand; UpdateMode then shows or hides the corner rows to match.
			// Clicks on labelCenterX also arrive here through smallButtonSetLineOrientation_Click.
			smallButtonToggleCorners.State = smallButtonToggleCorners.State == CornerState.Collapsed ? CornerState.Expanded : CornerState.Collapsed;
			UpdateMode();
		}

		private void OnUnitChanged(bool isImperial)
		{
			// Captions first, then values, so that labels and numbers show the new unit together.
			InitializeCaptions();
			if (zone != null)
			{
				InitializeData();
			}
		}

		private void OnScalingFactorChanged()
		{
			if (zone != null)
			{
				// The scaling factor changes the ConversionMath display coordinates, so all values
				// are read again.
				InitializeData();
			}
		}

		private void Language_LanguageChanged()
		{
			// Warning messages come from a localized template, so they are rebuilt to pick up the
			// new language.
			DisplayWarnings();
		}

		private void comboBoxRectSide_SelectedIndexChanged(object sender, EventArgs e)
		{
			RightTrapezoid lineZone = zone as RightTrapezoid;

			// Skipped while updateDatgEntries sets the index, so that refreshing the combo box
			// does not raise a change of its own.
			if (lineZone != null && !updatingCombobox)
			{
				lineZone.RightAngleLeft = comboBoxRectSide.SelectedIndex == 0;
				// Changing the right-angle side raises Orientation and Size together as one
				// change.
				zone.RaiseZoneChanged(this, AudienceZoneChangedTypes.Orientation | AudienceZoneChangedTypes.Size, ProjectChangedStage.FromGUI);
			}
		}

		private void DisplayWarnings()
		{
			// Without a zone the warning box keeps whatever it showed last.
			if (zone == null)
				return;

			// Each Connection in the returned list becomes one row with an icon and a message
			// naming its two node labels. An empty list hides the group box.
			List<Connection> conflictItems = zone.Layout.uvep();
			if (conflictItems.Count > 0)
			{
				groupBoxZoneWarnings.SuspendLayout();
				tableLayoutPanelWarnings.SuspendLayout();
				{
					// Clear removes child controls without disposing them. The snapshot lets them
					// be disposed after removal, without iterating the live collection while it
					// changes.
					List<Control> oldWarningControls = tableLayoutPanelWarnings.Controls.Cast<Control>().ToList();
					tableLayoutPanelWarnings.Controls.Clear();
					foreach (Control oldWarningControl in oldWarningControls)
						oldWarningControl.Dispose();
					tableLayoutPanelWarnings.RowStyles.Clear();
					// One RowStyle is added per conflict, so RowCount and the row styles match the
					// rows filled below.
					tableLayoutPanelWarnings.RowCount = conflictItems.Count;
					int offset = 0;
					foreach (Connection ci in conflictItems)
					{
						tableLayoutPanelWarnings.RowStyles.Add(new RowStyle());
						ValidationItem zoneWarning = new ValidationItem(zone, false,
							string.Format(BRASATRA.Focus.Strings.sevx, ci.FirstNode.Label, ci.SecondNode.Label));

						Label icon = new Label
						{
							Text = "",
							Image = zoneWarning.IsWarning ? warningImage.ayfe : errorImage.ayfe,
							AutoSize = false,
							Size = new System.Drawing.Size(16, 16)
						};
						tableLayoutPanelWarnings.Controls.Add(icon);

						Label label = new Label
						{
							Text = zoneWarning.Message,
							AutoSize = true,
							Padding = new Padding(0, 0, 0, 5)
						};

						tableLayoutPanelWarnings.Controls.Add(label);
						offset += label.Height;
					}
				}
				tableLayoutPanelWarnings.ResumeLayout();
				groupBoxZoneWarnings.ResumeLayout();

				if (!groupBoxZoneWarnings.Visible)
					groupBoxZoneWarnings.Visible = true;
				// The height fits the group box to the bottom of panelWarningsBottom plus 3 pixels
				// of margin.
				groupBoxZoneWarnings.ClientSize = new Size(panelWarningsBottom.Width, panelWarningsBottom.Bounds.Bottom + 3);
			}
			else
			{
				groupBoxZoneWarnings.Visible = false;
			}
		}

		private void groupBoxZoneWarnings_Resize(object sender, EventArgs e)
		{
			// Layout runs first, so the bounds of panelWarningsBottom are current before the
			// height is fitted. The width is kept.
			groupBoxZoneWarnings.PerformLayout();
			groupBoxZoneWarnings.ClientSize = new Size(groupBoxZoneWarnings.ClientSize.Width, panelWarningsBottom.Bounds.Bottom + 3);
		}

		private void smallButtonSetLineOrientation_Click(object sender, EventArgs e)
		{
			OnToggleCornersButtonClicked(sender, e);
		}

		private void textbox_KeyDown(object sender, KeyEventArgs e)
		{
			// Delete raises no KeyPress, so it is marked dirty here; Backspace is caught by
			// textbox_KeyPress.
			if (e.KeyCode == Keys.Delete)
			{
				((TextBox)sender).Tag = true;
			}
		}

		#region Disposable

		protected override void Dispose(bool disposing)
		{
			// The unit, scaling and theme events are removed whether or not disposing is true.
			// This stops them calling into a disposed control.
			DisplayUnits.adwv -= this.OnUnitChanged;
			ConversionMath.lgbe -= this.OnScalingFactorChanged;
			ThemeManager.ActiveTheme.laxy -= this.Language_LanguageChanged;

			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion Disposable
	}

	partial class AudienceZonePropertiesControl
	{
		/// <summary>
		///  Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Designer layout code. Positions, sizes and texts come from resources. Each text box is
		/// wired to textbox_KeyDown, textbox_KeyPress and textbox_Leave, and the combo box gets two
		/// resource items in index order.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AudienceZonePropertiesControl));
			this.panelAudienceZone = new System.Windows.Forms.Panel();
			this._panelAudienceAreas = new System.Windows.Forms.Panel();
			this.tableLayoutPanelButtons = new System.Windows.Forms.TableLayoutPanel();
			this.tableLayoutPanelZoneData = new System.Windows.Forms.TableLayoutPanel();
			this.tbTrapezBackRightYPerformance = new System.Windows.Forms.TextBox();
			this.tbRectBottomRightYPerformance = new System.Windows.Forms.TextBox();
			this.tbTrapezBackRightXPerformance = new System.Windows.Forms.TextBox();
			this.tbTrapezBackLeftYPerformnace = new System.Windows.Forms.TextBox();
			this.comboBoxRectSide = new System.Windows.Forms.ComboBox();
			this.tbRectBottomRightXPerformance = new System.Windows.Forms.TextBox();
			this.tbTrapezBackLeftXPerformnace = new System.Windows.Forms.TextBox();
			this.tbRectBottomLeftYPerformance = new System.Windows.Forms.TextBox();
			this.tbOrientationPerformance = new System.Windows.Forms.TextBox();
			this.tbArcCenterYPerformance = new System.Windows.Forms.TextBox();
			this.tbRectBottomLeftXPerformance = new System.Windows.Forms.TextBox();
			this.labelFrontRight = new System.Windows.Forms.Label();
			this.tbArcCenterXPerformance = new System.Windows.Forms.TextBox();
			this.tbDepthPerformance = new System.Windows.Forms.TextBox();
			this.labelFrontLeft = new System.Windows.Forms.Label();
			this.labelOrientation = new System.Windows.Forms.Label();
			this.tbTrapezBackEdgePerformance = new System.Windows.Forms.TextBox();
			this.labelDepth = new System.Windows.Forms.Label();
			this.tbArcInnerRadiusPerformance = new System.Windows.Forms.TextBox();
			this.labelBackEdgeTrapez = new System.Windows.Forms.Label();
			this.labelInnerRadius = new System.Windows.Forms.Label();
			this.tbTrapezFrontEdgePerformance = new System.Windows.Forms.TextBox();
			this.labelFrontEdgeTrapez = new System.Windows.Forms.Label();
			this.tbCircleRadiusPerformance = new System.Windows.Forms.TextBox();
			this.labelSweepAngleArc = new System.Windows.Forms.Label();
			this.labelWidth = new System.Windows.Forms.Label();
			this.tbArcSweepAnglePerformance = new System.Windows.Forms.TextBox();
			this.panel3 = new System.Windows.Forms.Panel();
			this.labelCenterX = new System.Windows.Forms.Label();
			this.smallButtonToggleCorners = new SmallToggleButton();
			this.labelBackRight = new System.Windows.Forms.Label();
			this.labelBackLeft = new System.Windows.Forms.Label();
			this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
			this.tbAliasPerformance = new System.Windows.Forms.TextBox();
			this.labelLabel = new System.Windows.Forms.Label();
			this.labelXCaption = new System.Windows.Forms.Label();
			this.labelYCaption = new System.Windows.Forms.Label();
			this.labelOrthogonalSide = new System.Windows.Forms.Label();
			this.groupBoxZoneWarnings = new System.Windows.Forms.GroupBox();
			this.panelWarningsBottom = new System.Windows.Forms.Panel();
			this.tableLayoutPanelWarnings = new System.Windows.Forms.TableLayoutPanel();
			this.panelAudienceZone.SuspendLayout();
			this.tableLayoutPanelZoneData.SuspendLayout();
			this.panel3.SuspendLayout();
			this.tableLayoutPanel2.SuspendLayout();
			this.groupBoxZoneWarnings.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelAudienceZone
			// 
			this.panelAudienceZone.Controls.Add(this._panelAudienceAreas);
			this.panelAudienceZone.Controls.Add(this.tableLayoutPanelButtons);
			this.panelAudienceZone.Controls.Add(this.tableLayoutPanelZoneData);
			this.panelAudienceZone.Controls.Add(this.groupBoxZoneWarnings);
			resources.ApplyResources(this.panelAudienceZone, "panelAudienceZone");
			this.panelAudienceZone.Name = "panelAudienceZone";
			// 
			// _panelAudienceAreas
			// 
			resources.ApplyResources(this._panelAudienceAreas, "_panelAudienceAreas");
			this._panelAudienceAreas.Name = "_panelAudienceAreas";
			// 
			// tableLayoutPanelButtons
			// 
			resources.ApplyResources(this.tableLayoutPanelButtons, "tableLayoutPanelButtons");
			this.tableLayoutPanelButtons.Name = "tableLayoutPanelButtons";
			// 
			// tableLayoutPanelZoneData
			// 
			resources.ApplyResources(this.tableLayoutPanelZoneData, "tableLayoutPanelZoneData");
			this.tableLayoutPanelZoneData.Controls.Add(this.tbTrapezBackRightYPerformance, 2, 13);
			this.tableLayoutPanelZoneData.Controls.Add(this.tbRectBottomRightYPerformance, 2, 15);
			this.tableLayoutPanelZoneData.Controls.Add(this.tbTrapezBackRightXPerformance, 1, 13);
			this.tableLayoutPanelZoneData.Controls.Add(this.tbTrapezBackLeftYPerformnace, 2, 12);
			this.tableLayoutPanelZoneData.Controls.Add(this.comboBoxRectSide, 2, 9);
			this.tableLayoutPanelZoneData.Controls.Add(this.tbRectBottomRightXPerformance, 1, 15);
			this.tableLayoutPanelZoneData.Controls.Add(this.tbTrapezBackLeftXPerformnace, 1, 12);
			this.tableLayoutPanelZoneData.Controls.Add(this.tbRectBottomLeftYPerformance, 2, 14);
			this.tableLayoutPanelZoneData.Controls.Add(this.tbOrientationPerformance, 2, 2);
			this.tableLayoutPanelZoneData.Controls.Add(this.tbArcCenterYPerformance, 2, 11);
			this.tableLayoutPanelZoneData.Controls.Add(this.tbRectBottomLeftXPerformance, 1, 14);
			this.tableLayoutPanelZoneData.Controls.Add(this.labelFrontRight, 0, 13);
			this.tableLayoutPanelZoneData.Controls.Add(this.tbArcCenterXPerformance, 1, 11);
			this.tableLayoutPanelZoneData.Controls.Add(this.tbDepthPerformance, 2, 3);
			this.tableLayoutPanelZoneData.Controls.Add(this.labelFrontLeft, 0, 12);
			this.tableLayoutPanelZoneData.Controls.Add(this.labelOrientation, 0, 2);
			this.tableLayoutPanelZoneData.Controls.Add(this.tbTrapezBackEdgePerformance, 2, 7);
			this.tableLayoutPanelZoneData.Controls.Add(this.labelDepth, 0, 3);
			this.tableLayoutPanelZoneData.Controls.Add(this.tbArcInnerRadiusPerformance, 2, 5);
			this.tableLayoutPanelZoneData.Controls.Add(this.labelBackEdgeTrapez, 0, 7);
			this.tableLayoutPanelZoneData.Controls.Add(this.labelInnerRadius, 0, 5);
			this.tableLayoutPanelZoneData.Controls.Add(this.tbTrapezFrontEdgePerformance, 2, 6);
			this.tableLayoutPanelZoneData.Controls.Add(this.labelFrontEdgeTrapez, 0, 6);
			this.tableLayoutPanelZoneData.Controls.Add(this.tbCircleRadiusPerformance, 2, 4);
			this.tableLayoutPanelZoneData.Controls.Add(this.labelSweepAngleArc, 0, 8);
			this.tableLayoutPanelZoneData.Controls.Add(this.labelWidth, 0, 4);
			this.tableLayoutPanelZoneData.Controls.Add(this.tbArcSweepAnglePerformance, 2, 8);
			this.tableLayoutPanelZoneData.Controls.Add(this.panel3, 0, 11);
			this.tableLayoutPanelZoneData.Controls.Add(this.labelBackRight, 0, 15);
			this.tableLayoutPanelZoneData.Controls.Add(this.labelBackLeft, 0, 14);
			this.tableLayoutPanelZoneData.Controls.Add(this.tableLayoutPanel2, 0, 0);
			this.tableLayoutPanelZoneData.Controls.Add(this.labelXCaption, 1, 10);
			this.tableLayoutPanelZoneData.Controls.Add(this.labelYCaption, 2, 10);
			this.tableLayoutPanelZoneData.Controls.Add(this.labelOrthogonalSide, 0, 9);
			this.tableLayoutPanelZoneData.Name = "tableLayoutPanelZoneData";
			// 
			// tbTrapezBackRightYPerformance
			// 
			resources.ApplyResources(this.tbTrapezBackRightYPerformance, "textBoxFrontRightY");
			this.tbTrapezBackRightYPerformance.Name = "textBoxFrontRightY";
			this.tbTrapezBackRightYPerformance.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textbox_KeyDown);
			this.tbTrapezBackRightYPerformance.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textbox_KeyPress);
			this.tbTrapezBackRightYPerformance.Leave += new System.EventHandler(this.textbox_Leave);
			// 
			// tbRectBottomRightYPerformance
			// 
			resources.ApplyResources(this.tbRectBottomRightYPerformance, "textBoxBackRightY");
			this.tbRectBottomRightYPerformance.Name = "textBoxBackRightY";
			this.tbRectBottomRightYPerformance.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textbox_KeyDown);
			this.tbRectBottomRightYPerformance.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textbox_KeyPress);
			this.tbRectBottomRightYPerformance.Leave += new System.EventHandler(this.textbox_Leave);
			// 
			// tbTrapezBackRightXPerformance
			// 
			resources.ApplyResources(this.tbTrapezBackRightXPerformance, "textBoxFrontRightX");
			this.tbTrapezBackRightXPerformance.Name = "textBoxFrontRightX";
			this.tbTrapezBackRightXPerformance.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textbox_KeyDown);
			this.tbTrapezBackRightXPerformance.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textbox_KeyPress);
			this.tbTrapezBackRightXPerformance.Leave += new System.EventHandler(this.textbox_Leave);
			// 
			// tbTrapezBackLeftYPerformnace
			// 
			resources.ApplyResources(this.tbTrapezBackLeftYPerformnace, "textBoxFrontLeftY");
			this.tbTrapezBackLeftYPerformnace.Name = "textBoxFrontLeftY";
			this.tbTrapezBackLeftYPerformnace.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textbox_KeyDown);
			this.tbTrapezBackLeftYPerformnace.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textbox_KeyPress);
			this.tbTrapezBackLeftYPerformnace.Leave += new System.EventHandler(this.textbox_Leave);
			// 
			// comboBoxRectSide
			// 
			resources.ApplyResources(this.comboBoxRectSide, "comboBoxRectSide");
			this.comboBoxRectSide.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxRectSide.FormattingEnabled = true;
			this.comboBoxRectSide.Items.AddRange(new object[] {
            resources.GetString("comboBoxRectSide.Items"),
            resources.GetString("comboBoxRectSide.Items1")});
			this.comboBoxRectSide.Name = "comboBoxRectSide";
			this.comboBoxRectSide.SelectedIndexChanged += new System.EventHandler(this.comboBoxRectSide_SelectedIndexChanged);
			// 
			// tbRectBottomRightXPerformance
			// 
			resources.ApplyResources(this.tbRectBottomRightXPerformance, "textBoxBackRightX");
			this.tbRectBottomRightXPerformance.Name = "textBoxBackRightX";
			this.tbRectBottomRightXPerformance.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textbox_KeyDown);
			this.tbRectBottomRightXPerformance.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textbox_KeyPress);
			this.tbRectBottomRightXPerformance.Leave += new System.EventHandler(this.textbox_Leave);
			// 
			// tbTrapezBackLeftXPerformnace
			// 
			resources.ApplyResources(this.tbTrapezBackLeftXPerformnace, "textBoxFrontLeftX");
			this.tbTrapezBackLeftXPerformnace.Name = "textBoxFrontLeftX";
			this.tbTrapezBackLeftXPerformnace.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textbox_KeyDown);
			this.tbTrapezBackLeftXPerformnace.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textbox_KeyPress);
			this.tbTrapezBackLeftXPerformnace.Leave += new System.EventHandler(this.textbox_Leave);
			// 
			// tbRectBottomLeftYPerformance
			// 
			resources.ApplyResources(this.tbRectBottomLeftYPerformance, "textBoxBackLeftY");
			this.tbRectBottomLeftYPerformance.Name = "textBoxBackLeftY";
			this.tbRectBottomLeftYPerformance.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textbox_KeyDown);
			this.tbRectBottomLeftYPerformance.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textbox_KeyPress);
			this.tbRectBottomLeftYPerformance.Leave += new System.EventHandler(this.textbox_Leave);
			// 
			// tbOrientationPerformance
			// 
			resources.ApplyResources(this.tbOrientationPerformance, "textBoxOrientation");
			this.tbOrientationPerformance.Name = "textBoxOrientation";
			this.tbOrientationPerformance.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textbox_KeyDown);
			this.tbOrientationPerformance.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textbox_KeyPress);
			this.tbOrientationPerformance.Leave += new System.EventHandler(this.textbox_Leave);
			// 
			// tbArcCenterYPerformance
			// 
			resources.ApplyResources(this.tbArcCenterYPerformance, "textBoxFrontCenterY");
			this.tbArcCenterYPerformance.Name = "textBoxFrontCenterY";
			this.tbArcCenterYPerformance.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textbox_KeyDown);
			this.tbArcCenterYPerformance.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textbox_KeyPress);
			this.tbArcCenterYPerformance.Leave += new System.EventHandler(this.textbox_Leave);
			// 
			// tbRectBottomLeftXPerformance
			// 
			resources.ApplyResources(this.tbRectBottomLeftXPerformance, "textBoxBackLeftX");
			this.tbRectBottomLeftXPerformance.Name = "textBoxBackLeftX";
			this.tbRectBottomLeftXPerformance.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textbox_KeyDown);
			this.tbRectBottomLeftXPerformance.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textbox_KeyPress);
			this.tbRectBottomLeftXPerformance.Leave += new System.EventHandler(this.textbox_Leave);
			// 
			// labelFrontRight
			// 
			resources.ApplyResources(this.labelFrontRight, "labelFrontRight");
			this.labelFrontRight.Name = "labelFrontRight";
			// 
			// tbArcCenterXPerformance
			// 
			resources.ApplyResources(this.tbArcCenterXPerformance, "textBoxFrontCenterX");
			this.tbArcCenterXPerformance.Name = "textBoxFrontCenterX";
			this.tbArcCenterXPerformance.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textbox_KeyDown);
			this.tbArcCenterXPerformance.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textbox_KeyPress);
			this.tbArcCenterXPerformance.Leave += new System.EventHandler(this.textbox_Leave);
			// 
			// tbDepthPerformance
			// 
			resources.ApplyResources(this.tbDepthPerformance, "textBoxDepth");
			this.tbDepthPerformance.Name = "textBoxDepth";
			this.tbDepthPerformance.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textbox_KeyDown);
			this.tbDepthPerformance.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textbox_KeyPress);
			this.tbDepthPerformance.Leave += new System.EventHandler(this.textbox_Leave);
			// 
			// labelFrontLeft
			// 
			resources.ApplyResources(this.labelFrontLeft, "labelFrontLeft");
			this.labelFrontLeft.Name = "labelFrontLeft";
			// 
			// labelOrientation
			// 
			resources.ApplyResources(this.labelOrientation, "labelOrientation");
			this.tableLayoutPanelZoneData.SetColumnSpan(this.labelOrientation, 2);
			this.labelOrientation.Name = "labelOrientation";
			// 
			// tbTrapezBackEdgePerformance
			// 
			resources.ApplyResources(this.tbTrapezBackEdgePerformance, "textBoxBackEdgeTrapez");
			this.tbTrapezBackEdgePerformance.Name = "textBoxBackEdgeTrapez";
			this.tbTrapezBackEdgePerformance.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textbox_KeyDown);
			this.tbTrapezBackEdgePerformance.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textbox_KeyPress);
			this.tbTrapezBackEdgePerformance.Leave += new System.EventHandler(this.textbox_Leave);
			// 
			// labelDepth
			// 
			resources.ApplyResources(this.labelDepth, "labelDepth");
			this.tableLayoutPanelZoneData.SetColumnSpan(this.labelDepth, 2);
			this.labelDepth.Name = "labelDepth";
			// 
			// tbArcInnerRadiusPerformance
			// 
			resources.ApplyResources(this.tbArcInnerRadiusPerformance, "textBoxInnerRadius");
			this.tbArcInnerRadiusPerformance.Name = "textBoxInnerRadius";
			this.tbArcInnerRadiusPerformance.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textbox_KeyDown);
			this.tbArcInnerRadiusPerformance.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textbox_KeyPress);
			this.tbArcInnerRadiusPerformance.Leave += new System.EventHandler(this.textbox_Leave);
			// 
			// labelBackEdgeTrapez
			// 
			resources.ApplyResources(this.labelBackEdgeTrapez, "labelBackEdgeTrapez");
			this.tableLayoutPanelZoneData.SetColumnSpan(this.labelBackEdgeTrapez, 2);
			this.labelBackEdgeTrapez.Name = "labelBackEdgeTrapez";
			// 
			// labelInnerRadius
			// 
			resources.ApplyResources(this.labelInnerRadius, "labelInnerRadius");
			this.tableLayoutPanelZoneData.SetColumnSpan(this.labelInnerRadius, 2);
			this.labelInnerRadius.Name = "labelInnerRadius";
			// 
			// tbTrapezFrontEdgePerformance
			// 
			resources.ApplyResources(this.tbTrapezFrontEdgePerformance, "textBoxFrontEdgeTrapez");
			this.tbTrapezFrontEdgePerformance.Name = "textBoxFrontEdgeTrapez";
			this.tbTrapezFrontEdgePerformance.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textbox_KeyDown);
			this.tbTrapezFrontEdgePerformance.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textbox_KeyPress);
			this.tbTrapezFrontEdgePerformance.Leave += new System.EventHandler(this.textbox_Leave);
			// 
			// labelFrontEdgeTrapez
			// 
			resources.ApplyResources(this.labelFrontEdgeTrapez, "labelFrontEdgeTrapez");
			this.tableLayoutPanelZoneData.SetColumnSpan(this.labelFrontEdgeTrapez, 2);
			this.labelFrontEdgeTrapez.Name = "labelFrontEdgeTrapez";
			// 
			// tbCircleRadiusPerformance
			// 
			resources.ApplyResources(this.tbCircleRadiusPerformance, "textBoxWidth");
			this.tbCircleRadiusPerformance.Name = "textBoxWidth";
			this.tbCircleRadiusPerformance.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textbox_KeyDown);
			this.tbCircleRadiusPerformance.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textbox_KeyPress);
			this.tbCircleRadiusPerformance.Leave += new System.EventHandler(this.textbox_Leave);
			// 
			// labelSweepAngleArc
			// 
			resources.ApplyResources(this.labelSweepAngleArc, "labelSweepAngleArc");
			this.tableLayoutPanelZoneData.SetColumnSpan(this.labelSweepAngleArc, 2);
			this.labelSweepAngleArc.Name = "labelSweepAngleArc";
			// 
			// labelWidth
			// 
			resources.ApplyResources(this.labelWidth, "labelWidth");
			this.tableLayoutPanelZoneData.SetColumnSpan(this.labelWidth, 2);
			this.labelWidth.Name = "labelWidth";
			// 
			// tbArcSweepAnglePerformance
			// 
			resources.ApplyResources(this.tbArcSweepAnglePerformance, "textBoxSweepAngleArc");
			this.tbArcSweepAnglePerformance.Name = "textBoxSweepAngleArc";
			this.tbArcSweepAnglePerformance.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textbox_KeyDown);
			this.tbArcSweepAnglePerformance.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textbox_KeyPress);
			this.tbArcSweepAnglePerformance.Leave += new System.EventHandler(this.textbox_Leave);
			// 
			// panel3
			// 
			this.panel3.Controls.Add(this.labelCenterX);
			this.panel3.Controls.Add(this.smallButtonToggleCorners);
			resources.ApplyResources(this.panel3, "panel3");
			this.panel3.Name = "panel3";
			// 
			// labelCenterX
			// 
			resources.ApplyResources(this.labelCenterX, "labelCenterX");
			this.labelCenterX.Name = "labelCenterX";
			this.labelCenterX.Click += new System.EventHandler(this.smallButtonSetLineOrientation_Click);
			// 
			// smallButtonToggleCorners
			// 
			resources.ApplyResources(this.smallButtonToggleCorners, "smallButtonToggleCorners");
			this.smallButtonToggleCorners.BackColor = System.Drawing.Color.Transparent;
			this.smallButtonToggleCorners.State = CornerState.Collapsed;
			this.smallButtonToggleCorners.Mode = ButtonMode.Toggle;
			this.smallButtonToggleCorners.Cursor = System.Windows.Forms.Cursors.Hand;
			this.smallButtonToggleCorners.Name = "smallButtonToggleCorners";
			this.smallButtonToggleCorners.TabStop = false;
			this.smallButtonToggleCorners.Click += new System.EventHandler(this.OnToggleCornersButtonClicked);
			// 
			// labelBackRight
			// 
			resources.ApplyResources(this.labelBackRight, "labelBackRight");
			this.labelBackRight.Name = "labelBackRight";
			// 
			// labelBackLeft
			// 
			resources.ApplyResources(this.labelBackLeft, "labelBackLeft");
			this.labelBackLeft.Name = "labelBackLeft";
			// 
			// tableLayoutPanel2
			// 
			resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
			this.tableLayoutPanelZoneData.SetColumnSpan(this.tableLayoutPanel2, 3);
			this.tableLayoutPanel2.Controls.Add(this.tbAliasPerformance, 0, 0);
			this.tableLayoutPanel2.Controls.Add(this.labelLabel, 0, 0);
			this.tableLayoutPanel2.Name = "tableLayoutPanel2";
			// 
			// tbAliasPerformance
			// 
			resources.ApplyResources(this.tbAliasPerformance, "textBoxLabel");
			this.tbAliasPerformance.Name = "textBoxLabel";
			this.tbAliasPerformance.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textbox_KeyDown);
			this.tbAliasPerformance.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textbox_KeyPress);
			this.tbAliasPerformance.Leave += new System.EventHandler(this.textbox_Leave);
			// 
			// labelLabel
			// 
			resources.ApplyResources(this.labelLabel, "labelLabel");
			this.labelLabel.Name = "labelLabel";
			// 
			// labelXCaption
			// 
			resources.ApplyResources(this.labelXCaption, "labelXCaption");
			this.labelXCaption.Name = "labelXCaption";
			// 
			// labelYCaption
			// 
			resources.ApplyResources(this.labelYCaption, "labelYCaption");
			this.labelYCaption.Name = "labelYCaption";
			// 
			// labelOrthogonalSide
			// 
			resources.ApplyResources(this.labelOrthogonalSide, "labelOrthogonalSide");
			this.tableLayoutPanelZoneData.SetColumnSpan(this.labelOrthogonalSide, 2);
			this.labelOrthogonalSide.Name = "labelOrthogonalSide";
			// 
			// groupBoxZoneWarnings
			// 
			this.groupBoxZoneWarnings.Controls.Add(this.panelWarningsBottom);
			this.groupBoxZoneWarnings.Controls.Add(this.tableLayoutPanelWarnings);
			resources.ApplyResources(this.groupBoxZoneWarnings, "groupBoxZoneWarnings");
			this.groupBoxZoneWarnings.Name = "groupBoxZoneWarnings";
			this.groupBoxZoneWarnings.TabStop = false;
			this.groupBoxZoneWarnings.Resize += new System.EventHandler(this.groupBoxZoneWarnings_Resize);
			// 
			// panelWarningsBottom
			// 
			resources.ApplyResources(this.panelWarningsBottom, "panelWarningsBottom");
			this.panelWarningsBottom.Name = "panelWarningsBottom";
			// 
			// tableLayoutPanelWarnings
			// 
			resources.ApplyResources(this.tableLayoutPanelWarnings, "tableLayoutPanelWarnings");
			this.tableLayoutPanelWarnings.Name = "tableLayoutPanelWarnings";
			// 
			// ControlAudienceZoneProperties
			// 
			this.Controls.Add(this.panelAudienceZone);
			this.Name = "ControlAudienceZoneProperties";
			resources.ApplyResources(this, "$this");
			this.panelAudienceZone.ResumeLayout(false);
			this.panelAudienceZone.PerformLayout();
			this.tableLayoutPanelZoneData.ResumeLayout(false);
			this.tableLayoutPanelZoneData.PerformLayout();
			this.panel3.ResumeLayout(false);
			this.tableLayoutPanel2.ResumeLayout(false);
			this.tableLayoutPanel2.PerformLayout();
			this.groupBoxZoneWarnings.ResumeLayout(false);
			this.groupBoxZoneWarnings.PerformLayout();
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Controls created in InitializeComponent. Several field names differ from their Name
		/// property; the code addresses them only by field reference.
		/// </summary>
		private System.Windows.Forms.Panel panelAudienceZone;
		private System.Windows.Forms.TextBox tbAliasPerformance;
		private System.Windows.Forms.Label labelLabel;
		private System.Windows.Forms.TextBox tbDepthPerformance;
		private System.Windows.Forms.Label labelDepth;
		private System.Windows.Forms.TextBox tbArcInnerRadiusPerformance;
		private System.Windows.Forms.Label labelInnerRadius;
		private System.Windows.Forms.TextBox tbCircleRadiusPerformance;
		private System.Windows.Forms.Label labelWidth;
		private System.Windows.Forms.TextBox tbRectBottomRightXPerformance;
		private System.Windows.Forms.TextBox tbArcCenterYPerformance;
		private System.Windows.Forms.TextBox tbArcCenterXPerformance;
		private System.Windows.Forms.TextBox tbOrientationPerformance;
		private System.Windows.Forms.Label labelOrientation;
		private System.Windows.Forms.GroupBox groupBoxZoneWarnings;
		private System.Windows.Forms.Panel panelWarningsBottom;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanelWarnings;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanelZoneData;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanelButtons;
		private System.Windows.Forms.TextBox tbRectBottomLeftYPerformance;
		private System.Windows.Forms.Label labelFrontRight;
		private System.Windows.Forms.Label labelFrontLeft;
		private System.Windows.Forms.TextBox tbTrapezBackEdgePerformance;
		private System.Windows.Forms.Label labelBackEdgeTrapez;
		private System.Windows.Forms.TextBox tbTrapezFrontEdgePerformance;
		private System.Windows.Forms.Label labelFrontEdgeTrapez;
		private System.Windows.Forms.Label labelSweepAngleArc;
		private System.Windows.Forms.TextBox tbArcSweepAnglePerformance;
		private System.Windows.Forms.TextBox tbRectBottomLeftXPerformance;
		private System.Windows.Forms.TextBox tbRectBottomRightYPerformance;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
		private SmallToggleButton smallButtonToggleCorners;
		private System.Windows.Forms.Label labelBackRight;
		private System.Windows.Forms.Label labelBackLeft;
		private System.Windows.Forms.Panel panel3;
		/// <summary>
		/// Drop-down list with two items; index 0 maps to RightAngleLeft being true.
		/// </summary>
		private System.Windows.Forms.ComboBox comboBoxRectSide;
		private System.Windows.Forms.Panel _panelAudienceAreas;
		private System.Windows.Forms.Label labelXCaption;
		private System.Windows.Forms.Label labelYCaption;
		private System.Windows.Forms.Label labelOrthogonalSide;
		private System.Windows.Forms.TextBox tbTrapezBackLeftXPerformnace;
		private System.Windows.Forms.TextBox tbTrapezBackLeftYPerformnace;
		private System.Windows.Forms.TextBox tbTrapezBackRightYPerformance;
		private System.Windows.Forms.TextBox tbTrapezBackRightXPerformance;
		private System.Windows.Forms.Label labelCenterX;
	}
}
