/*
 * Adapts the element collection and the workspace selection to the line-array mechanics' angle
 * interface. GetAngles pairs an element with the selection marker at the position the collection
 * reports for it, and turns that marker's nodes into Angle objects. SetAngle adds the element,
 * looks for the requested angle among those, and stores the angle's position as the row's Index;
 * if no angle matches, it warns the user instead. A change to the collection is relayed as
 * AnglesChanged, and a mode change to Left is relayed as ElementsChanged.
 */
namespace LineArrayPlugin
{
	internal class AngleSelectionAdapter : IElementAngleSource
	{
		private readonly IMessageBoxFactory messageBoxFactory;

		private readonly IElementCollection elements;

		private readonly IToolWorkspace workspace;

		/// <summary>
		/// Holds the section's Payload cast with as, so it is null when the payload is not an
		/// IToolWorkspace; IsBusy and GetAngles then throw NullReferenceException.
		/// </summary>
		private IToolWorkspace Workspace
		{
			get
			{
				return this.workspace;
			}
		}

		public bool IsBusy
		{
			get
			{
				return this.Workspace.IsBusy;
			}
		}

		/// <summary>The workspace's state that IsBusy reads, under the name the mechanics ask it by.</summary>
		public bool IsFlown
		{
			get
			{
				return this.IsBusy;
			}
		}

		public System.Collections.Generic.IEnumerable<S4.Plugin.LineArrayMechanics.IElement> Elements
		{
			get
			{
				return this.elements;
			}
		}

		public event System.Action AnglesChanged;

		public event System.Action ElementsChanged;

		internal AngleSelectionAdapter (IElementCollection elements, ISectionItem section, IOptionSet options, IMessageBoxFactory messageBoxFactory)
		{
            this.elements = elements;
            this.messageBoxFactory = messageBoxFactory;
            options.ModeChanged += new System.Action<ChannelMask>(this.OnModeChanged);
            this.workspace = (section.Payload as IToolWorkspace);
            this.elements.Changed += new System.Action(this.OnElementsChanged);
		}

		public void SetAngle(S4.Plugin.LineArrayMechanics.IElement element, S4.Plugin.LineArrayMechanics.Angle angle)
		{
			// The element is added and its header fetched before the lookup, so it stays in the
			// collection even when the angle is rejected.
			IHeaderItem header = this.elements.Add(element);
			// Materialised once so that IndexOf below finds the very instance SingleOrDefault
			// returned, because GetAngles builds new Angle objects on each enumeration.
			System.Collections.Generic.List<S4.Plugin.LineArrayMechanics.Angle> list = System.Linq.Enumerable.ToList<S4.Plugin.LineArrayMechanics.Angle>(this.GetAngles(element));
			// A candidate matches when its Label is equal and NumericComparer accepts the two
			// values with argument 5; SingleOrDefault throws InvalidOperationException if two
			// candidates match.
			S4.Plugin.LineArrayMechanics.Angle match = System.Linq.Enumerable.SingleOrDefault<S4.Plugin.LineArrayMechanics.Angle>(list, (S4.Plugin.LineArrayMechanics.Angle candidate) => candidate.Label == angle.Label && NumericComparer.AreEqual(candidate.Value, angle.Value, 5));
			if (match != null)
			{
				// The position in GetAngles' order is used directly as the row's Index.
				int selectedIndex = list.IndexOf(match);
				header.Body.Index = selectedIndex;
				return;
			}
			this.ShowAngleNotSupportedMessage();
		}

		public System.Collections.Generic.IEnumerable<S4.Plugin.LineArrayMechanics.Angle> GetAngles(S4.Plugin.LineArrayMechanics.IElement element)
		{
			System.Collections.Generic.List<IMarker2> list = System.Linq.Enumerable.ToList<IMarker2>(this.Workspace.Selection.Markers);
			// The element's position in the collection selects the marker: with three markers,
			// position 1 reads the nodes of markers[1], while position 3 or higher yields no
			// angles.
			int index = this.elements.IndexOf2(element);
			if (index >= list.Count)
			{
				return new S4.Plugin.LineArrayMechanics.Angle[0];
			}
			System.Collections.Generic.List<System.Tuple<string, double>> values = System.Linq.Enumerable.ToList<System.Tuple<string, double>>(System.Linq.Enumerable.Select<FieldArgument, System.Tuple<string, double>>(list[index].Info.Nodes, (FieldArgument node) => new System.Tuple<string, double>(node.Label, node.Value)));
			return System.Linq.Enumerable.Select<System.Tuple<string, double>, S4.Plugin.LineArrayMechanics.Angle>(values, (System.Tuple<string, double> value) => new S4.Plugin.LineArrayMechanics.Angle(value.Item1, value.Item2));
		}

		private void OnElementsChanged()
		{
			// Angles come from the marker at an element's position, so any collection change is
			// reported as an angle change.
			EventHelper.Raise(this.AnglesChanged);
		}

		private void OnModeChanged(ChannelMask mask)
		{
			// Other mask values raise nothing.
			if (mask == ChannelMask.Left)
			{
				EventHelper.Raise(this.ElementsChanged);
			}
		}

		private void ShowAngleNotSupportedMessage()
		{
			string text = BRASATRA.Focus.Strings.AngleNotSupportedText + "\r\n\r\n" + BRASATRA.Focus.Strings.AngleNotSupportedDetails + "\r\n\r\n" + BRASATRA.Focus.Strings.AngleNotSupportedHint;
			MessageBox messageBox = this.messageBoxFactory.Create();
			messageBox.Buttons = MessageButtons.OK;
			messageBox.Caption = BRASATRA.Focus.Strings.AngleNotSupportedTitle;
			messageBox.Text = text;
			messageBox.Icon = MessageIcon.Warning;
			messageBox.Show();
		}
	}
}
