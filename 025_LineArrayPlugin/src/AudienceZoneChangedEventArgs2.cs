/*
 * Event data for ZoneChanged. It carries the element that originally caused the change, the change
 * flags and the stage. All three are set once in the constructor through private setters, so they
 * cannot change afterwards.
 */
using BRASATRA.Focus.Model;

namespace LineArrayPlugin
{
	class AudienceZoneChangedEventArgs2
	{
		private object source;

		private AudienceZoneChangedTypes changeType;

		private ProjectChangedStage stage;

		public AudienceZoneChangedEventArgs2(object source, AudienceZoneChangedTypes changeType, ProjectChangedStage stage)
		{
			Source = source;
			ChangeType = changeType;
			Stage = stage;
		}

		public override string ToString()
		{
			// Renders all three values in one line for logging or debugging.
			return "AudienceZoneChangedEventArgs(" + Source + ", " + ChangeType + ", " + Stage + ")";
		}

		/// <summary>ChangeType under the name the main window reads it by.</summary>
		public AudienceZoneChangedTypes ChangedTypes
		{
			get { return ChangeType; }
		}

		public object Source
		{
			get { return source; }
			private set { source = value; }
		}

		public AudienceZoneChangedTypes ChangeType
		{
			get { return changeType; }
			private set { changeType = value; }
		}

		public ProjectChangedStage Stage
		{
			get { return stage; }
			private set { stage = value; }
		}
	}
}
