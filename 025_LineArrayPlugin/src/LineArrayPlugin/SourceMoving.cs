using System;

namespace LineArrayPlugin
{
    /// <summary>
    /// The step of the move-sources tool: X is the distance of a move, Y the angle of a turn;
    /// setting X raises Resized, setting Y raises Moved (NavigationSettings).
    /// </summary>
    internal interface IPositioned
    {
        double X { get; set; }

        double Y { get; set; }

        event Action Resized;

        event Action Moved;
    }

    /// <summary>
    /// The move-sources tool window: the distance and angle fields, the move and turn buttons and
    /// OK.
    /// </summary>
    internal interface IMoveSourcesView : IDisposable
    {
        double Distance { get; set; }

        double Angle { get; set; }

        event Action OkRequested;

        event Action DistanceChanged;

        event Action AngleChanged;

        event Action MoveRightRequested;

        event Action MoveLeftRequested;

        event Action MoveUpRequested;

        event Action MoveDownRequested;

        event Action MoveFarRequested;

        event Action MoveNearRequested;

        event Action RotateRequested;

        event Action RotateInvertedRequested;

        object GetView();
    }

    internal interface IMoveSourcesViewFactory
    {
        IMoveSourcesView CreateView();
    }

    /// <summary>A position given as the shift from the origin.</summary>
    internal class Position3D
    {
        public Position3D(Placement placement)
        {
            Placement = placement;
        }

        public Placement Placement { get; }
    }

    /// <summary>
    /// A turn of frames about a centre: Apply turns a frame's position about the centre and turns
    /// its aiming by the same rotation.
    /// </summary>
    internal class MoveRotateDefinition
    {
        public MoveRotateDefinition(Position3D center, AxisAngle rotation)
        {
            Center = center;
            Rotation = rotation;
        }

        public Position3D Center { get; }

        public AxisAngle Rotation { get; }

        public void Apply(DefaultSolver frame)
        {
            Vector3 center = Center.Placement.Offset;
            frame.Translation.Offset = Rotation.Apply(frame.Translation.Offset - center) + center;
            frame.Rotation.Set(AxisAngle.xpck(Rotation, frame.Rotation.Value));
        }
    }

    /// <summary>
    /// The state of a message or a drag: idle, active, updated, cancelled, and the two report
    /// kinds meve (error) and mevg (warning).
    /// </summary>
    internal enum DragPhase
    {
        Idle,
        Active,
        Update,
        Cancel,
        meve,
        mevg,
    }
}
