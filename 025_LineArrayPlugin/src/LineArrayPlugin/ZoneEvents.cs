using BRASATRA.Focus.Model;

namespace LineArrayPlugin
{
    /// <summary>
    /// A zone changed: raised by AudienceZoneBase.ZoneChanged and passed on by the project.
    /// </summary>
    internal delegate void ClickHandler(object sender, AudienceZoneChangedEventArgs2 e);

    /// <summary>
    /// One audience area of a zone's profile changed.
    /// </summary>
    internal delegate void MovingHandler(object sender, AudienceAreaChangedEventArgs2 e);

    /// <summary>
    /// The connections between a zone's audience areas changed.
    /// </summary>
    internal delegate void ScrollHandler(object sender, ConnectionList connections);

    /// <summary>
    /// A line segment changed (LineSegment.Changed2).
    /// </summary>
    internal delegate void SelectHandler(object sender, ChangedEventArgs e);

    /// <summary>
    /// What of a line segment changed.
    /// </summary>
    [System.Flags]
    internal enum PartFlags
    {
        None = 0,
        Position = 1
    }

    /// <summary>
    /// A shape changed (ShapeElement.Changed): who caused it, the change kind as the shape's own
    /// flags (an int), and the stage of the edit.
    /// </summary>
    internal class ChangeArgs : System.EventArgs
    {
        public ChangeArgs(object source, int kind, ProjectChangedStage stage)
        {
            Source = source;
            Kind = kind;
            Stage = stage;
        }

        public object Source { get; }

        public int Kind { get; }

        public ProjectChangedStage Stage { get; }
    }

    /// <summary>
    /// A line segment changed (LineSegment.Changed2).
    /// </summary>
    internal class ChangedEventArgs : System.EventArgs
    {
        public ChangedEventArgs(object source, PartFlags flags, ProjectChangedStage stage)
        {
            Source = source;
            Flags = flags;
            Stage = stage;
        }

        public object Source { get; }

        public PartFlags Flags { get; }

        public ProjectChangedStage Stage { get; }
    }
}
