using System.Collections.Generic;
using Vector2 = Point2D;

/// <summary>
/// A circuit to be splayed: its heads (each the first peg of a chain of pegs linked by Next), the
/// transform that places it, the axis it is turned about and the context it belongs to.
/// </summary>
public interface IPath
{
    IList<PathSegment> Segments { get; }

    AffineTransform Transform { get; }

    /// <summary>
    /// The axis the whole circuit turns about when an offset is added.
    /// </summary>
    Vector3 Origin { get; }

    /// <summary>
    /// Turns the whole circuit by the given angle (radians) about Origin.
    /// </summary>
    void AddOffset(double value);

    /// <summary>
    /// Called once a solve has written its result back.
    /// </summary>
    void Finish();

    IContext Context { get; }
}

/// <summary>
/// One peg of a circuit, in its own coordinates: Translation places it from the previous peg, and
/// Rotation turns it (and every peg after it) by the chosen candidate angle about its EndPoint axis.
/// StartPoint gives its aim axis and CenterPoint its position.
/// </summary>
public interface PathSegment
{
    bool IsClosed { get; }

    Vector3 StartPoint { get; }

    Vector3 CenterPoint { get; }

    Vector3 EndPoint { get; }

    TranslationStep Translation { get; }

    RotationStep Rotation { get; }

    /// <summary>
    /// The angles (radians) this peg may be turned by.
    /// </summary>
    IList<double> Candidates { get; }

    int CandidateIndex { get; set; }

    PathSegment Next { get; }

    string Label { get; }
}

/// <summary>
/// What a circuit belongs to; the fitter only hands it on.
/// </summary>
public interface IContext
{
}

/// <summary>
/// How the candidates of a circuit are chosen.
/// </summary>
public enum SolverMode
{
    Nearest,
    Approximate,
    Optimized
}

public interface ISolver
{
    /// <summary>
    /// Chooses the candidates of the pegs from start to end (inclusive) so that they meet the
    /// targets, given in the frame's coordinates, one per peg.
    /// </summary>
    void Solve(IPath path, List<Vector2> targets, Frame frame, int start, int end);
}

public interface ISolverFactory
{
    ISolver Create(SolverMode mode);
}
